/*
 * Runs the bike upgrade screen. It shows the shared bike's stats as fill bars and labels, the
 * level counter and purchasable badge for each part type, and lets the player pick one of five
 * part types to preview and buy its next part. Picking a part starts an iTween chain (the part's
 * line, then the shared line, then the panel scale), and _state blocks further taps until the
 * chain ends. A buy or full-upgrade click opens a popup and records in _state which question was
 * asked. popupDismissedWithConfirmation, the delegate callback, acts on that state: it spends
 * money, changes the bike, refreshes the screen and saves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BikesUpgradePanel : MonoBehaviour, ConfirmationPopupDelegate {

	public UIPanel PanelSelected;
	public UIPanel PanelSelectedInfo;
	public UIPanel PanelParts;

	public UILabel LabelPartName;
	public UILabel LabelPartLevel;
	public UILabel LabelPartDescription;

	public UISprite ImagePart;

	public UIPanel PanelButtonBuy;
	public UIPanel PanelMaxLevel;
	public UILabel LabelPrice;

	public UIWidget ButtonFullUpgrade;
	
	//Barras
	public List<UISprite> Stars = new List<UISprite>();
	/// <summary>
	/// BlueFill, GreenFill, LabelPoints and LabelExtraPoints are indexed by stat: 0 speed, 1
	/// stamina, 2 cardio, 3 strength.
	/// </summary>
	public List<UISprite> BlueFill = new List<UISprite>();
	public List<UISprite> GreenFill = new List<UISprite>();	
	
	public List<UILabel> LabelPoints = new List<UILabel>();
	public List<UILabel> LabelExtraPoints = new List<UILabel>();	
	/// <summary>
	/// LabelAmount and Badges are indexed by part in the order pedal, wheel, handlebar, frame,
	/// shifter. UpdatePanelSelected reads LabelAmount by the part type's numeric value, so the enum
	/// must follow this order.
	/// </summary>
	public List<UILabel> LabelAmount = new List<UILabel>();
	
	/// <summary>
	/// BikeButtons and PartButtons are parallel lists: ButtonPartPressed maps a PartButtons entry
	/// to the BikeButtons entry at the same index, and button position i selects part type i.
	/// </summary>
	public List<BikesPartButton> BikeButtons = new List<BikesPartButton>();		
	public List<GameObject> PartButtons = new List<GameObject>();	
	
	/// <summary>
	/// Lines[0] is the shared line, animated second. Lines[i+1] belongs to BikeButtons[i], so Lines
	/// needs one more entry than BikeButtons.
	/// </summary>
	public List<UISprite> Lines = new List<UISprite>();

	public GameObject[] Badges = new GameObject[5];	
	//Animação
	private const float VEL_LINES = 1500f;
	/// <summary>
	/// Seconds between alpha toggles while blinking.
	/// </summary>
	private const float TIME_BLINK = 0.05f;	
	/// <summary>
	/// Number of returns to full alpha before blinking ends; with 2 the panel toggles four times,
	/// 0.2 s in all.
	/// </summary>
	private const int TIMES_BLINK = 2;
	
	/// <summary>
	/// Set from outside to request a full refresh; Update consumes it once and clears it.
	/// </summary>
	public bool ForceUpdate;
	private BikeData Bike;
	
	private Color colorPurchase = new Color(0f, 0.8235294f, 0.8235294f);
	/// <summary>
	/// Input gate: selecting and closing act only when IDLE, and the confirmation callback
	/// dispatches on the WAITING value set by the click that opened the popup.
	/// </summary>
	private BikesUpgradePanelState _state;
	
	/// <summary>
	/// The selected part type and the next part to buy for it; _currentPart is null while no part
	/// panel is open.
	/// </summary>
	private BikePartType _currentPartType;
    private BikePart _currentPart;
    private int _countBlinking;
    private float _timerBlinking;
	
	void Start() 
	{	
		// Bike is assigned only here, so every refresh relies on Start having run.
		Bike = Singleton<GameDataManager>.Instance.Bike;
		UpdatePanelInfo();			
		
		_state = BikesUpgradePanelState.IDLE;
	}	

	public void Update()
	{
		if(_state == BikesUpgradePanelState.BLINKING_PANEL)
		{
			_timerBlinking -= Time.deltaTime;
			if(_timerBlinking <= 0f)
			{
				// Adding TIME_BLINK keeps any overshoot instead of resetting, so long frames do
				// not stretch the overall blink rhythm.
				_timerBlinking += TIME_BLINK;
				BlinkPanel();
			}	
		}		
		
		if(ForceUpdate)
		{
            UpdatePanelInfo();
			ForceUpdate = false;
		}
	}
	
	public void UpdatePanelInfo()
	{
		// Stars needs at least five entries; star i shows only when i is below the count, e.g. 3
		// stars activates entries 0 to 2.
		int quantStars = Bike.GetQuantStars();
		for(int i = 0; i < 5; i++)
		{
			Stars[i].gameObject.SetActive(i < quantStars);
		}
		
		// Fill is stat over maximum, e.g. Speed 30 with MAX_SPEED 120 gives 0.25.
		BlueFill[0].fillAmount = (float)Bike.Speed / (float)Bike.MAX_SPEED;
		BlueFill[1].fillAmount = (float)Bike.Stamina / (float)Bike.MAX_STAMINA;
		BlueFill[2].fillAmount = (float)Bike.Cardio / (float)Bike.MAX_CARDIO;
		BlueFill[3].fillAmount = (float)Bike.Strenght / (float)Bike.MAX_STRENGHT;
		
		LabelPoints[0].text = "" + Bike.Speed;
		LabelPoints[1].text = "" + Bike.Stamina;
		LabelPoints[2].text = "" + Bike.Cardio;
		LabelPoints[3].text = "" + Bike.Strenght;
		
		// Current level over number of parts, e.g. "2/5".
		LabelAmount[0].text = Bike.GetCurrentLevel(BikePartType.PEDAL)+ "/" + Bike.GetBikeParts(BikePartType.PEDAL).Count;
		LabelAmount[1].text = Bike.GetCurrentLevel(BikePartType.WHEEL)+ "/" + Bike.GetBikeParts(BikePartType.WHEEL).Count;
		LabelAmount[2].text = Bike.GetCurrentLevel(BikePartType.HANDLEBAR)+ "/" + Bike.GetBikeParts(BikePartType.HANDLEBAR).Count;
		LabelAmount[3].text = Bike.GetCurrentLevel(BikePartType.FRAME)+ "/" + Bike.GetBikeParts(BikePartType.FRAME).Count;
		LabelAmount[4].text = Bike.GetCurrentLevel(BikePartType.SHIFTER)+ "/" + Bike.GetBikeParts(BikePartType.SHIFTER).Count;

		Badges[0].SetActive(Bike.IsPartPurchasable(BikePartType.PEDAL));
		Badges[1].SetActive(Bike.IsPartPurchasable(BikePartType.WHEEL));
		Badges[2].SetActive(Bike.IsPartPurchasable(BikePartType.HANDLEBAR));
		Badges[3].SetActive(Bike.IsPartPurchasable(BikePartType.FRAME));
		Badges[4].SetActive(Bike.IsPartPurchasable(BikePartType.SHIFTER));		
		
        // Hidden when one part or none remains, so full upgrade is offered only for two or more.
        ButtonFullUpgrade.gameObject.SetActive(Bike.GetNumberOfRemainingParts() > 1);
		
		// Keeps the green preview in step with the selection; after closing, _currentPart is null
		// and the bars clear.
		UpdateGreenBars( _currentPart );
	}
	
	private void UpdateGreenBars( BikePart part )
	{
		// At max level the current level equals the part count and there is nothing to preview, so
		// every green bar and extra label clears. LabelExtraPoints needs as many entries as
		// GreenFill.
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
			// The green bar shows the stat after buying, e.g. Speed 30 plus 10 over 120 gives
			// about 0.33, labelled "10 +". A bonus of zero or less clears that bar.
			GreenFill[0].fillAmount = (float)(Bike.Speed + part.Speed) / (float)Bike.MAX_SPEED;
			LabelExtraPoints[0].text = part.Speed + " +";
		}
		else
		{
			GreenFill[0].fillAmount = 0f;
			LabelExtraPoints[0].text = string.Empty;
		}
		
		if(part.Stamina > 0)
		{
			GreenFill[1].fillAmount = (float)(Bike.Stamina + part.Stamina) / (float)Bike.MAX_STAMINA;
			LabelExtraPoints[1].text = part.Stamina + " +";
		}
		else
		{
			GreenFill[1].fillAmount = 0f;
			LabelExtraPoints[1].text = string.Empty;
		}
		
		if(part.Cardio > 0)
		{
			GreenFill[2].fillAmount = (float)(Bike.Cardio + part.Cardio) / (float)Bike.MAX_CARDIO;
			LabelExtraPoints[2].text = part.Cardio + " +";
		}
		else
		{
			GreenFill[2].fillAmount = 0f;
			LabelExtraPoints[2].text = string.Empty;
		}
		
		if(part.Strenght > 0)
		{
			GreenFill[3].fillAmount = (float)(Bike.Strenght + part.Strenght) / (float)Bike.MAX_STRENGHT;
			LabelExtraPoints[3].text = part.Strenght + " +";
		}
		else
		{
			GreenFill[3].fillAmount = 0f;
			LabelExtraPoints[3].text = string.Empty;
		}		
	}
	
	private void UpdatePanelSelected( BikePart part )
	{
		// A null part leaves the panel as it was.
		if(part == null)
			return;
		
		_currentPart = part;
		
		BikePartType type = _currentPart.Type;
		
		LabelPartName.text = type == BikePartType.PEDAL ? Localization.instance.Get("ID_BIKE_PEDALS") :
							 type == BikePartType.WHEEL ? Localization.instance.Get("ID_BIKE_WHEELS") :
							 type == BikePartType.HANDLEBAR ? Localization.instance.Get("ID_BIKE_HANDLEBARS") :
							 type == BikePartType.FRAME ? Localization.instance.Get("ID_BIKE_FRAMES") : Localization.instance.Get("ID_BIKE_SHIFTERS");
							 
		// Copies the counter text from LabelAmount, so UpdatePanelInfo must run first for the
		// level to be current.
		LabelPartLevel.text = Localization.instance.Get("ID_LEVEL") +" "+ LabelAmount[(int)_currentPartType].text;
		LabelPartDescription.text = _currentPart.Description;
		LabelPrice.text = "" + _currentPart.Price;
		
		// At max level the buy button is swapped for the max-level panel.
		bool lastPart = Bike.GetCurrentLevel(type) == Bike.GetBikeParts(type).Count;
		PanelMaxLevel.gameObject.SetActive(lastPart);
		PanelButtonBuy.gameObject.SetActive(!lastPart);
		
		string textureName = type == BikePartType.PEDAL ? "pedal" : 
							type == BikePartType.WHEEL ? "wheel" : 
							type == BikePartType.HANDLEBAR ? "handlebar" : 
							type == BikePartType.FRAME ? "frame" : "shifter";
		
		// Sprite name from type and level, e.g. a wheel at level 2 of 5 gives img_wheel_2, and at
		// 5 of 5 both branches give img_wheel_5.
		textureName = "img_"+textureName+"_"+ (lastPart ? Bike.GetBikeParts(type).Count : Bike.GetCurrentLevel(type));
		ImagePart.spriteName = textureName;
	}

	private void ButtonPartPressed( GameObject button )
	{
		// A button not in PartButtons gives -1, and the BikeButtons lookup then throws.
		int index = PartButtons.IndexOf(button);
		BikeButtonPressed( BikeButtons[index].gameObject );
	}
	
	public void BikeButtonPressed( GameObject button ) 
	{
		// Ignored during the selection animation and while a popup awaits an answer.
		if(_state != BikesUpgradePanelState.IDLE)
			return;

		Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);
		
		// Held until EndAnimationSelectedPanel, so taps during the animation are dropped.
		_state = BikesUpgradePanelState.ANIMATING_LINES;		
		// Clears the preview until the panel has finished appearing.
		UpdateGreenBars(null);
		
		int index = 0, selectedIndex = 0;
		foreach(BikesPartButton partButton in BikeButtons)
		{
			// index is incremented first, so it runs 1..n and lines up with Lines[index], while
			// the part type is index minus one.
			index ++;
			if(button == partButton.gameObject)
			{
				partButton.ShowYellow();
				selectedIndex = index;
				
				_currentPartType = (BikePartType)(selectedIndex-1);
				_currentPart = Bike.GetNextPart(_currentPartType);
				
				// Lines start collapsed along x, and iTween grows them to full width.
				Lines[selectedIndex].gameObject.transform.localScale = new Vector3(0, 1, 1);
				Lines[selectedIndex].gameObject.SetActive(true);
			}
			else
			{
				partButton.ShowBlue();
				
				Lines[index].gameObject.SetActive(false);
			}
		}
		
		Lines[0].gameObject.transform.localScale = new Vector3(0, 1, 1);
		Lines[0].gameObject.SetActive(true);
		
		// The part grid is hidden, and the selected panel starts flat on y and transparent, ready
		// for ShowSelectedPanel.
		PanelParts.gameObject.SetActive(false);
		PanelSelected.alpha = 0f;
		PanelSelected.gameObject.transform.localScale = new Vector3(1, 0, 1);
		PanelSelectedInfo.gameObject.SetActive(false);
		
		UpdatePanelSelected(_currentPart);
        
		int number;
		
		// Each part type maps to a fixed panel number, used both for visit counting and for the
		// analytics parameter.
		if(_currentPart.Type == BikePartType.FRAME)
		{
			number = 7;
		}
		else if(_currentPart.Type == BikePartType.HANDLEBAR)
		{
			number = 10;
		}
		else if(_currentPart.Type == BikePartType.PEDAL)
		{
			number = 17;
		}
		else if(_currentPart.Type == BikePartType.SHIFTER)
		{
			number = 26;
		}
		else
		{
			number = 31;
		}
        
        //Flurry
        Singleton<FlurryStatistics>.Instance.PanelVisited(number);

        Dictionary<string, string> param = new Dictionary<string, string>();
		// The tour id is the first letter of the league category plus the stage id minus 4, e.g.
		// BRONZE with stage 6 gives tourBstage2.
		param.Add("stage_tour_ID", "tour" + Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory.ToString()[0].ToString() + "stage" + (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 4).ToString());
	    param.Add("stages_played_till_first_time", Singleton<FlurryStatistics>.Instance.VisitedPanels[number].ToString());
		// The event name is the lowercased type plus s, e.g. FRAME logs nav_frames.
		FlurryHelper.LogEvent("nav_"+_currentPart.Type.ToString().ToLower()+"s", param);
		
				
		// First step of the chain: grow the chosen part's line. ShowLine0, ShowSelectedPanel and
		// EndAnimationSelectedPanel then follow through oncomplete, found by method name on this
		// object.
		Hashtable args = new Hashtable();
		args.Add("x", 1);
		args.Add("easetype", "linear");
		args.Add("oncomplete", "ShowLine0");
		args.Add("oncompletetarget", this.gameObject);
		// Capped at 0.2 s, e.g. a width of 600 would give 0.4 s and is cut to 0.2, while a width
		// of 150 gives 0.1.
		args.Add("time", Mathf.Min(0.2f, Lines[selectedIndex].width / VEL_LINES));
		iTween.ScaleTo(Lines[selectedIndex].gameObject, args);
	}
	
	private void ShowLine0()
	{
		Hashtable args = new Hashtable();
		args.Add("x", 1);
		args.Add("easetype", "linear");
		args.Add("oncomplete", "ShowSelectedPanel");
		args.Add("oncompletetarget", this.gameObject);
		// Not capped, so the shared line's time grows with its width.
		args.Add("time", Lines[0].width / VEL_LINES);
		iTween.ScaleTo(Lines[0].gameObject, args);
	}
	
	private void ShowSelectedPanel()
	{
		Hashtable args = new Hashtable();
		args.Add("y", 1);
		args.Add("easetype", "linear");
		args.Add("oncomplete", "EndAnimationSelectedPanel");
		args.Add("oncompletetarget", this.gameObject);
		args.Add("time", 0.2f);
		// Alpha goes back to 1 before the y scale runs, undoing the 0 set on selection.
		PanelSelected.alpha = 1f;
		iTween.ScaleTo(PanelSelected.gameObject, args);
	}
	
	private void StartBlinkingSelectedPanel()
	{
		// A timer of 0 makes the first toggle happen on the next Update.
		_countBlinking = 0;
		_timerBlinking = 0f;
		_state = BikesUpgradePanelState.BLINKING_PANEL;
	}
	
	private void BlinkPanel()
	{
		// Toggles between shown and hidden; any alpha other than exactly 0 goes to 0.
		PanelSelected.alpha = (float)(PanelSelected.alpha == 0? 1 : 0);
		
		// Counting only returns to 1 means blinking always ends with the panel visible.
		if(PanelSelected.alpha == 1f)
		{
			_countBlinking ++;
			if(_countBlinking >= TIMES_BLINK)
			{
				EndAnimationSelectedPanel();
			}			
		}
	}
	
	private void EndAnimationSelectedPanel()
	{
		// Restores the preview cleared when the selection began, and reveals the part details.
		UpdateGreenBars( _currentPart );
		PanelSelectedInfo.gameObject.SetActive(true);
		// A tap that already opened a confirmation keeps waiting for its answer.
		if(_state == BikesUpgradePanelState.ANIMATING_LINES || _state == BikesUpgradePanelState.BLINKING_PANEL)
			_state = BikesUpgradePanelState.IDLE;
	}	
	
	public void ClosePanelSelected( GameObject button )
	{
		if(_state != BikesUpgradePanelState.IDLE)
			return;

		Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);

		// Hides the part panel, its two lines and its highlight; the part line index uses the same
		// plus-one offset as BikeButtonPressed.
		PanelSelected.alpha = 0f;
		Lines[0].gameObject.SetActive(false);
		Lines[(int)_currentPartType+1].gameObject.SetActive(false);
		BikeButtons[(int)_currentPartType].ShowBlue();
		PanelParts.gameObject.SetActive(true);
		
		// With null here, later refreshes leave the green preview empty and UpdatePanelSelected
		// does nothing.
		_currentPart = null;
		UpdateGreenBars(null);
	}
	
	private void ButtonBuyClicked( GameObject button )
	{
		Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);
		
		// A price equal to the money counts as affordable. Enough money opens the upgrade popup;
		// otherwise a confirmation offers to go to the shop.
		if(_currentPart.Price <= Singleton<GameDataManager>.Instance.Player.Money)
		{
			_state = BikesUpgradePanelState.WAITING_CONFIRMATION;
            BikesUpgradePopup.Instance.SetPart(_currentPart, this);
		}
		else
		{
			_state = BikesUpgradePanelState.WAITING_REAL_PURCHASE;
			string title = Localization.instance.Get("ID_NOT_ENOUGH_MONEY"); //"Not Enough Money";
			string msg = Localization.instance.Get("ID_CONFIRMATION_GET_MORE");
			ConfirmationPopup.Instance.Show( title, msg, this );
		}
	}
	
	private void FullUpgradeButtonClicked( GameObject button )
	{
		Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);

        Singleton<FlurryStatistics>.Instance.PanelVisited(8);
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("stage_tour_ID", "tour" + Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory.ToString()[0].ToString() + "stage" + (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 4).ToString());
	    param.Add("stages_played_till_first_time", Singleton<FlurryStatistics>.Instance.VisitedPanels[8].ToString());
		FlurryHelper.LogEvent("nav_full_upgrade", param);
		
		int fullUpgradeValue = Bike.GetFullUpgradeValue();
		if(fullUpgradeValue <= Singleton<GameDataManager>.Instance.Player.Money)
		{
			_state = BikesUpgradePanelState.WAITING_FULL_UPGRADE;
			string title = Localization.instance.Get("ID_FULL_UPGRADE");
            // The 25% in the message is fixed text, not computed here.
            string msg = Localization.instance.Get("ID_CONFIRMATION_FULL_UPGRRADE1") + " $" + fullUpgradeValue + " " + Localization.instance.Get("ID_CONFIRMATION_FULL_UPGRRADE2") + " " + "25%?";
			ConfirmationPopup.Instance.Show( title, msg, this );
		}
		else
		{
			_state = BikesUpgradePanelState.WAITING_REAL_PURCHASE_FULL_UPGRADE;
			string title = Localization.instance.Get("ID_NOT_ENOUGH_MONEY"); //"Not Enough Money";
            string msg = Localization.instance.Get("ID_CONFIRMATION_FULL_UPGRRADE_MONEY1") + " " + fullUpgradeValue + " " + Localization.instance.Get("ID_CONFIRMATION_FULL_UPGRRADE_MONEY2");
			ConfirmationPopup.Instance.Show( title, msg, this );
		}
		

	}
	
	public void popupDismissedWithConfirmation(bool confirmed)
	{
		// Cancelling any popup only falls through to the IDLE reset below.
		if(confirmed)
		{		
			if(_state == BikesUpgradePanelState.WAITING_CONFIRMATION)
			{
				Singleton<SoundManager>.Instance.PlaySound("CASH", false);
	            // Money is deducted before the level rises. Panel info is refreshed before
	            // UpdatePanelSelected so that its level label reads the new counter, and then both
	            // player and bike are saved.
	            Singleton<GameDataManager>.Instance.Player.Money -= _currentPart.Price;
	            TeamOverviewPanel.Instance.CurrencyLabel.text = "" + Singleton<GameDataManager>.Instance.Player.Money;
	            
	            Bike.IncreaseLevel( _currentPartType );
	            _currentPart = Bike.GetNextPart(_currentPartType);
				
				UpdatePanelInfo();
	            UpdatePanelSelected( _currentPart );
	            
	            DataSaver.SavePlayer();
                DataSaver.SaveBike();
		
			}
			else if(_state == BikesUpgradePanelState.WAITING_REAL_PURCHASE)
			{
				Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);

	            TeamOverviewPanel.Instance.ShopClicked();

			}
			else if(_state == BikesUpgradePanelState.WAITING_FULL_UPGRADE)
			{
				Singleton<SoundManager>.Instance.PlaySound("CASH", false);
				// The cost is read before FullUpgrade changes the bike.
				Singleton<GameDataManager>.Instance.Player.Money -= Bike.GetFullUpgradeValue();
	            TeamOverviewPanel.Instance.CurrencyLabel.text = "" + Singleton<GameDataManager>.Instance.Player.Money;
	            
	            Bike.FullUpgrade( );	            
	            // Only a visible part panel gets a new part; when it is closed, _currentPart stays
	            // null and UpdatePanelSelected returns at once.
	            if(PanelSelected.alpha == 1f)
				{
				    _currentPart = Bike.GetNextPart(_currentPartType);
				}
				
				UpdatePanelInfo();
	            UpdatePanelSelected( _currentPart );
	            
	            DataSaver.SavePlayer();
                DataSaver.SaveBike();
			}
			else if(_state == BikesUpgradePanelState.WAITING_REAL_PURCHASE_FULL_UPGRADE)
			{
				Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);

	            TeamOverviewPanel.Instance.ShopClicked();
			}	
			
			// Checked after any confirmed answer, including the ones that lead to the shop.
			if(Bike.GetNumberOfRemainingParts() == 0)
			{
				Dictionary<string, string> param = new Dictionary<string, string>();
				param.Add("stages_played", Singleton<FlurryStatistics>.Instance.StagesPlayed.ToString());
				FlurryHelper.LogEvent("upgrade_reached_full", param);
			}
		}		
		
		// Reset on every answer, confirmed or not, so the panel accepts input again.
		_state = BikesUpgradePanelState.IDLE;
	}
	
	//Test Methods
	private void Test_AddExtraMoney( GameObject button )
	{
		// Debug helpers: each changes money or the bike, updates what it shows and saves what it
		// changed.
		Singleton<GameDataManager>.Instance.Player.Money += 10000;
		TeamOverviewPanel.Instance.CurrencyLabel.text = "" + Singleton<GameDataManager>.Instance.Player.Money;
		
		DataSaver.SavePlayer();
	}
	
	private void Test_RemoveMoney( GameObject button )
	{
		Singleton<GameDataManager>.Instance.Player.Money = 0;
		TeamOverviewPanel.Instance.CurrencyLabel.text = "" + Singleton<GameDataManager>.Instance.Player.Money;
		
		DataSaver.SavePlayer();
	}
	
	private void Test_ResetBike( GameObject button )
	{
		Bike.Reset();
		DataSaver.SaveBike();
		
		UpdatePanelInfo();
		// The part is fetched again after the reset, so an open panel shows the part that is now
		// next.
		_currentPart = Bike.GetNextPart(_currentPartType);
		UpdatePanelSelected( _currentPart );
	}
}
