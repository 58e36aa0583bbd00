using UnityEngine;

/// <summary>
/// The stage loading panel: a progress bar, then a start button (wired to TourMapSceneController.ActivateScene)
/// once the race is ready.
/// </summary>
public class LoadingPanel : MonoBehaviour
{
    public UISprite ProgressBar;
    public GameObject StartButton;

    public void UpdateProgressValue(float value)
    {
        ProgressBar.fillAmount = value;
    }

    public void ActivateButton()
    {
        StartButton.SetActive(true);
    }
}
