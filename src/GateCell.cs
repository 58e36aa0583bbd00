using UnityEngine;

/// <summary>
/// Row for one gate in the details list; holds only label and sprite references.
/// </summary>
public class GateCell : MonoBehaviour {
	
	public UILabel Name;
	public UILabel Distance;
	public UILabel Length;
	public UILabel Percent;
	public UISprite Category;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
