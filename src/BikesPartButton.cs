using UnityEngine;

/// <summary>
/// A bike part's button in the upgrade panel: yellow when its part is selected, blue otherwise.
/// </summary>
public class BikesPartButton : MonoBehaviour
{
    public UISprite Background;

    public void ShowYellow()
    {
        Background.color = new Color(1f, 0.85f, 0f);
    }

    public void ShowBlue()
    {
        Background.color = new Color(0.2f, 0.5f, 1f);
    }
}
