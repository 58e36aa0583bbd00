/*
 * Shows the AI debug panel. It registers itself with AIDebugManager on start and begins hidden.
 * The text field chooses a rider by id, by "#position" or by part of a name; an empty field shows
 * all riders' log. While an NPC is chosen, Update refreshes its stats and strategy labels every
 * frame. UpdateForCyclist is called back by AIDebugManager after each new message. Two buttons
 * toggle the game pause and step through time scales.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AIDebugWindow : MonoBehaviour
{
    public UILabel Output;
    public UIInput Input;
    public UIPanel PanelInfo;
    public UILabel LabelAction;
    public UILabel LabelEnergy;
    public UILabel LabelHeartbeat;
    public UILabel LabelName;
    public UILabel LabelObjective;
    public UILabel LabelPOI;
    public UILabel LabelPOITitle;
    public UILabel LabelRival;
    public UILabel LabelState;
    public UILabel LabelPolka;
    public UILabel LabelGreen;
    public UILabel LabelSpecialty;
    public UILabel LabelRivalSpeciality;
    public UILabel LabelNeuralInput;
    public UILabel LabelNeuralOutput;
    public UIButtonMessage PauseBtn;
    public UILabel PauseLabel;
    public UIButtonMessage SpeedBtn;
    public UILabel SpeedLabel;
    
    /// <summary>
    /// 0 means the shared log of all riders is shown.
    /// </summary>
    private int currentCyclistId;
    private Cyclist currentCyclist;
    /// <summary>
    /// Direction the speed button moves from 50%; it starts downward, towards 25%.
    /// </summary>
    private bool isDecreasing = true;
    
    private void Start()
    {
        // Registering here lets AIDebugManager.AddMessage reach this window; messages that arrive
        // while the window is inactive are ignored in UpdateForCyclist.
        Singleton<AIDebugManager>.Instance.Window = this;
        this.Output.text = string.Empty;
        this.PanelInfo.alpha = 0;
        this.currentCyclist = null;
        this.gameObject.SetActive(false);
        // The buttons call these methods by name on this object.
        PauseBtn.target = gameObject;
        PauseBtn.functionName = "PauseBtnPressed";
        SpeedBtn.target = gameObject;
        SpeedBtn.functionName = "SpeedBtnPressed";
        LabelNeuralInput.text = string.Empty;
        LabelNeuralOutput.text = string.Empty;
    }
    
    private void Update()
    {        
        if (this.currentCyclist != null)
        {
            SetCyclistInfo();
        }
	}

	public void onInputSubmit()
    {
        // -1 marks "not found yet". Text that is not a number, or that overflows an int, leaves it
        // at -1 for the lookups below.
        int cyclistId = -1;
        try
        {
            cyclistId = int.Parse(this.Input.value);
        }
        catch (FormatException)
        {
        }
        catch (OverflowException)
        {
        }
        
        // Empty text selects the shared log.
        if (this.Input.value == string.Empty)
        {
            cyclistId = 0;
        }

        // "#n" picks the nth rider, 1-based, in the gameplay cyclist list. For example "#3" takes
        // Cyclists[2]. An invalid or out-of-range n leaves -1 for the name search.
        if (Input.value.StartsWith("#")) { 
			int pos;
			if (int.TryParse(Input.value.Substring(1), out pos) && pos >= 1 && pos <= GameplayController.Instance.Cyclists.Count)
			{
				Cyclist c=GameplayController.Instance.Cyclists[pos-1];
				if (c != null)
				{
					cyclistId = c.data.CyclistId;
				}
			}
		}
		
		// The name match uses string.Contains, which is case-sensitive, and takes the first
		// matching entry.
		if (cyclistId == -1)
        {
			// Search by name
            var cyclistDataList = GameDataManager.Instance.CyclistDataList;
            foreach (var cyclist in cyclistDataList)
            {
                if (cyclist.FullName.Contains(Input.value))
                {
					cyclistId = cyclist.CyclistId;
					break ;
				}
			}
		}
            
        // No match falls back to the shared log.
        if (cyclistId != -1)
        {
            currentCyclistId = cyclistId;
        }
        else
        {
            currentCyclistId = 0;
        }
        
        // When currentCyclistId is 0 the filter in UpdateForCyclist lets this through, so an
        // unmatched search still shows the shared log.
        UpdateForCyclist(cyclistId);
        
        // The camera follows any chosen rider, but the info panel appears only for an NPC, because
        // SetCyclistInfo reads the NPC strategy.
        if (currentCyclistId > 0)
        {
            Cyclist c = GameplayController.Instance.GetCyclistById(currentCyclistId);
			GameplayController.Instance.GameCamera.SetCameraFollowedCyclist(c, true);
            if (c is CyclistNPC)
            {
                PanelInfo.alpha = 1;
                currentCyclist = c;               
            }
            else
            {
                PanelInfo.alpha = 0;
            }                
        }
        else
        {
            currentCyclist = null;
            PanelInfo.alpha = 0;
        }
    }
    
    /// <summary>
    /// Shows the log and the last network input and output of the rider shown (all riders' log for
    /// id 0); news of another rider leaves a rider's view as it is.
    /// </summary>
    public void UpdateForCyclist(int cyclistId)
    {
        // Skips refreshing while hidden, and when news of another rider arrives while one rider is
        // chosen; in shared-log mode, every message refreshes the view.
        if (!this.gameObject.activeSelf || (cyclistId != currentCyclistId && currentCyclistId != 0))
            return;
        Output.text = Singleton<AIDebugManager>.Instance.GetLogsForCyclist(currentCyclistId);
        List<string> neural = Singleton<AIDebugManager>.Instance.GetNeuralLogsForCyclist(currentCyclistId);
        LabelNeuralInput.text = neural != null ? neural[0] : string.Empty;
        LabelNeuralOutput.text = neural != null ? neural[1] : string.Empty;
    }
    
    public void SetCyclistInfo()
    {            
        int index = GameplayController.Instance.Cyclists.IndexOf(currentCyclist) + 1; 
        LabelName.text = "[" + string.Format("{0:000}", currentCyclist.data.CyclistId) + "] " + currentCyclist.data.FullName + " #" + index;
        string name = "" + currentCyclist.data.Type;
        if (currentCyclist.data.IsLeader)
        {
            name += " (LEADER)";
        }
        LabelSpecialty.text = name;
        
        // VirtualEnergy is shown as a truncated percentage of 10000; 4567 shows 45%.
        LabelEnergy.text = "Energy: " + (int)((currentCyclist.VirtualEnergy / 10000f) * 100) + "%";
        LabelHeartbeat.text = "Heartbeat: " + (int)currentCyclist.Heartbeat;
        LabelPolka.text = "Polka Points: " + currentCyclist.data.PolkaPoints;
        LabelGreen.text = "Green Points: " + currentCyclist.data.GreenPoints;
        LabelAction.text = string.Empty + currentCyclist.State.Action;
        LabelState.text = currentCyclist.State.GetType().ToString();
        
        // The strategy is cast to AICyclistStrategy to reach its description methods; a null
        // strategy shows placeholders.
        AICyclistStrategy strategy = (AICyclistStrategy)((CyclistNPC)currentCyclist).strategy;
        if (strategy != null)
        {
            LabelObjective.text = strategy.GetObjectiveDescription();
            LabelPOI.text = strategy.GetPoiDescription();
            LabelPOITitle.text = strategy.GetPoiTitleDescription();
            LabelRival.text = strategy.GetRivalDescription();
            LabelRivalSpeciality.text = strategy.GetRivalSpecialityDescription();
        }
        else
        {
            LabelObjective.text = "---";
            LabelPOI.text = "---";
            LabelPOITitle.text = string.Empty;
            LabelPOITitle.text = "Current POI:";
            LabelRival.text = "---";
            LabelRivalSpeciality.text = string.Empty;
        }
    }
    
    public void PauseBtnPressed()
    {
        // The label is set from the pause state read back after toggling.
        GameplayController.Instance.Pause(!GameplayController.Instance.IsPaused());
        if (GameplayController.Instance.IsPaused())
        {
            PauseLabel.text = "Resume";
        }
        else
        {
            PauseLabel.text = "Pause";
        }
    }
    
    /// <summary>
    /// Steps 100% → 50% → 25% → 50% → 100%. At 50%, isDecreasing decides the direction. Exact float
    /// comparisons hold because only these values, all exactly representable, are set here. Any
    /// other starting scale falls to the last two branches.
    /// </summary>
    public void SpeedBtnPressed()
    {
        float ts = Time.timeScale;
        if (ts == 1)
        {
            isDecreasing = true;
            Time.timeScale = 0.5f;
            SpeedLabel.text = "50%";
        }
        else if (ts == 0.25f)
        {
            isDecreasing = false;
            Time.timeScale = 0.5f;
            SpeedLabel.text = "50%";
        }
        else if (isDecreasing)
        {
            Time.timeScale = 0.25f;
            SpeedLabel.text = "25%";
        }
        else
        {
            Time.timeScale = 1f;
            SpeedLabel.text = "100%";
        }
    }
}
