/*
 * Drives the gameplay UI for the fourth tutorial, which walks the player through the groups view,
 * the minimap and switching between riders. Start hides the ranking, pause and fast-forward
 * buttons and records where the map button sits. Update then shows, hides or moves the group and
 * map buttons according to the current step of the tutorial handler. While the step is NONE,
 * Update also reorders the rider boxes by race position every frame. Button and box clicks advance
 * the handler only in the steps that expect them.
 */
using UnityEngine;
using System.Linq;

public class GameplayUITutorial4 : GameplayUIGeneric 
{
	public GameplayUITutorial4(GameplayUI proxy) : base(proxy){ }
	
	private GameplayControllerHandlerTutorial4 Tutorial
    {
         get { return GameplayController.Instance.GetAdaptee() as GameplayControllerHandlerTutorial4; }
    }
	
	private Vector3 mapButtonPosition;
	
	public override void Start()
	{
		base.Start();
		
		Proxy.RankingButton.gameObject.SetActive(false);
		Proxy.PauseButton.SetActive(false);
		Proxy.FastForwardingButton.SetActive(false);
		
		// This position is saved before any step moves the button off screen, so
		// WAITING_TO_OPEN_MINIMAP can put it back here.
		mapButtonPosition = Proxy.InGameHUD.ButtonMap.transform.localPosition;
	}
	
	public override void Update()
	{
		base.Update();
		
		// Sort boxes by position:
		if (Tutorial.Step == GameplayControllerHandlerTutorial4.Tutorial4Steps.NONE)
		{
			// Each box's slot is its rider's rank by x position, highest first: riders at x 80 and
			// 50 get slots 0 and 1. The selected box's slot is passed on to the deselect and
			// repositioning calls.
			var ranking = GameplayController.Instance.PlayerCyclists.OrderByDescending(c => c.Position.x).ToList();
			int newSelectedSlot = 0;
			
			foreach (CyclistBox box in CyclistBoxes)
			{
				box.BoxSlot = ranking.IndexOf(ranking.Find( c => c.data.CyclistId == box.CyclistData.CyclistId));
				newSelectedSlot = box.Selected ? box.BoxSlot : newSelectedSlot;
				box.PositionBox(box.Selected);
			}
		
			GameplayUI.Instance.DeselectCyclistsBoxes(newSelectedSlot);
			GameplayUI.Instance.UpdateCyclistBoxesPositions(newSelectedSlot);
		}
		
		// Manage buttons:
		if (Tutorial.Step == GameplayControllerHandlerTutorial4.Tutorial4Steps.NONE)
		{
			Proxy.InGameHUD.ButtonGroups.gameObject.SetActive(false);
			Proxy.InGameHUD.ButtonMap.gameObject.SetActive(false);
		}
		
		if (Tutorial.Step == GameplayControllerHandlerTutorial4.Tutorial4Steps.WAITING_TO_OPEN_GROUPS_VIEW)
		{
			Proxy.InGameHUD.ButtonGroups.gameObject.SetActive(true);
			Proxy.InGameHUD.ButtonMap.gameObject.SetActive(true);
			// The map button is active but parked far outside the view, so only the groups button
			// can be tapped in this step.
			Proxy.InGameHUD.ButtonMap.transform.localPosition = new Vector3(9999,9999,1);
		}
		
		if (Tutorial.Step == GameplayControllerHandlerTutorial4.Tutorial4Steps.WAITING_TO_OPEN_MINIMAP)
		{
			Proxy.InGameHUD.ButtonMap.transform.localPosition = mapButtonPosition;
		}
	}
	
	protected override void CreateCyclistBoxes()
	{
		base.CreateCyclistBoxes();
		
		foreach (CyclistBox cb in CyclistBoxes)
		{
			cb.SetEnergyBarFull();
		}
	}
	
	public override void InfoBoxButtonClick()
	{
		Tutorial.JumpToNextTutorialStep();
	}
	
	public override void CyclistBoxClicked(CyclistBox cyclistBox)
	{
		// Box clicks are ignored in the listed steps. In any other step they reach the base
		// handler, and in WAITING_TO_SWITCH_BACK_TO_PLAYER_RIDERS they also advance the tutorial.
		if (Tutorial.Step != GameplayControllerHandlerTutorial4.Tutorial4Steps.LAST_MESSAGE
		 && Tutorial.Step != GameplayControllerHandlerTutorial4.Tutorial4Steps.NONE
		 && Tutorial.Step != GameplayControllerHandlerTutorial4.Tutorial4Steps.WAITING_TO_OPEN_INFOBOX
		 && Tutorial.Step != GameplayControllerHandlerTutorial4.Tutorial4Steps.WAITING_TO_OPEN_GROUPS_VIEW
		 && Tutorial.Step != GameplayControllerHandlerTutorial4.Tutorial4Steps.WAITING_TO_SWITCH_VIEW_TO_PELETON
		 && Tutorial.Step != GameplayControllerHandlerTutorial4.Tutorial4Steps.WAITING_TO_OPEN_MINIMAP)
		{
			base.CyclistBoxClicked(cyclistBox);
			
			if (Tutorial.Step == GameplayControllerHandlerTutorial4.Tutorial4Steps.WAITING_TO_SWITCH_BACK_TO_PLAYER_RIDERS)
			{
				Tutorial.JumpToNextTutorialStep();
			}
		}
	}
	
	public override void GroupsButtonClicked()
	{
		if (Tutorial.Step == GameplayControllerHandlerTutorial4.Tutorial4Steps.WAITING_TO_OPEN_GROUPS_VIEW)
		{
			Tutorial.JumpToNextTutorialStep();
		}
	}
	
	public override void MinimapButtonClicked()
	{
		if (Tutorial.Step == GameplayControllerHandlerTutorial4.Tutorial4Steps.WAITING_TO_OPEN_MINIMAP)
		{
			Tutorial.JumpToNextTutorialStep();
		}
	}
	
	public override void InfoBoxTapped() {}

    public override void MinimapViewShouldChange(MiniMap minimap, UIToggle buttonGroups)
    {
        base.MinimapViewShouldChange(minimap, buttonGroups);

        minimap.LabelStart.gameObject.SetActive(false);
        minimap.LabelEnd.gameObject.SetActive(false);
    }
}
