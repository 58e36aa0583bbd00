/*
 * Keeps debug text for the AI: a capped rolling log of all riders' decisions, one capped log per
 * rider, and the last neural input and output strings per rider. AICyclistStrategy writes to it
 * through AddNeuralInfo and AddMessage. Each AddMessage then asks the registered AIDebugWindow to
 * refresh, and the window reads back through GetLogsForCyclist and GetNeuralLogsForCyclist.
 */
using System;
using System.Collections.Generic;

public class AIDebugManager : Singleton<AIDebugManager>
{
	/// <summary>
	/// Length cap for the shared log and for each rider's log.
	/// </summary>
	public const int MAX_MSGS = 26;
	
	public List<string> Messages;
    public Dictionary<int, List<string>> CyclistMessages;
    public Dictionary<int, List<string>> CyclistLastNeuralInfo;
	
	public AIDebugWindow Window;
	
	protected AIDebugManager()
	{
		Messages = new List<string>();
        CyclistMessages = new Dictionary<int, List<string>>();
        CyclistLastNeuralInfo = new Dictionary<int, List<string>>();
	}
    
    /// <summary>
    /// Replaces the rider's previous pair. The window reads entry 0 as the input and entry 1 as the
    /// output.
    /// </summary>
    public void AddNeuralInfo(int cyclistId, String input, String output)
    {
        List<string> neuralInfoList = new List<string>();
        neuralInfoList.Add(input);
        neuralInfoList.Add(output);
        CyclistLastNeuralInfo[cyclistId] = neuralInfoList;
    }
    
    /// <summary>
    /// Each message goes into both the shared log and the rider's own log, with the same
    /// three-digit id prefix.
    /// </summary>
    public void AddMessage(int cyclistId, string msg)
    {
        AddMessage("[" + string.Format("{0:000}", cyclistId) + "] " + msg, Messages);
        
        List<string> logs = CyclistMessages.ContainsKey(cyclistId) ? CyclistMessages[cyclistId] : null;
        if (logs == null)
        {
            logs = new List<string>();
            CyclistMessages.Add(cyclistId, logs);
        }
        
        AddMessage("[" + string.Format("{0:000}", cyclistId) + "] " + msg, logs);
		
		// Window is the race's debug window, which registers itself when it starts.
		Window.UpdateForCyclist(cyclistId);
	}
	
    public string GetLogsForCyclist(int cyclistId)
    {
        // Id 0 means the shared log; a positive id that belongs to the player gets a notice
        // instead of a log.
        if (cyclistId > 0)
        {
            Cyclist cyclist = GameplayController.Instance.GetCyclistById(cyclistId);
            if (cyclist is CyclistPlayer)
            {
                return "Cyclist is not an NPC";
            }
        }

        List<string> list = GetMessages(cyclistId);
        string result = string.Empty;
        // The flag is set after the first entry, so the newline goes between entries only.
        bool hasEntries = false;
        foreach (string log in list)
        {
            if (hasEntries)
            {
                result += "\n";
            }
            else
            {
                hasEntries = true;
            }
            result += log;
        }
        return result;
    }
    
    public List<string> GetNeuralLogsForCyclist(int cyclistId)
    {
        if (CyclistLastNeuralInfo.ContainsKey(cyclistId))
        {
            return CyclistLastNeuralInfo[cyclistId];
        }
        else
        {
            return null;
        }
    }
	
	/// <summary>
	/// Drops the oldest entry when the list is full. A full list of 26 goes to 25, then back to 26
	/// with the new message, so it never grows past the cap.
	/// </summary>
	private void AddMessage(string msg, List<string> list)
    {
		if (list.Count >= MAX_MSGS)
        {
			list.RemoveAt(0);
		}

		list.Add(msg);
	}
	
	private List<string> GetMessages(int cyclistId)
	{
		// Id 0 returns the shared log. Any other unknown id gets a new empty list stored for it,
		// so reading an id also registers it.
		if (cyclistId == 0)
        {
			return this.Messages;
		}
		
        List<string> logs = CyclistMessages.ContainsKey(cyclistId) ? CyclistMessages[cyclistId] : null;
        if (logs == null)
        {
            logs = new List<string>();
            CyclistMessages.Add(cyclistId, logs);
        }
		
		return logs;
	}
}
