using UnityEngine;

/// <summary>
/// A progress bar shown while a list fills; LoadingBarSprite is its filled sprite.
/// </summary>
public class LoadingBar : MonoBehaviour
{
    public UISprite LoadingBarSprite;
}
