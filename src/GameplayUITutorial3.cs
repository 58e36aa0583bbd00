/*
 * Drives the gameplay UI for the third tutorial on top of the shared GameplayUIGeneric behaviour,
 * using one rider box for the main cyclist. Start hides the ranking, group, map, pause and
 * fast-forward controls and fixes the minimap view. Update keeps the single box selected. Box taps
 * and action-wheel choices are accepted only in the matching waiting steps of the tutorial
 * handler, and each accepted one advances it by a step.
 */
using UnityEngine;

public class GameplayUITutorial3 : GameplayUIGeneric 
{
	public GameplayUITutorial3(GameplayUI proxy) : base(proxy){ }
	
	private GameplayControllerHandlerTutorial3 Tutorial
    {
         // The handler is read from the running controller on each access, so it follows whatever
         // adaptee the controller currently holds.
         get { return GameplayController.Instance.GetAdaptee() as GameplayControllerHandlerTutorial3; }
    }
	
	public override void Start()
	{
		base.Start();
		
		Proxy.RankingButton.gameObject.SetActive(false);
		
		Proxy.InGameHUD.ButtonGroups.gameObject.SetActive(false);
		Proxy.InGameHUD.ButtonMap.gameObject.SetActive(false);
		Proxy.PauseButton.SetActive(false);
		Proxy.FastForwardingButton.SetActive(false);
		
		MinimapViewShouldChange(Proxy.InGameHUD.Minimap, Proxy.InGameHUD.ButtonGroups);
	}
	
	public override void Update()
	{
		base.Update();
		
		// Box 0 is the only box, so whenever it loses selection it is put back into slot 0 and
		// reselected.
		if (!CyclistBoxes[0].Selected)
		{
			CyclistBoxes[0].BoxSlot = 0;
			CyclistBoxes[0].Select(true);
		}
	}
	
	public override void InfoBoxButtonClick()
	{
		Tutorial.JumpToNextTutorialStep();
	}

	public override void SomeActionWheelButtonClicked()
	{
		if (Tutorial.Step == GameplayControllerHandlerTutorial3.Tutorial3Steps.WAITING_TO_CHOSE_ATTACK_ACTION
		||  Tutorial.Step == GameplayControllerHandlerTutorial3.Tutorial3Steps.WAITING_TO_CHOSE_EAT_ACTION
		||  Tutorial.Step == GameplayControllerHandlerTutorial3.Tutorial3Steps.WAITING_TO_CHOSE_DRINK_ACTION	)
		{
			Tutorial.JumpToNextTutorialStep();
		}
	}

    protected override void CreateCyclistBoxes()
    {
		CyclistBoxes.Add(CreateCyclistBox(Tutorial.MainCyclist.data));
		
		CyclistBoxes[0].BoxSlot = 0;
		CyclistBoxes[0].Select();
		
		CyclistBoxes[0].SetEnergyBarFull();
    }
	
	
	public override void CyclistBoxClicked(CyclistBox cyclistBox)
	{
		if (Tutorial.Step == GameplayControllerHandlerTutorial3.Tutorial3Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_ATTACK
			|| Tutorial.Step == GameplayControllerHandlerTutorial3.Tutorial3Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_EAT
			|| Tutorial.Step == GameplayControllerHandlerTutorial3.Tutorial3Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_DRINK)
		{
			// An unselected box goes through the base click twice and a selected one once, before
			// the step advances.
			if(!cyclistBox.Selected)
			{
				base.CyclistBoxClicked(cyclistBox);
			}
			
			base.CyclistBoxClicked(cyclistBox);
			
			Tutorial.JumpToNextTutorialStep();
		}
	}
	
	protected override void UpdateCyclistBoxes() {}
	public override void ShowIntermediateRanking() {}
	public override void InfoBoxTapped() {}

    public override void MinimapViewShouldChange(MiniMap minimap, UIToggle buttonGroups)
    {
        // Shows the gates, leader icon and camera marker but hides the start and end labels; the
        // groups toggle is not used here.
        minimap.ShowMap();
        minimap.LabelStart.gameObject.SetActive(false);
        minimap.LabelEnd.gameObject.SetActive(false);
        minimap.ParentGates.gameObject.SetActive(true);
        minimap.LeaderIcon.gameObject.SetActive(true);
        minimap.CameraMarker.gameObject.SetActive(true);
    }
}
