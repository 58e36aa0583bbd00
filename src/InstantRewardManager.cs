/*
 * Pays instant cash when a cyclist crosses an etape gate, except in time trials and the tutorial,
 * and shows the reward only when it is positive.
 */
using UnityEngine;

public static class InstantRewardManager
{
	public static void CheckRewardCrossingGate(CyclistPlayer cyclist, int rank, EtapeGateData gateData)
	{
    	if (!GameplayController.Instance.IsTimeTrial && !GameplayController.Instance.IsTutorial)
    	{
            // Each polka point is worth 50 and each green point 10, so 2 polka and 3 green points
            // give 130.
            int reward = Singleton<StatisticsHelper>.Instance.PolkaPointForGate (GameplayController.Instance.Map.EtapeData, gateData, rank) * 50;
            reward += Singleton<StatisticsHelper>.Instance.GreenPointForGate(GameplayController.Instance.Map.EtapeData, gateData, rank) * 10;
            Singleton<GameDataManager>.Instance.Player.Money += reward;

            if(reward > 0)
            {
                GameplayUI.Instance.ShowInstantReward(cyclist, reward);
            }
    	}
	}
}
