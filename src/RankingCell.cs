using UnityEngine;

/*******************************************
 * RankingCell.cs
 * Controls one ranking cell in the table
 *******************************************/
public class RankingCell : MonoBehaviour {
	public UILabel Rank;
	public UILabel Rider;
	public UILabel TimeLabel;
	public UILabel Gap;
	public UISprite FlagSprite;
	public UISprite TeamJerseySprite;
	public UIWidget CountryContainer;
	public UIWidget GapContainer;
	public UIWidget RankContainer;
	public UIWidget RiderContainer;
	public UIWidget TeamContainer;
	public UIWidget TimeContainer;

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start () {
		
	}
	
	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update () {
		
	}
	
	/// <summary>
	/// Set the color to the text and backgrounds
	/// </summary>
	/// <param name='thisColor'>
	/// This color.
	/// </param>
	public void SetColor(Color thisColor)
	{
		// All six containers take the same tint, so a highlighted row is coloured across its full
		// width.
		CountryContainer.color = thisColor;
		GapContainer.color = thisColor;
		RankContainer.color = thisColor;
		RiderContainer.color = thisColor;
		TeamContainer.color = thisColor;
		TimeContainer.color = thisColor;
	}
}
