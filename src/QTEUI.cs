using System;
using UnityEngine;

/// <summary>
/// The sprint's quick-time event on screen: mirrors the player's QTE indicator, passes the taps on to
/// QTE.HandleTap and resets the QTE when a sprint starts.
/// </summary>
public class QTEUI : MonoBehaviour
{
    private const string ISSUE = "Race a stage (TourMap and Gameplay scenes): map, riders, groups, gates and points, player controls, end ranking, back to the Tour";

    public GameObject MainPanel;
    public GameObject Indicator;
    public float RectangleDefaultAreaDefaultSize;
    public float RectangleValidAreaDefaultSize;
    public float RectangleBestSpotAreaDefaultSize;
    public float IndicatorStartPosition;
    public bool IsActiveQTE;

    public void Reset() { throw new NotImplementedException(ISSUE); }
    public void ShowFeedbackLabel(QTE.QtePlayerFeedbackType type, int perfectCount, bool isLeft) { throw new NotImplementedException(ISSUE); }
}
