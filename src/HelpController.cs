using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the help pages over the menus and the race: HelpPanels holds one page per page number
/// (HelpIndices). A page opened automatically shows only while the player still has it to see
/// (Player.HelpScreensToShow); one opened by a tap always shows. The items registered for a page are
/// highlighted while it shows.
/// </summary>
public class HelpController : Singleton<HelpController>
{
    public List<GameObject> HelpPanels = new List<GameObject>();
    public UIButton helpButton;
    public bool HelpEnabled;

    private readonly Dictionary<int, List<GameObject>> highlights = new Dictionary<int, List<GameObject>>();
    private int shownPage = -1;

    /// <summary>
    /// The back key closes the page shown. This runs after the menus' Update, which leave the key to
    /// help while HelpEnabled, so the same press does not also act on the menu.
    /// </summary>
    private void LateUpdate()
    {
        if (HelpEnabled && Input.GetKeyUp(KeyCode.Escape))
            HidePanel();
    }

    public void ShowPanel(int index, bool openedByClick = false)
    {
        Player player = GameDataManager.Instance.Player;
        if (!openedByClick)
        {
            if (index >= player.HelpScreensToShow.Count || !player.HelpScreensToShow[index])
                return;
            player.HelpScreensToShow[index] = false;
            DataSaver.SavePlayer();
        }
        HidePanel();
        HelpEnabled = true;
        shownPage = index;
        if (index < HelpPanels.Count && HelpPanels[index] != null)
            HelpPanels[index].SetActive(true);
        SetHighlighted(index, true);
    }

    /// <summary>
    /// Closes the page shown (the help's close button).
    /// </summary>
    public void HidePanel()
    {
        if (shownPage >= 0)
        {
            if (shownPage < HelpPanels.Count && HelpPanels[shownPage] != null)
                HelpPanels[shownPage].SetActive(false);
            SetHighlighted(shownPage, false);
        }
        shownPage = -1;
        HelpEnabled = false;
    }

    public void AddItemToHighlight(GameObject item, int page)
    {
        if (!highlights.ContainsKey(page))
            highlights[page] = new List<GameObject>();
        highlights[page].Add(item);
    }

    private void SetHighlighted(int page, bool highlighted)
    {
        if (!highlights.ContainsKey(page))
            return;
        foreach (GameObject item in highlights[page])
            if (item != null)
                TweenColor.Begin(item, 0f, highlighted ? Color.yellow : Color.white);
    }
}
