/*
 * Fills a single stage-detail screen from one stage's EtapeData. EtapePanel.OpenDetailPanel
 * reaches it through the static Instance and passes a 1-based stage id. Each load logs an
 * analytics event and rebuilds the gate list. It then picks a category icon, colour and caption,
 * and writes the stage, point, day and date labels. After the first load, Update keeps adding
 * unscaled frame time to a per-stage counter in FlurryStatistics.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class EtapeDetailPanel : MonoBehaviour
{
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is non-null only while this panel exists.
	/// </summary>
	public static EtapeDetailPanel Instance;

	public GatesDetailsList GatesList;
	public UILabel stageLabel;
	public UILabel dayLabel;
	public UILabel dateLabel;
	public UILabel etapeTypeLabel;
	public UILabel redPoints;
	public UILabel greenPoints;
	public UISprite categoryIcon;
	public UISprite mapBackground;
	public Transform categoryIcons;
	public UIButton help;

	int etapeID = 0;
	bool isLoaded = false;

	void Awake ()
	{
		Instance = this;
	}
	
	
	void OnDestroy()
	{
		Instance = null;
	}

	void Update() 
	{
		if (isLoaded) {			
			// The slot is the stage id minus five, so stage 7 accrues into slot 2. Once isLoaded
			// is set it stays true, so time keeps going to the last loaded stage while this
			// component updates.
			Singleton<FlurryStatistics>.Instance.InfoTimes [etapeID-5] += RealTime.deltaTime;
		}
		
	
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}
	
	public void LoadEtapeDetails(int etapeId)
	{	
		Singleton<FlurryStatistics>.Instance.PanelVisited(28);
		Dictionary<string, string> info = new Dictionary<string, string>();
		
		if (Singleton<GameDataManager>.Instance.Player != null && Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory != LeagueCategory.NONE) {
			// The tag joins the first character of the league category's enum name with the
			// current stage id minus four, so CurrentEtapeId 9 ends in "stage5".
			info.Add("stage_tour_ID","tour" + Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId-4));
		} else {
			info.Add("stage_tour_ID","0");
		}
		
		info.Add("stages_played_till_first_time",Singleton<FlurryStatistics>.Instance.VisitedPanels[28].ToString());
		info.Add("watched_stage_tour_ID", Singleton<GameDataManager>.Instance.Player != null ? "tour" + Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage"+(etapeId-4) : "0");
		FlurryHelper.LogEvent("nav_stage_details", info);
		
		etapeID = etapeId;
		// Unload comes before the new load, and the point totals read further down are only valid
		// after LoadEtapeGates has run.
		GatesList.Unload();
		GatesList.LoadEtapeGates(etapeId);
		
		EtapeData data = Singleton<GameDataManager>.Instance.EtapeDataList[etapeId-1];
		
		DateTimeFormatInfo dateFormat = new  DateTimeFormatInfo();
		
		
		
		// Map sprites are named by stage id minus four: stage 7 shows sprite "3".
		mapBackground.spriteName = (etapeId-4).ToString();
		
		// Tour ids 5 and 20 override the finish-type switch; every other stage falls to it, and
		// unknown finish types are drawn like flat ones.
		if (data.EtapeTourId == 5) {
			SetCategoryIcon("bruk");
			categoryIcon.aspectRatio = 1.72f;
			etapeTypeLabel.color = new Color(0.95f, 0.59f, 0.07f, 1);
			etapeTypeLabel.text = Localization.instance.Get("ID_ETAPE_DETAILS_PAVEMENT");
		} else if (data.EtapeTourId == 20) {
			SetCategoryIcon ("clock");
			categoryIcon.aspectRatio = 0.83f;
			etapeTypeLabel.color = Color.red;
			etapeTypeLabel.text = Localization.instance.Get ("ID_ETAPE_DETAILS_TIME_TRIAL");
		} else {
			switch(data.FinishType)
			{
			case EtapeFinishType.ETAPE_FINISH_FLAT:
				SetCategoryIcon("road");
					categoryIcon.aspectRatio = 1.63f;
					etapeTypeLabel.color = new Color(0.40f, 0.59f, 0.59f, 1);
				etapeTypeLabel.text = Localization.instance.Get("ID_ETAPE_DETAILS_FLAT");
				break;
			case EtapeFinishType.ETAPE_FINISH_MEDIUM_MOUNTAIN:
				SetCategoryIcon("plant");
					categoryIcon.aspectRatio = 5.06f;
					etapeTypeLabel.color = new Color(0.20f, 0.59f, 0.40f, 1);
				etapeTypeLabel.text = Localization.instance.Get("ID_ETAPE_DETAILS_BUMPY");
				break;
			case EtapeFinishType.ETAPE_FINISH_HIGH_MOUNTAIN:
				SetCategoryIcon("mountains");
					categoryIcon.aspectRatio = 2.34f;
					etapeTypeLabel.color = new Color(0.59f, 0.40f, 0.20f, 1);
				etapeTypeLabel.text = Localization.instance.Get("ID_ETAPE_DETAILS_MOUNTAIN");
				break;
			default:
				SetCategoryIcon("road");
					categoryIcon.aspectRatio = 1.63f;
					etapeTypeLabel.color = new Color(0.40f, 0.59f, 0.59f, 1);
				etapeTypeLabel.text = Localization.instance.Get("ID_ETAPE_DETAILS_FLAT");
				break;
			}
		}
				
		if(data.Type == EtapeType.ETAPE_TUTORIAL)
		{
			stageLabel.text = Localization.instance.Get("ID_ETAPE_DETAILS_TUTORIAL") + " " + data.EtapeId;
		}
		else
		{
			stageLabel.text = Localization.instance.Get("ID_ETAPE_DETAILS_STAGE") + " " + data.EtapeTourId;
		}
		
		
		redPoints.text = GatesList.PolkaPoints.ToString();
		greenPoints.text = GatesList.SprintPoints.ToString();
		
		// A zero day or month skips its label, which then keeps the text from the previously
		// loaded stage.
		if (data.DayOfTheWeek != 0)
		{
			// The data numbers days 1 to 7, while DayOfWeek has Sunday as 0, so 7 maps to 0 and
			// 1–6 pass through. The parameterless DateTimeFormatInfo is culture-invariant and
			// gives English names, so a value of 1 looks up "ID_MONDAY".
			DayOfWeek dow = (DayOfWeek)((data.DayOfTheWeek != 7) ? data.DayOfTheWeek : 0);
				dayLabel.text = Localization.instance.Get("ID_" + dateFormat.GetDayName(dow).ToUpper());
		}
		
		if (data.Month != 0)
		{
			// Month 3 gives "March", so the key is "ID_MARCH", followed by the day of the month.
			dateLabel.text = Localization.instance.Get("ID_" + dateFormat.GetMonthName(data.Month).ToString().ToUpper()) + " " + data.DayOfTheMonth; 
		}
		
		isLoaded = true;
	}
	
	/// <summary>
	/// Shows only the child of categoryIcons whose name matches exactly and hides the rest; with no
	/// match, every icon is hidden.
	/// </summary>
	private void SetCategoryIcon(string name)
	{

		foreach (Transform child in categoryIcons) {
						if (child.name == name)
								child.gameObject.SetActive (true);
						else
								child.gameObject.SetActive (false);
				}
	}

}
