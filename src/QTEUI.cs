using UnityEngine;

/// <summary>
/// The sprint's quick-time event on screen, for the selected rider while it sprints: the gauge's
/// indicator follows the rider's QTE, the left and right buttons pass their taps on to it, and a new
/// sprint starts the QTE afresh. The sizes are the gauge's, in UI pixels.
/// </summary>
public class QTEUI : MonoBehaviour
{
    public GameObject MainPanel;
    public GameObject Indicator;
    public UILabel FeedbackLabel;
    public float RectangleDefaultAreaDefaultSize = 400f;
    public float RectangleValidAreaDefaultSize = 500f;
    public float RectangleBestSpotAreaDefaultSize = 600f;
    public float IndicatorStartPosition = 0f;
    public bool IsActiveQTE;

    private CyclistPlayer sprinter;

    private static CyclistPlayer SelectedCyclist
    {
        get { return GameplayController.Instance.PlayerCyclists.Find(c => c.CyclistBoxUI != null && c.CyclistBoxUI.Selected) as CyclistPlayer; }
    }

    void Update()
    {
        CyclistPlayer cyclist = SelectedCyclist;
        bool sprinting = cyclist != null && cyclist.QTE != null && cyclist.State is CyclistSprintState;
        if (sprinting && cyclist != sprinter)
            cyclist.QTE.Reset();
        sprinter = sprinting ? cyclist : null;
        IsActiveQTE = sprinting && cyclist.QTE.IsActive;
        MainPanel.SetActive(IsActiveQTE);
        if (IsActiveQTE)
            Indicator.transform.localPosition = new Vector3(cyclist.QTE.IndicatorPosition, Indicator.transform.localPosition.y, 0f);
    }

    private void Tap(bool left)
    {
        if (!IsActiveQTE || sprinter == null)
            return;
        sprinter.QTE.HandleTap(left);
        GameplayUI.Instance.QTEButtonClicked();
    }

    public void LeftTap() { Tap(true); }
    public void RightTap() { Tap(false); }

    public void Reset()
    {
        Indicator.transform.localPosition = new Vector3(IndicatorStartPosition, Indicator.transform.localPosition.y, 0f);
        FeedbackLabel.gameObject.SetActive(false);
    }

    public void ShowFeedbackLabel(QTE.QtePlayerFeedbackType type, int perfectCount, bool isLeft)
    {
        FeedbackLabel.gameObject.SetActive(true);
        FeedbackLabel.text = Localization.Localize("ID_QTE_" + type) + (perfectCount > 0 ? " x" + (perfectCount + 1) : string.Empty);
        FeedbackLabel.transform.localPosition = new Vector3(isLeft ? -RectangleBestSpotAreaDefaultSize / 2f : RectangleBestSpotAreaDefaultSize / 2f, 0f, 0f);
    }
}
