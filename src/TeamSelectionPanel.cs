/*
 * Lets the player browse the teams of one league in a centered scroll list and pick one.
 * SelectLeague filters and sorts the teams, then UpdatePanel rebuilds the list and the row of
 * scroll dots. Centering on a child, arrow clicks and held arrows keep the active dot and arrow
 * visibility in step with the centered team. While an arrow is held, Update repeats the step every
 * half second. Choosing a team stores it on the player, saves the player and fades into the
 * Loading scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TeamSelectionPanel : MonoBehaviour
{
    public GameObject ScrollPointPrefab;
    public UILabel CurrentTeamName;
    public UILabel CurrentTeamCountry;
    public CyclistList CyclistList;

    private UIToggle[] scrollButtons;

    /// <summary>
    /// Only ChangeTeamClicked and SelectLeague change this value. Selection itself reads the
    /// centered container.
    /// </summary>
    private int currentTeam = 1;
    private List<TeamData> teams = new List<TeamData>();
    public TeamList TeamList;
    public UICenterOnChild CenterOnChild;
    public UIPanel ScrollPointsPanel;
    public GameObject LeftArrow;
    public GameObject RightArrow;

    /// <summary>
    /// Zero means the arrow is not held. Otherwise it holds the time of the last step.
    /// </summary>
    private float leftArrowPressedTime = 0;
    private float rightArrowPressedTime = 0;


    void Start()
    {
        UpdatePanel();
        UpdateScrollerElements();
        CenterOnChild.onTarget += UpdateScrollerElements;
        UIEventListener.Get(LeftArrow).onPress += LeftArrowPressed;
        UIEventListener.Get(RightArrow).onPress += RightArrowPressed;
    }

    void Update()
    {
        // While an arrow is held, a step fires each time more than 0.5 s have passed since the
        // last one. Holding for 1.2 s gives the press step plus steps near 0.5 s and 1.0 s.
        if (leftArrowPressedTime > 0 && Time.realtimeSinceStartup - leftArrowPressedTime > 0.5f)
        {
            leftArrowPressedTime = Time.realtimeSinceStartup;
            LeftArrowClicked();
        }
        if (rightArrowPressedTime > 0 && Time.realtimeSinceStartup - rightArrowPressedTime > 0.5f)
        {
            rightArrowPressedTime = Time.realtimeSinceStartup;
            RightArrowClicked();
        }
    }

    public void UpdateScrollerElements()
    {
        UpdateScrollPointBar();
        EnableArrows();
    }

    public void UpdateScrollPointBar()
    {
        if (CenterOnChild.centeredObject != null)
        {
            // The dots share toggle group 10, so turning one on turns the others off.
            scrollButtons[CenterOnChild.centeredObject.GetComponent<TeamContainer>().ContainerIndex].value = true;
        }
    }

    public void ChangeTeamClicked(GameObject sender)
    {
        // Wraps around the ends: going back from 0 gives Count-1, and going forward from the last
        // team gives 0.
        currentTeam += sender.name.Contains("Next") ? 1 : -1;
        if (currentTeam == -1) currentTeam = teams.Count - 1;
        if (currentTeam == teams.Count) currentTeam = 0;

        UpdatePanel();
    }

    public void UpdatePanel()
    {
        // With no teams, the old dots and list stay as they are.
        if (teams.Count == 0) return;

        if (scrollButtons != null)
            foreach (var button in scrollButtons)
            {
                NGUITools.DestroyImmediate(button.gameObject);
            }

        scrollButtons = new UIToggle[teams.Count];

        var root = NGUITools.FindInParents<UIRoot>(gameObject);


        TeamList.LoadTeams(teams);

        for (var i = 0; i < teams.Count; i++)
        {
            var scrollPoint = NGUITools.AddChild(ScrollPointsPanel.gameObject, ScrollPointPrefab);
            // Dots are 50 units apart, starting at minus half the total width; four teams give x =
            // -100, -50, 0 and 50. They sit 50 units above the bottom of the root's minimum
            // height.
            scrollPoint.transform.localPosition = new Vector3(-(teams.Count * 50) / 2 + i * 50, -root.minimumHeight / 2 + 50);
            scrollButtons[i] = scrollPoint.GetComponent<UIToggle>();
            scrollButtons[i].group = 10;
        }
        scrollButtons[0].value = true;
    }

    public void SelectTeamButtonClicked()
    {
        if (teams.Count == 0) return;
        // Uses the centered container's index, not currentTeam, and fetches the team from the
        // dictionary by TeamId.
        GameDataManager.Instance.Player.Team = GameDataManager.Instance.TeamDataDictionary[teams[CenterOnChild.centeredObject.GetComponent<TeamContainer>().ContainerIndex].TeamId];

        DataSaver.SavePlayer();

        Globals.SCENE_TO_LOAD = "Tour";

        Helper.Instance.FadePanels(OutTourController.Instance.MainPanel, null, 3, null, () => SceneRedirector.LoadScene("Loading"));
    }

    public void SelectLeague(LeagueCategory league)
    {
        currentTeam = 0;

        teams = GameDataManager.Instance.TeamDataDictionary.Select(item => item.Value).ToList();

        teams = teams.FindAll(t => t.Category == league);

        // Sorting by TeamId keeps the container indices, the dots and the teams list in the same
        // order.
        teams = teams.OrderBy(t => t.TeamId).ToList();

        UpdatePanel();
        CenterOnChild.CenterOn(TeamList.TeamsList[0].transform);
    }

    public void LeftArrowClicked()
    {
        SoundManager.Instance.PlaySound("MENU_SELECT");
        // At the first team the index is -1, so nothing moves, but the dots are still refreshed.
        int index = CenterOnChild.centeredObject.GetComponent<TeamContainer>().ContainerIndex - 1;
        if (index >= 0)
        {
            CenterOnChild.CenterOn(TeamList.TeamsList[index].transform);
        }
        UpdateScrollPointBar();
    }

    public void RightArrowClicked()
    {
        SoundManager.Instance.PlaySound("MENU_SELECT");
        int index = CenterOnChild.centeredObject.GetComponent<TeamContainer>().ContainerIndex + 1;
        if (index < teams.Count)
        {
            CenterOnChild.CenterOn(TeamList.TeamsList[index].transform);
        }
        UpdateScrollPointBar();
    }

    public void LeftArrowPressed(GameObject go, bool pressed)
    {
        if (pressed)
        {
            leftArrowPressedTime = Time.realtimeSinceStartup;
            LeftArrowClicked();
        }
        else leftArrowPressedTime = 0;
    }

    public void RightArrowPressed(GameObject go, bool pressed)
    {
        if (pressed) 
        {
            rightArrowPressedTime = Time.realtimeSinceStartup;
            RightArrowClicked();
        }
        else rightArrowPressedTime = 0;
    }

    public void EnableArrows()
    {
        // Hides the left arrow at the first team and the right arrow at the last; a single team
        // hides both. At either end both hold timers are cleared, which stops repeating.
        int index = CenterOnChild.centeredObject.GetComponent<TeamContainer>().ContainerIndex;
        LeftArrow.SetActive(index != 0);
        RightArrow.SetActive(index != teams.Count - 1);

        if (index == 0 || index == teams.Count - 1)
        {
            rightArrowPressedTime = 0;
            leftArrowPressedTime = 0;
        }
    }
}
