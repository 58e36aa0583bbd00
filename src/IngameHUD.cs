/*
 * Fills the stage header from the selected stage's data at Start and refreshes the race clock each
 * frame. MinimapViewShouldChange hands the minimap toggle to the active GameplayUI.
 */
using System;
using UnityEngine;

public class IngameHUD : MonoBehaviour
{
	public MiniMap Minimap;
	
	public UILabel LabelTime;
	public UILabel LabelStage;
    public UILabel LabelStart;
    public UILabel LabelEnd;
    public UILabel LabelLength;

    public UIToggle ButtonMap;
	public UIToggle ButtonGroups;

	public UISprite ButtonMapGlow;
	public UISprite ButtonGroupsGlow;

	private void Start()
	{
        // SelectedEtapeId is 1-based, hence the -1 list index.
        EtapeData stageData = GameDataManager.Instance.EtapeDataList[GameDataManager.Instance.Player.SelectedEtapeId - 1];

        LabelStart.text = stageData.StartCity.ToUpper();
		LabelEnd.text = stageData.EndCity.ToUpper();
        // Distance is rounded up after the unit conversion: 12.3 becomes 13.
        LabelLength.text = Mathf.CeilToInt(Helpers.KilometersInMilesIfNecessary(stageData.DistanceKM)).ToString("0.") + Localization.Localize("ID_DISTANCE_SUFFIX");
        LabelStage.text = Localization.Localize("ID_INGAME_DETAILS_STAGE").ToUpper().Replace("%D", stageData.EtapeTourId.ToString());

		if (GameplayController.Instance.IsTutorial)
		{
			LabelStage.text = Localization.Localize("ID_TUTORIAL") + " " + stageData.EtapeId.ToString();
		}
		
		// Time trials start in map view with the groups toggle off.
		if (GameplayController.Instance.IsTimeTrial)
		{
			ButtonMap.value = true;
			ButtonGroups.value = false;
		}
	}

	private void Update()
	{
		if (GameplayController.Instance.EtapeFinished)
		{
			LabelTime.text = "--:--:--";
		}
		else
		{
			float time = GameplayController.Instance.GetCurrentRaceTime();

			TimeSpan timeSpan = TimeSpan.FromSeconds(time);
			// Hours are not zero-padded: 3725 seconds reads 1:02:05.
			string stringTime = string.Format("{0}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);

			LabelTime.text = stringTime;
		}
	}
	
	public void MinimapViewShouldChange()
	{
		if (GameplayUI.Instance != null)
		{
			GameplayUI.Instance.MinimapViewShouldChange(Minimap, ButtonGroups);
		}
	}
}
