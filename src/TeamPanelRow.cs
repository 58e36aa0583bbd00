/*
 * Shows one cyclist in TeamPanel: name, localized type, leader star, type icon, a ten-segment
 * energy bar and an add-energy button. TeamPanel must be set before SetCyclist, because showing
 * energy reads the panel's point pool and calls back into TeamPanel.UpdateEnergyDistribution.
 * Clicking add spends points through GameDataManager, saves the cyclist and refreshes the panel's
 * bars. The highlight methods find child objects by name and register them with HelpController.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamPanelRow : MonoBehaviour
{
    public CyclistData CyclistData;
    public TeamPanel TeamPanel;

    public UILabel cyclistType;
    public UISprite cyclistTypeIcon;
    public UILabel cyclistName;
    public GameObject starObject;
    public UISprite energyBarFillPart1, energyBarFillPart2, energyBarFillPart3, energyBarFillPart4, energyBarFillPart5,
                    energyBarFillPart6, energyBarFillPart7, energyBarFillPart8, energyBarFillPart9, energyBarFillPart10;
    public UIImageButton AddEnergyButton;
    public UISprite AddEnergyButtonIcon;

    public GameObject detailsPopupPrefab;
    public bool isDetailsPopupVisible;

    public void SetCyclist(CyclistData data)
    {
        this.CyclistData = data;
        cyclistName.text = CyclistData.FullName;
        // The key is "ID_" plus the type name in upper case.
        cyclistType.text = Localization.instance.Get("ID_" + CyclistData.Type.ToString().ToUpper());
        starObject.SetActive(CyclistData.IsLeader);
        SetIcon(CyclistData.Type);
        SetEnergy(CyclistData.Energy);
    }

    /// <summary>
    /// UNKNOWN shares the wheeler icon with ROULEUR. Any other value keeps the previous sprite.
    /// MakePixelPerfect then sizes the icon to whichever sprite is set.
    /// </summary>
    public void SetIcon(CyclistType type)
    {
        switch(type)
        {
            case CyclistType.BAROUDEUR:
                cyclistTypeIcon.spriteName = "adventurer";
                break;
            case CyclistType.CLIMBER:
                cyclistTypeIcon.spriteName = "climber";
                break;
            case CyclistType.ROULEUR:
            case CyclistType.UNKNOWN:
                cyclistTypeIcon.spriteName = "wheeler";
                break;
            case CyclistType.SPRINTER:
                cyclistTypeIcon.spriteName = "sprinter";
                break;
        }

        cyclistTypeIcon.MakePixelPerfect();
    }

    /// <summary>
    /// Segment k is shown when energy is at least k times 1000. Example: 4500 shows four segments,
    /// anything below 1000 shows none, and 10000 fills all ten.
    /// </summary>
    public void SetEnergy(float energy)
    {
        energyBarFillPart1.gameObject.SetActive(energy >= 1000);
        energyBarFillPart2.gameObject.SetActive(energy >= 2000);
        energyBarFillPart3.gameObject.SetActive(energy >= 3000);
        energyBarFillPart4.gameObject.SetActive(energy >= 4000);
        energyBarFillPart5.gameObject.SetActive(energy >= 5000);
        energyBarFillPart6.gameObject.SetActive(energy >= 6000);
        energyBarFillPart7.gameObject.SetActive(energy >= 7000);
        energyBarFillPart8.gameObject.SetActive(energy >= 8000);
        energyBarFillPart9.gameObject.SetActive(energy >= 9000);
        energyBarFillPart10.gameObject.SetActive(energy >= 10000);

        UpdateAddEnergyButton(energy);

        // This refreshes every row's button. While PopulateList is running, it therefore runs once
        // for each row created so far.
        TeamPanel.UpdateEnergyDistribution();
    }

    public void UpdateAddEnergyButton(float energy)
    {
        AddEnergyButton.gameObject.SetActive(false);
        // Green only while the cyclist is below 10000 and the pool has points. Example: a cyclist
        // at 10000 shows grey even when points remain.
        AddEnergyButton.normalSprite = energy < 10000 && TeamPanel.EnergyPoints > 0 ? "green_btn_background_off" : "grey_btn_background_off";
        AddEnergyButton.hoverSprite = energy < 10000 && TeamPanel.EnergyPoints > 0 ? "green_btn_background_on" : "grey_btn_background_off";
        AddEnergyButton.pressedSprite = energy < 10000 && TeamPanel.EnergyPoints > 0 ? "green_btn_background_on" : "grey_btn_background_off";
        AddEnergyButton.disabledSprite = energy < 10000 && TeamPanel.EnergyPoints > 0 ? "green_btn_background_off" : "grey_btn_background_off";
        AddEnergyButton.gameObject.SetActive(true);
        AddEnergyButtonIcon.color = new Color(0.35f, 0.35f, 0.35f, 1); //update icon color no matter the state;
    }

    //add energy
    public void OnEnergyAddClick()
    {
        SoundManager.Instance.PlaySound("MENU_SELECT");

        // AddEnergyForCyclist returns the remaining pool. Assigning it through the setter updates
        // the label and saves the player.
        TeamPanel.EnergyPoints = GameDataManager.AddEnergyForCyclist(CyclistData, TeamPanel.EnergyPoints);
        DataSaver.SaveCyclist(CyclistData);

        TeamPanel.SetProgressBars();

        SetEnergy(CyclistData.Energy);
        
        if (!FlurryStatistics.Instance.AddedEnergyToCyclist)
        {
            var eventParam = new Dictionary<string, string>();
            eventParam.Add("add_option", "manual");
            FlurryHelper.LogEvent("energy_added", eventParam);
            FlurryStatistics.Instance.AddedEnergyToCyclist = true;
        }

        //for deacvating arrow
        if (GameDataManager.Instance.Player.EnergyPointsAvailable <= 0)
        {
            TeamOverviewPanel.Instance.StageButtonAnim.Play();
        }
    }

    /// <summary>
    /// Activates the existing popup object and does not create a copy. Setting popup.parent lets
    /// the popup reach this row.
    /// </summary>
    public void ShowDetailsPopup()
    {
        SoundManager.Instance.PlaySound("MENU_SELECT");
        detailsPopupPrefab.SetActive(true);
        var popup = detailsPopupPrefab.GetComponent<RiderDetailsPopup>();
        popup.Populate(CyclistData);
        popup.parent = this;
        isDetailsPopupVisible = true;
        HelpController.Instance.ShowPanel(HelpIndices.CYCLIST_DETAIL);
    }

    /// <summary>
    /// Passing true includes inactive children. It skips AddEnergyButton and its direct children,
    /// but not deeper descendants.
    /// </summary>
    public void SetHighlightedEnergyBar()
    {
        GameObject cell = transform.FindChild("CyclistTableCell2").gameObject;
        var transforms = cell.transform.GetComponentsInChildren<Transform>(true);
        
        foreach (var tr in transforms)
        {
            if (tr.name != "AddEnergyButton" && tr.parent.name != "AddEnergyButton")
                HelpController.Instance.AddItemToHighlight(tr.gameObject, 9);
        }
    }

    public void SetHighlightedEnergyButton()
    {
        GameObject cell = transform.FindChild("CyclistTableCell2").gameObject;
        // Without true, inactive objects are skipped, so a hidden add button gets no highlight.
        var transforms = cell.transform.GetComponentsInChildren<Transform>();
        foreach (var tr in transforms)
        {
            if (tr.name == "AddEnergyButton" || tr.parent.name == "AddEnergyButton")
                HelpController.Instance.AddItemToHighlight(tr.gameObject, 9);
        }
    }

    public void SetHighlightedStar()
    {
        HelpController.Instance.AddItemToHighlight(starObject, 10);
    }

    public void SetHighlightedCyclistType()
    {
        HelpController.Instance.AddItemToHighlight(cyclistType.gameObject, 10);
        HelpController.Instance.AddItemToHighlight(cyclistTypeIcon.gameObject, 10);
    }

    public void SetHighlightedDetailsButton()
    {
        // Finds both cells by their exact child names.
        Transform t = transform.FindChild("CyclistTableCell1");
        
        HelpController.Instance.AddItemToHighlight(t.FindChild("DetailsButton").gameObject, 10);
    }
}
