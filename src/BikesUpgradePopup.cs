/*
 * Fills a purchase popup that compares the bike's current and next level for one part, then
 * reports buy or close back to a ConfirmationPopupDelegate. The popup registers itself as a static
 * Instance in Start, which BikesUpgradePanel uses to open it. Showing and hiding are done by
 * setting UIPanel alpha, not by activating objects. SetPart must run before either button, since
 * both call the stored delegate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BikesUpgradePopup : MonoBehaviour
{
	/// <summary>
	/// Set in Start and cleared in OnDestroy; it is null before Start has run.
	/// </summary>
	public static BikesUpgradePopup Instance;
	
	public UILabel TitleLabel;
	
	public UISprite Part1Sprite;
	public UISprite Part2Sprite;
	
	public UILabel CostLabel;
	
	public UILabel OldLevelLabel;
	public UILabel NewLevelLabel;

	public List<UILabel> LabelPoints = new List<UILabel>();
	public List<UILabel> LabelPoints2 = new List<UILabel>();
	public List<UILabel> LabelExtraPoints = new List<UILabel>();
	public List<UISprite> FillBar = new List<UISprite>();
	public List<UISprite> FillBar2 = new List<UISprite>();
	public List<UISprite> GreenFill = new List<UISprite>();
	
	/// <summary>
	/// Set by SetPart and called by both buttons.
	/// </summary>
	private ConfirmationPopupDelegate _delegate;
	void Start() 
	{	
		Instance = this;

		TitleLabel.text = Localization.instance.Get("ID_PURCHASE"); //"Purchase";
	}
	
	void OnDestroy() 
	{	
		Instance = null;
	}
	
	void Update() 
	{
		
	}
	
	public void SetPart(BikePart part, ConfirmationPopupDelegate thisDelegate)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		// Each display logs an analytics event that carries the FlurryStatistics value as
		// upgrade_ID.
		param.Add("upgrade_ID", Singleton<FlurryStatistics>.Instance.FirstUpgardeAfterIAP);
		FlurryHelper.LogEvent("upgrade_displayed", param);

		
		_delegate = thisDelegate;
		// Alpha 1 shows the popup; the buttons hide it again with alpha 0.
		gameObject.GetComponent<UIPanel>().alpha = 1f;
		
		BikeData Bike = Singleton<GameDataManager>.Instance.Bike;
		BikePartType type = part.Type;
		
		//Verification
		bool lastPart = Bike.GetCurrentLevel(type) == Bike.GetBikeParts(type).Count;
		
		string textureName = type == BikePartType.PEDAL ? "pedal" : 
							type == BikePartType.WHEEL ? "wheel" : 
							type == BikePartType.HANDLEBAR ? "handlebar" : 
							type == BikePartType.FRAME ? "frame" : "shifter";
		
		// The next-level sprite and label use current level plus one, e.g. a frame at level 2
		// gives img_frame_3 and "Level 3".
		string part2 = "img_"+textureName+"_"+ (Bike.GetCurrentLevel(type) + 1);
		
		NewLevelLabel.text = Localization.instance.Get("ID_LEVEL") +" "+ (Bike.GetCurrentLevel(type) + 1);
		Part2Sprite.spriteName = part2;
		
		int currentLevel = Bike.GetCurrentLevel(type);		
		OldLevelLabel.text = Localization.instance.Get("ID_LEVEL") +" "+ currentLevel;


		string part1 = "img_"+textureName+"_"+ currentLevel;
		Part1Sprite.spriteName = part1;
		
		CostLabel.text = "" + part.Price;
		
		LabelPoints[0].text = "" + Bike.Speed;
		LabelPoints[1].text = "" + Bike.Stamina;
		LabelPoints[2].text = "" + Bike.Cardio;
		LabelPoints[3].text = "" + Bike.Strenght;
		
		// Both columns start from the same current stats; the next-level column differs only by
		// its green bars and plus labels.
		LabelPoints2[0].text = "" + Bike.Speed;
		LabelPoints2[1].text = "" + Bike.Stamina;
		LabelPoints2[2].text = "" + Bike.Cardio;
		LabelPoints2[3].text = "" + Bike.Strenght;
		
		FillBar[0].fillAmount = (float)Bike.Speed / (float)Bike.MAX_SPEED;
		FillBar[1].fillAmount = (float)Bike.Stamina / (float)Bike.MAX_STAMINA;
		FillBar[2].fillAmount = (float)Bike.Cardio / (float)Bike.MAX_CARDIO;
		FillBar[3].fillAmount = (float)Bike.Strenght / (float)Bike.MAX_STRENGHT;
		
		FillBar2[0].fillAmount = (float)Bike.Speed / (float)Bike.MAX_SPEED;
		FillBar2[1].fillAmount = (float)Bike.Stamina / (float)Bike.MAX_STAMINA;
		FillBar2[2].fillAmount = (float)Bike.Cardio / (float)Bike.MAX_CARDIO;
		FillBar2[3].fillAmount = (float)Bike.Strenght / (float)Bike.MAX_STRENGHT;
				
		// At max level the green bars and plus labels are cleared and nothing more is done.
		if( part == null || Bike.GetCurrentLevel(part.Type) == Bike.GetBikeParts(part.Type).Count )
        {
			for(int i = 0; i < GreenFill.Count; i++)
			{
				GreenFill[i].fillAmount = 0f;
				LabelExtraPoints[i].text = string.Empty;
			}
			return;
		}
						
		if(part.Speed > 0)
		{
			// Green fill is stat plus bonus over maximum, e.g. 30 plus 10 over 120 gives about
			// 0.33; the label reads "+10" here.
			GreenFill[0].fillAmount = (float)(Bike.Speed + part.Speed) / (float)Bike.MAX_SPEED;
			LabelExtraPoints[0].text = "+"+part.Speed;
		}
		else
		{
			GreenFill[0].fillAmount = 0f;
			LabelExtraPoints[0].text = string.Empty;
		}
		
		if(part.Stamina > 0)
		{
			GreenFill[1].fillAmount = (float)(Bike.Stamina + part.Stamina) / (float)Bike.MAX_STAMINA;
			LabelExtraPoints[1].text = "+"+part.Stamina;
		}
		else
		{
			GreenFill[1].fillAmount = 0f;
			LabelExtraPoints[1].text = string.Empty;
		}
		
		if(part.Cardio > 0)
		{
			GreenFill[2].fillAmount = (float)(Bike.Cardio + part.Cardio) / (float)Bike.MAX_CARDIO;
			LabelExtraPoints[2].text = "+"+part.Cardio;
		}
		else
		{
			GreenFill[2].fillAmount = 0f;
			LabelExtraPoints[2].text = string.Empty;
		}
		
		if(part.Strenght > 0)
		{
			GreenFill[3].fillAmount = (float)(Bike.Strenght + part.Strenght) / (float)Bike.MAX_STRENGHT;
			LabelExtraPoints[3].text = "+"+part.Strenght;
		}
		else
		{
			GreenFill[3].fillAmount = 0f;
			LabelExtraPoints[3].text = string.Empty;
		}
		
	}
	
	public void BuyButtonClicked()
	{
        // The delegate runs before the popup hides; for BikesUpgradePanel this charges, upgrades
        // and saves.
        _delegate.popupDismissedWithConfirmation(true);
		gameObject.GetComponent<UIPanel>().alpha = 0f;
	}
	
	public void CloseButtonClicked()
	{
		Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);

        // The delegate gets false, which for BikesUpgradePanel only returns it to IDLE.
        _delegate.popupDismissedWithConfirmation(false);
		gameObject.GetComponent<UIPanel>().alpha = 0f;
	}
}
