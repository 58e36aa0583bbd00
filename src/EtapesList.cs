/*
 * Builds and steers the horizontal list of stage cards, one per EtapeData, spaced 900 units apart
 * and indexed as EtapeId - 1. UICenterOnChild snaps the scroll to a card, and its callbacks run
 * tutorial checks and refresh the arrows. The arrows step one card per tap and repeat every half
 * second while held. Update deactivates cards far from view. The energy popup opened by EtapePanel
 * is closed here, and starting from it forwards to the centred card. LoadPanels must run before
 * ShowCurrent or the arrows, since they index Etapes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class EtapesList : MonoBehaviour
{
	public List<EtapePanel> Etapes;
	
	public GameObject EtapePanelPrefab;
		
	/// <summary>
	/// Used both to place cards and as ShowCurrent's spring step, so the two always agree.
	/// </summary>
	int etapePanelWidth = 900;
	
	public GameObject LeftArrow;
	public GameObject RightArrow;
	public GameObject EnergyPopup;
	
	/// <summary>
	/// Zero means not held; otherwise it holds the real time of the last step, for hold-to-repeat.
	/// </summary>
	float leftArrowPressedTime;
	float rightArrowPressedTime;
	
	UICenterOnChild centerOnChild;
	
	void Awake()
	{
		centerOnChild = GetComponent<UICenterOnChild>();
		centerOnChild.onFinished = delegate() {
			// While no tutorial is done and none were skipped, finishing a centring reports the
			// WAIT_OPEN_STAGE step to MenuController.
			if(Singleton<GameDataManager>.Instance.Player.CurrentTutorialId == 0 && !Singleton<GameDataManager>.Instance.Player.TutorialSkipped)
			{
				MenuController.Instance.VerifyTutorialAction(MenuController.TutorialTour_States.WAIT_OPEN_STAGE);
				
			}
			else if(Singleton<GameDataManager>.Instance.Player.CurrentEtapeId == 6) // Topology
			{
				MenuController.Instance.VerifyStartTutorial(MenuController.TutorialTour_States.MSG_TOPOLOGY_B1);
			}
		};
		
		centerOnChild.onTarget = delegate() {
			EnableArrows();
		};
	}

	// Use this for initialization
	void Start ()
	{
		UIEventListener.Get(LeftArrow).onPress += LeftArrowPressed;
		UIEventListener.Get(RightArrow).onPress += RightArrowPressed;
	}
	
	
	void Update()
	{
		// Pressed at 10.0, a step fires on press. The first Update past 10.5 steps again and
		// restamps, and so on until release zeroes the stamp.
		if (leftArrowPressedTime > 0 && (Time.realtimeSinceStartup - leftArrowPressedTime) > 0.5f)
		{
			leftArrowPressedTime = Time.realtimeSinceStartup;
			LeftArrowClicked();
		}
		
		if (rightArrowPressedTime > 0 && (Time.realtimeSinceStartup - rightArrowPressedTime) > 0.5f)
		{
			rightArrowPressedTime = Time.realtimeSinceStartup;
			RightArrowClicked();
		}

		foreach (EtapePanel etape in Etapes)
		{
			// A card stays active while its negated x lies within two screen widths of the list's
			// x. Example: with a 1000-pixel screen and the list at -1800, the card at 0 passes
			// both tests. The card at 4500 gives -2500 < -1800 and is hidden.
			if (-etape.gameObject.transform.localPosition.x + Screen.width * 2 < transform.localPosition.x ||
			    -etape.gameObject.transform.localPosition.x > transform.localPosition.x + Screen.width * 2)
			{
				etape.gameObject.SetActive(false);
			}
			else
			{
				etape.gameObject.SetActive(true);
			}
		}
	}

	public void LoadPanels()
	{
		foreach (EtapePanel panel in Etapes)
		{
			Destroy(panel.gameObject);
		}
		
		Etapes.Clear();	
		
		DateTimeFormatInfo info = new  DateTimeFormatInfo();
		
		int counter = 0;

		foreach (EtapeData data in Singleton<GameDataManager>.Instance.EtapeDataList)
		{
			GameObject etape = Instantiate(EtapePanelPrefab) as GameObject;
			etape.transform.parent = transform;

			// Cards follow EtapeDataList order, so the arrow and glow code can take a card's index
			// as EtapeId - 1.
			etape.transform.localPosition = new Vector3(counter * etapePanelWidth, 0f, 0f);
			counter++;
			etape.transform.localScale = Vector3.one;
			etape.name = data.EtapeId.ToString();
			
			EtapePanel panel = etape.GetComponent<EtapePanel> ();

			if (data.Type == EtapeType.ETAPE_TUTORIAL) {
					panel.CompletedContainer.SetActive (false);
					panel.DetailsButton.SetActive (false);
					panel.TutorialTheme.gameObject.SetActive (true);
					panel.EtapePoints.SetActive (false);
		
					// With CurrentTutorialId 2, tutorials 1 and 2 show as completed, 3 is playable
					// and 4 onward are locked.
					if (data.EtapeId < Singleton<GameDataManager>.Instance.Player.CurrentTutorialId + 1) {
							panel.CompletedTutorialContainer.SetActive (true);
							panel.StartButton.SetActive (false);
							panel.LockedSprite.SetActive (false);
					} else if (data.EtapeId > Singleton<GameDataManager>.Instance.Player.CurrentTutorialId + 1) {
							panel.LockedSprite.SetActive (true);
					} else {
							panel.LockedSprite.SetActive (false);
					}
			} else if (data.EtapeId < Singleton<GameDataManager>.Instance.Player.CurrentEtapeId) {
					panel.StartButton.SetActive (false);
					panel.LockedSprite.SetActive (false);
			} else if (data.EtapeId > Singleton<GameDataManager>.Instance.Player.CurrentEtapeId) {
					panel.CompletedContainer.SetActive (false);
					panel.LockedSprite.SetActive (true);
			} else {
					panel.CompletedContainer.SetActive (false);
					panel.LockedSprite.SetActive (false);
			}
			
			if(data.Type == EtapeType.ETAPE_TUTORIAL)
			{
				panel.TutorialTheme.text = Localization.instance.Get("ID_TUTORIAL_THEME" + data.EtapeId);
				panel.Name.text = Localization.instance.Get("ID_ETAPE_DETAILS_TUTORIAL");
				panel.StageNumber.text = string.Empty + data.EtapeId;
			}
			else
			{
				panel.Name.text = Localization.instance.Get("ID_ETAPE_DETAILS_STAGE");
				panel.StageNumber.text = string.Empty + data.EtapeTourId;
			}
			
			// The format "0." rounds to a whole number, so 152.6 shows as 153.
			panel.Distance.text = Localization.instance.Get("ID_ETAPE_DETAILS_DISTANCE")+ " " + Helpers.KilometersInMilesIfNecessary(data.DistanceKM).ToString("0.") + Localization.Localize("ID_DISTANCE_SUFFIX");
			
			if (data.DayOfTheWeek != 0)
			{
				DayOfWeek dow = (DayOfWeek)((data.DayOfTheWeek != 7) ? data.DayOfTheWeek : 0);
				panel.Day.text = Localization.instance.Get("ID_" + info.GetDayName(dow).ToUpper());
				
			}
			
			if (data.Month != 0)
			{
			
				panel.Month.text =  Localization.instance.Get("ID_" + info.GetMonthName(data.Month).ToString().ToUpper()) + " " + data.DayOfTheMonth; 
			}
			
			// Upper-casing runs first and turns a literal "\n" in the data into "\N", which the
			// replace then makes a real line break.
			panel.StartCity.text = data.StartCity.ToUpper().Replace("\\N", "\n");
			panel.EndCity.text = data.EndCity.ToUpper().Replace("\\N", "\n");
			
			panel.EtapeId = data.EtapeId;
			
			if (data.EtapeTourId == 5) 
			{
				panel.EtapeTypeIcon.spriteName = "bruk";
			}
			else if(data.EtapeTourId == 20){
				panel.EtapeTypeIcon.spriteName = "clock";
				// The clock icon is halved in width and the plant icon in height; other icons keep
				// the prefab's scale.
				panel.EtapeTypeIcon.transform.localScale = new Vector3(0.5f, 1f ,1f);
			}
			else
			{
				switch(data.FinishType)
				{
				case EtapeFinishType.ETAPE_FINISH_FLAT:
					panel.EtapeTypeIcon.spriteName = "road";
					break;
				case EtapeFinishType.ETAPE_FINISH_MEDIUM_MOUNTAIN:
					panel.EtapeTypeIcon.spriteName = "plant";
					panel.EtapeTypeIcon.transform.localScale = new Vector3(1f, 0.5f ,1f);
					break;
				case EtapeFinishType.ETAPE_FINISH_HIGH_MOUNTAIN:
					panel.EtapeTypeIcon.spriteName = "mountains";
					break;
				default:
					panel.EtapeTypeIcon.spriteName = "road";
					break;
				}
			}
			
			Etapes.Add(panel);
		}
		
		// Reinit scroll view
		GetComponent<UIScrollView>().ResetPosition();
		
		
		// Once tutorials are past 3 or skipped, the glow marks the current stage; otherwise it
		// marks index CurrentTutorialId, the first unfinished tutorial. For example,
		// CurrentTutorialId 2 glows stage id 3.
		if ((Singleton<GameDataManager>.Instance.Player.CurrentTutorialId > 3) || Singleton<GameDataManager>.Instance.Player.TutorialSkipped)
		{
			Etapes[Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 1].StageButtonAnim.Play();
		}
		else
		{
			Etapes[Singleton<GameDataManager>.Instance.Player.CurrentTutorialId ].StageButtonAnim.Play();
		}
	}
	
	public void ShowCurrent()
	{
		SpringPanel springPanel = GetComponent<SpringPanel>();
		if ((Singleton<GameDataManager>.Instance.Player.CurrentTutorialId > 3) || Singleton<GameDataManager>.Instance.Player.TutorialSkipped)
		{
			// Scroll to current position
			centerOnChild.CenterOn(Etapes[Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 1].transform);
			if (springPanel != null)
			{
			    // The spring target shifts the list left one card width per index, so
			    // CurrentEtapeId 6 gives x -4500.
			    springPanel.target = new Vector3((float)-etapePanelWidth * (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 1), 0, 0);
			}
		}
		else
		{
			centerOnChild.CenterOn(Etapes[Singleton<GameDataManager>.Instance.Player.CurrentTutorialId].transform);
			if (springPanel != null)
			{
			    springPanel.target = new Vector3((float)-etapePanelWidth * Singleton<GameDataManager>.Instance.Player.CurrentTutorialId, 0, 0);
			}
		}
		
		
	}
	
	
	public void LeftArrowClicked()
	{
		Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");
		// A card's own index is EtapeId - 1, so EtapeId - 2 is the previous card. A centred id 5
		// moves to index 3, which is id 4; the first card gives -1 and stays put.
		int goToEtapeId = centerOnChild.centeredObject.GetComponent<EtapePanel>().EtapeId - 2;
		
		if (goToEtapeId >= 0)
			centerOnChild.CenterOn(Etapes[goToEtapeId].transform);
	}
	
	public void RightArrowClicked()
	{
		Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");
		// EtapeId is already the next card's index; the last card's id equals Count and is
		// refused.
		int goToEtapeId = centerOnChild.centeredObject.GetComponent<EtapePanel>().EtapeId;
		
		if (goToEtapeId < Etapes.Count)
			centerOnChild.CenterOn(Etapes[goToEtapeId].transform);
	}
	
	public void LeftArrowPressed(GameObject go, bool pressed)
	{
		if (pressed)
		{
			leftArrowPressedTime = Time.realtimeSinceStartup;
			LeftArrowClicked();
		}
		else
		{
			leftArrowPressedTime = 0;
		}
	}
	
	public void RightArrowPressed(GameObject go, bool pressed)
	{
		if (pressed)
		{
			rightArrowPressedTime = Time.realtimeSinceStartup;
			RightArrowClicked();
		}
		else
		{
			rightArrowPressedTime = 0;
		}
	}
	
	public void EnableArrows()
	{
		int centeredId = centerOnChild.centeredObject.GetComponent<EtapePanel>().EtapeId;
		
		LeftArrow.SetActive( (centeredId == 1) ? false : true);
		RightArrow.SetActive( (centeredId == Etapes.Count)? false : true);
		
		// At either end both hold stamps are cleared, so a held arrow stops repeating.
		if (centeredId == 1 || centeredId == Etapes.Count)
		{
			rightArrowPressedTime = 0;
			leftArrowPressedTime = 0;
		}
	}
	
	public void AssignClicked()
	{
		EnergyPopup.SetActive(false);
		TeamOverviewPanel.Instance.TeamsToggle.value = true;
	}
	
	public void StartClicked()
	{
		EnergyPopup.SetActive(false);
		Singleton<SoundManager>.Instance.PlaySound("VALID");
		
		Singleton<SoundManager>.Instance.StopMusic("MENU_MUSIC", 1.0f);
		
		// The delayed call runs GotoTourMapScene below, which uses whichever card is centred when
		// it fires one second later.
		Invoke( "GotoTourMapScene", 1.0f );
	}
	
	
	public void GotoTourMapScene()
	{
		// The stage panel's start zeroes the per-stage counters before the map loads.
		centerOnChild.centeredObject.GetComponent<EtapePanel>().GotoTourMapScene();
	}
	

}
