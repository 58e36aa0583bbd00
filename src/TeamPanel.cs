/*
 * Shows a team with one row per cyclist, four stat bars and the player's pool of energy points.
 * Start, for the player's team, or InitWithTeam, for any team, fills the header, creates rows from
 * the prefab inside the grid and computes team averages. Rows call back into the panel whenever
 * their energy changes, which refreshes the auto-assign button. Points spent from a row or by
 * auto-assign are written through the EnergyPoints setter, which updates the label and saves the
 * player. SetDetailsMode hides the energy controls, and it must run before the rows are built for
 * their add buttons to be hidden too.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamPanel : MonoBehaviour
{
    public UISprite teamJerseySprite;
    public UILabel teamNameLabel;
    public UISprite teamCountryFlagSprite;
    public UILabel teamCountryLabel;

    public GameObject teamRowPrefab;
    public UIGrid grid;

    public UILabel energyPointsLabel;
    
    // parameters
    private float defaultCardio;
    /// <summary>
    /// Together with defaultCardio above, these hold team means of the base stat params.
    /// UpdateTeamParameters recomputes them before each use.
    /// </summary>
    private float defaultSpeed;
    private float defaultStamina;
    private float defaultStrength;

    // parameters average values taken from cyclists from team
    private float avarageStamina = 0;
    /// <summary>
    /// Team means of the in-game stat params and of energy, filled by the same method as the
    /// defaults.
    /// </summary>
    private float avarageSpeed = 0;
    private float avarageCardio = 0;
    private float avarageStrength = 0;
    private float avarageEnergy = 0;

    public TeamPanelProgressBar enduranceBar;
    public TeamPanelProgressBar heartRateBar;
    public TeamPanelProgressBar powerBar;
    public TeamPanelProgressBar speedBar;

    public GameObject EnergyPointsObject;

    public UIImageButton AutoAssignButton;
    public UILabel AutoAssignButtonLabel;

    public bool detailsMode = false;
    public TeamData CurrentTeam;

    public GameObject RiderDetailPopup;

    /// <summary>
    /// The getter reads the player data. The setter also writes the label and calls
    /// DataSaver.SavePlayer, so every assignment is persisted.
    /// </summary>
    public int EnergyPoints
    {
        get { return GameDataManager.Instance.Player.EnergyPointsAvailable; }
        set
        {
            energyPointsLabel.text = value.ToString();
            GameDataManager.Instance.Player.EnergyPointsAvailable = value;
            DataSaver.SavePlayer();
        }
    }

    private List<TeamPanelRow> TeamPanelRowList = new List<TeamPanelRow>();
    /// <summary>
    /// In Unity, OnEnable runs before Start, so this flag keeps OnEnable from refreshing bars
    /// before the first setup.
    /// </summary>
    private bool initialized = false;

    void Start()
    {
        // With no team, no rows are built, but initialized is still set.
        if (GameDataManager.Instance.Player.Team != null)
        {
            CurrentTeam = GameDataManager.Instance.Player.Team;

            UpdateTeamPanel();
            PopulateList();
            SetProgressBars();

            // Assigns the value to itself so the setter puts the current pool on the label. This
            // also saves the player.
            EnergyPoints = GameDataManager.Instance.Player.EnergyPointsAvailable;
        }
        initialized = true;
    }

    void OnEnable()
    {
        // After Start, the averages and bars are recomputed every time the panel is re-enabled.
        if (initialized && CurrentTeam != null) SetProgressBars();
    }

    /// <summary>
    /// Unload runs first so the grid holds only this team's rows before PopulateList adds new ones.
    /// The energy label is not touched here.
    /// </summary>
    public void InitWithTeam(TeamData teamData)
    {
        CurrentTeam = teamData;
        Unload();
        UpdateTeamPanel();
        PopulateList();
        SetProgressBars();
    }

    /// <summary>
    /// Rows created after this call have their add-energy button hidden. Rows that already exist
    /// keep theirs.
    /// </summary>
    public void SetDetailsMode()
    {
        EnergyPointsObject.SetActive(false);
        AutoAssignButton.gameObject.SetActive(false);
        detailsMode = true;
    }

    public void UpdateTeamPanel()
    {
        teamNameLabel.text = CurrentTeam.FullName.ToUpper();
        // The localization key is the nationality enum name in upper case. The flag sprite is
        // named after the enum's integer value.
        teamCountryLabel.text = Localization.Localize(CurrentTeam.Nationality.ToString().ToUpper());

        teamJerseySprite.spriteName = "team_icon_" + CurrentTeam.TeamId;
        teamCountryFlagSprite.spriteName = ((int)CurrentTeam.Nationality).ToString();
    }

    /// <summary>
    /// Ends with active true when every row holds at least 10000 energy, or when the pool is empty.
    /// In that case the button is grey; otherwise it is green. Example: rows at 10000, 10000 and
    /// 8000 with 5 points left give false, so the button is green.
    /// </summary>
    public void UpdateEnergyDistribution()
    {
        var active = true;

        foreach (var row in TeamPanelRowList)
        {
            active = active && row.CyclistData.Energy >= 10000;
            row.UpdateAddEnergyButton(row.CyclistData.Energy);
        }

        active = active || !(EnergyPoints > 0);

        // Switching the button off and on around the sprite assignments re-runs its enable
        // handling, so the new sprites are applied.
        AutoAssignButton.gameObject.SetActive(false);
        AutoAssignButton.normalSprite = active ? "grey_btn_background_off" : "green_btn_background_off";
        AutoAssignButton.hoverSprite = active ? "grey_btn_background_off" : "green_btn_background_on";
        AutoAssignButton.pressedSprite = active ? "grey_btn_background_off" : "green_btn_background_on";
        AutoAssignButton.disabledSprite = active ? "grey_btn_background_off" : "green_btn_background_off";
        AutoAssignButton.gameObject.SetActive(true);

        AutoAssignButtonLabel.effectColor = active ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(0.427f, 0.749f, 0, 1);

        // A full team or an empty pool reports the energy-button tutorial step as done.
        if (active && MenuController.Instance != null)
            MenuController.Instance.VerifyTutorialAction(MenuController.TutorialTour_States.INTERACT_ENERGY_BUTTONS);
    }

    /// <summary>
    /// Builds one row per cyclist in list order. The first three rows register help highlights. Row
    /// 0 highlights the energy bar, star and details button; row 1 the add-energy button; row 2 the
    /// cyclist type.
    /// </summary>
    private void PopulateList()
    {
        var count = 0;
        TeamPanelRowList.Clear();
        foreach (var cyclist in CurrentTeam.CyclistsDataList)
        {
            var cyclistRow = Instantiate(teamRowPrefab) as GameObject;

            // Resetting local position and scale makes the instance sit in the grid at unit scale
            // before Reposition lays it out.
            cyclistRow.transform.parent = grid.transform;
            cyclistRow.transform.localPosition = Vector3.zero;
            cyclistRow.transform.localScale = Vector3.one;

            var row = cyclistRow.GetComponent<TeamPanelRow>();
            // Must be set before SetCyclist, because SetCyclist calls SetEnergy, and SetEnergy
            // reads EnergyPoints and calls UpdateEnergyDistribution on this panel.
            row.TeamPanel = this;
            row.SetCyclist(cyclist);
            row.detailsPopupPrefab = RiderDetailPopup;
            if (detailsMode) row.AddEnergyButton.gameObject.SetActive(false);

            if (count == 0)
            {
                row.SetHighlightedEnergyBar();
                row.SetHighlightedStar();
                row.SetHighlightedDetailsButton();
            }
            else
            {
                if (count == 1) row.SetHighlightedEnergyButton();
                else
                    if (count == 2) row.SetHighlightedCyclistType();
            }

            TeamPanelRowList.Add(row);

            count++;
        }

        // Runs once all rows exist, so the auto-assign state reflects the whole team.
        UpdateTeamParameters();
        UpdateEnergyDistribution();

        grid.Reposition();
        grid.repositionNow = true;
    }

    /// <summary>
    /// Resets both sets of sums to zero, adds up each cyclist, then divides by the cyclist count.
    /// Example: in-game cardio 60 and 80 gives avarageCardio 70. An empty list divides 0 by 0 and
    /// gives NaN.
    /// </summary>
    void UpdateTeamParameters()
    {
        defaultCardio = defaultSpeed = defaultStamina = defaultStrength = 0f;
        avarageCardio = avarageSpeed = avarageStamina = avarageStrength = avarageEnergy = 0f;

        foreach (var cyclist in CurrentTeam.CyclistsDataList)
        {
            defaultCardio += cyclist.CardioParam;
            defaultSpeed += cyclist.SpeedParam;
            defaultStamina += cyclist.StaminaParam;
            defaultStrength += cyclist.StrengthParam;

            avarageCardio += cyclist.CardioParamIngame;
            avarageSpeed += cyclist.SpeedParamIngame;
            avarageStamina += cyclist.StaminaParamIngame;
            avarageStrength += cyclist.StrengthParamIngame;

            avarageEnergy += cyclist.Energy;
        }

        defaultCardio /= CurrentTeam.CyclistsDataList.Count;
        defaultSpeed /= CurrentTeam.CyclistsDataList.Count;
        defaultStamina /= CurrentTeam.CyclistsDataList.Count;
        defaultStrength /= CurrentTeam.CyclistsDataList.Count;

        avarageCardio /= CurrentTeam.CyclistsDataList.Count;
        avarageSpeed /= CurrentTeam.CyclistsDataList.Count;
        avarageStamina /= CurrentTeam.CyclistsDataList.Count;
        avarageStrength /= CurrentTeam.CyclistsDataList.Count;

        avarageEnergy /= CurrentTeam.CyclistsDataList.Count;
    }

    /// <summary>
    /// Each bar gets the in-game mean, mean energy, base mean, the bike's stat and that stat's
    /// maximum. Endurance uses stamina, power uses strength and heart rate uses cardio.
    /// </summary>
    public void SetProgressBars()
    {
        UpdateTeamParameters();
        var currentBike = GameDataManager.Instance.Bike;
        enduranceBar.SetProgressBar(avarageStamina, avarageEnergy, defaultStamina, currentBike.Stamina, currentBike.MAX_STAMINA);
        speedBar.SetProgressBar(avarageSpeed, avarageEnergy, defaultSpeed, currentBike.Speed, currentBike.MAX_SPEED);
        powerBar.SetProgressBar(avarageStrength, avarageEnergy, defaultStrength, currentBike.Strenght, currentBike.MAX_STRENGHT);
        heartRateBar.SetProgressBar(avarageCardio, avarageEnergy, defaultCardio, currentBike.Cardio, currentBike.MAX_CARDIO);
    }

    public void OnAutoAssignClick()
    {        
        // Checked before points are spent, so it depends on the pool as it was at the click.
        if (GameDataManager.Instance.Player.EnergyPointsAvailable > 0)
            MenuController.Instance.VerifyTutorialAction(MenuController.TutorialTour_States.INTERACT_ENERGY_BUTTONS);

        //auto energy assigning
        SoundManager.Instance.PlaySound("MENU_SELECT");

        // AutoAssignCyclistEnergy returns the points left over. Assigning them through the setter
        // updates the label and saves the player.
        EnergyPoints = GameDataManager.AutoAssignCyclistEnergy(GameDataManager.Instance.Player.Team, EnergyPoints);
        foreach (var cyclist in GameDataManager.Instance.Player.Team.CyclistsDataList)
        {
            DataSaver.SaveCyclist(cyclist);
        }

        SetProgressBars();

        // Each SetEnergy call also refreshes the add buttons and the auto-assign button.
        foreach (var row in TeamPanelRowList)
        {
            row.SetEnergy(row.CyclistData.Energy);
        }
        
        // The analytics event fires once, then the flag blocks repeats, manual ones included.
        if (!FlurryStatistics.Instance.AddedEnergyToCyclist)
        {
            var eventParam = new Dictionary<string, string>();
            eventParam.Add("add_option", "auto");
            FlurryHelper.LogEvent("energy_added", eventParam);
            FlurryStatistics.Instance.AddedEnergyToCyclist = true;
        }

        //for deacvating arrow
        if (GameDataManager.Instance.Player.EnergyPointsAvailable <= 0)
        {
            // Runs only once the pool is used up.
            TeamOverviewPanel.Instance.StageButtonAnim.Play();
        }
    }

    /// <summary>
    /// Children are collected into a list before any is destroyed, so the grid's transform is not
    /// changed while it is being enumerated. DestroyImmediate removes them right away, before the
    /// next reposition. TeamPanelRowList itself is cleared in PopulateList.
    /// </summary>
    public void Unload()
    {
        var children = new List<GameObject>();
        foreach (Transform child in grid.transform) children.Add(child.gameObject);
        children.ForEach(child => DestroyImmediate(child));
    }

    /// <summary>
    /// Returns true if any row's flag is set.
    /// </summary>
    public bool IsDetailsPopupVisible()
    {
        var visible = false;
        foreach (var row in TeamPanelRowList)
            if (row.isDetailsPopupVisible) visible = true;

        return visible;
    }
}

/// <summary>
/// Three overlaid sliders: the base value, the in-game value and the bike's share.
/// </summary>
public class TeamPanelProgressBar : MonoBehaviour
{
    public UISlider realValueBar;
    public UISlider idealValueBar;
    public UISlider bikeValueBar;
    public UILabel bikeInfluenceLabel;

    /// <summary>
    /// The bike adds up to 0.3. A stat is scaled by 1/10 and then by 1/1.4285714286, which is about
    /// 0.07, so a stat of 10 maps to 0.7. Example: default 8 with a bike value of 50 out of 100
    /// gives 0.56 + 0.15 = 0.71 on the ideal bar.
    /// </summary>
    public void SetProgressBar(float avarageValue, float avarageEnergy, float defaultValue, int bikeInfluence, int maxInfluence)
    {
        // The cast applies to bikeInfluence before the division, so the division is done in float
        // and does not truncate to zero.
        float bikeInfluenceFloat = (float) bikeInfluence/maxInfluence*0.3f;
        idealValueBar.value = defaultValue / 10 / 1.4285714286f + bikeInfluenceFloat;
        realValueBar.value = avarageValue / 10 / 1.4285714286f + bikeInfluenceFloat;
        bikeValueBar.value = bikeInfluenceFloat;
        if (bikeInfluenceLabel != null)
        {
            bikeInfluenceLabel.text = "+" + bikeInfluence;
        }
    }
}
