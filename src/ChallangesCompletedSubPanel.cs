using UnityEngine;

/// <summary>
/// This class updated the complete challanges sub panel
/// </summary>
public class ChallangesCompletedSubPanel : ChallengesSubpanel
{
}
