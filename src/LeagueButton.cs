using UnityEngine;

/// <summary>
/// A league's button in the league list: its tap (UIButtonMessage) is switched off and its lock shown
/// until the player has that league unlocked.
/// </summary>
public class LeagueButton : MonoBehaviour
{
    public LeagueCategory Category;
    public GameObject LockIcon;

    void OnEnable()
    {
        Reset();
    }

    /// <summary>
    /// Re-reads the lock state from the player (loading the game's data if nothing has yet).
    /// </summary>
    public void Reset()
    {
        GameDataManager.Instance.Load();
        bool unlocked = GameDataManager.Instance.Player.UnlockedLeagues[Category];
        UIButtonMessage message = GetComponent<UIButtonMessage>();
        if (message != null)
            message.enabled = unlocked;
        if (LockIcon != null)
            LockIcon.SetActive(!unlocked);
    }
}
