using UnityEngine;

/// <summary>
/// One row of the objectives tab: the objective's text, icon and cash reward, and whether it is
/// achieved. A tap on an achieved objective claims its reward, which is paid once.
/// </summary>
public class ObjectivesItem : MonoBehaviour
{
	public UISprite Icon;
	public UILabel ObjectiveName;
	public UILabel CashReward;
	public UILabel AchievedLabel;

	public TourObjective Objective;

	public void SetObjectiveData(TourObjective objective)
	{
		Objective = objective;
		Icon.spriteName = objective.IconName;
		ObjectiveName.text = objective.LocalizationID;
		CashReward.text = objective.CashReward.ToString();
		AchievedLabel.text = Localization.Localize("ID_CHALLENGES_COMPLETED");
		AchievedLabel.gameObject.SetActive(objective.Achieved);
	}

	public void OnClaimClick()
	{
		if (!Objective.Achieved)
			return;
		int money = Singleton<GameDataManager>.Instance.Player.Money;
		Objective.Claim();
		// Claim pays only the first time; its claimed state is saved with the objectives.
		if (Singleton<GameDataManager>.Instance.Player.Money != money)
		{
			Singleton<SoundManager>.Instance.PlaySound("CASH", false);
			DataSaver.SaveCurrentObjectives();
		}
	}
}
