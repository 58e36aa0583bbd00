/*
 * Configures one gate marker on a stage map. SetPoleType chooses its top icon and dotted-line
 * sprites from the gate type. SetPolePosition anchors it horizontally over a tile position and
 * raises it when it would crowd the previous pole.
 */
using UnityEngine;

public class EtapeDetailsGatePole : MonoBehaviour {

	public UISprite topSprite;
	public UISprite bottomSprite;

	public int id;
	public bool isUpper = false;

	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Finish-line gates reuse the first polka sprites; unlisted types leave both sprites
	/// unchanged.
	/// </summary>
	public void SetPoleType(EtapeGateType type)
	{
		switch(type)
		{
		case EtapeGateType.GATE_TYPE_FINISH_LINE:
			bottomSprite.spriteName = "dot_line_red";
			topSprite.spriteName = "icon_1";
			break;
		case EtapeGateType.GATE_TYPE_INTERMEDIATE_SPRINT:
			bottomSprite.spriteName = "dot_line_green";
			topSprite.spriteName = "icon_green";
			break;
		case EtapeGateType.GATE_TYPE_POLKA_1:
			bottomSprite.spriteName = "dot_line_red";
			topSprite.spriteName = "icon_1";
			break;
		case EtapeGateType.GATE_TYPE_POLKA_2:
			bottomSprite.spriteName = "dot_line_red";
			topSprite.spriteName = "icon_2";
			break;
		case EtapeGateType.GATE_TYPE_POLKA_3:
			bottomSprite.spriteName = "dot_line_red";
			topSprite.spriteName = "icon_3";
			break;
		case EtapeGateType.GATE_TYPE_POLKA_4:
			bottomSprite.spriteName = "dot_line_red";
			topSprite.spriteName = "icon_4";
			break;
		case EtapeGateType.GATE_TYPE_POLKA_HC:
			bottomSprite.spriteName = "dot_line_red";
			topSprite.spriteName = "hc";
			break;
		case EtapeGateType.GATE_TYPE_RESTOCK:
			bottomSprite.spriteName = "dot_line_blue";
			topSprite.spriteName = "icon_blue2";
			break;
		default:
			break;
		}

	}

	public void SetPolePosition(float maxTilesForMap, int tilePosition, UIWidget mapContainer)
	{
		// Each width is the sum of the absolute left and right extents. Example: container 1000,
		// image 20, 200 map tiles, tile 50 gives a left offset of 250 - 10 = 240 and a right
		// offset of -1000 + 250 + 10 = -740. Together they make a 20-pixel span centred on the
		// tile's share of the width.
		int container_pixelsize = (int)(Mathf.Abs(mapContainer.drawingDimensions.x) + Mathf.Abs(mapContainer.drawingDimensions.z));
		int image_pixelsize = (int)(Mathf.Abs(GetComponent<UIWidget>().drawingDimensions.x) + Mathf.Abs(GetComponent<UIWidget>().drawingDimensions.z));
		int pole_left_offset = (int)(tilePosition * container_pixelsize / maxTilesForMap) - image_pixelsize / 2;
		int pole_right_offset = -container_pixelsize + (int) (tilePosition * container_pixelsize / maxTilesForMap) + image_pixelsize / 2;
				
		GetComponent<UIWidget>().leftAnchor.target = mapContainer.transform;
		GetComponent<UIWidget>().leftAnchor.absolute = pole_left_offset;
		
		GetComponent<UIWidget>().rightAnchor.target = mapContainer.transform;
		GetComponent<UIWidget>().rightAnchor.absolute = pole_right_offset;
		
		// The previous pole is found by sibling name, so id 5 looks for "4_gatePole". Its left
		// offset is compared, so poles must be positioned in increasing id order. Within 70 pixels
		// this pole is lifted 85 pixels unless the previous one was already lifted, so close runs
		// alternate low and high.
		Transform prev_pole = transform.parent.FindChild (id - 1 + "_gatePole");
		if (prev_pole && Mathf.Abs (pole_left_offset - prev_pole.GetComponent<UIWidget>().leftAnchor.absolute) < 70 && !prev_pole.GetComponent<EtapeDetailsGatePole>().isUpper) {
						isUpper = true;
						GetComponent<UIWidget>().topAnchor.target = mapContainer.transform;
						GetComponent<UIWidget>().topAnchor.absolute += 85;
				}
				
	}

}
