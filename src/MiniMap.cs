using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The race HUD's minimap: the stage's profile with its gates, the leader and the camera, or the groups
/// on the road.
/// </summary>
public class MiniMap : MonoBehaviour
{
    private const string ISSUE = "Race a stage (TourMap and Gameplay scenes): map, riders, groups, gates and points, player controls, end ranking, back to the Tour";

    public UILabel LabelStart;
    public UILabel LabelEnd;
    public GameObject ParentGates;
    public UISprite LeaderIcon;
    public UISprite CameraMarker;
    public List<UISprite> GreenGatesIcons = new List<UISprite>();
    public List<UISprite> GreenGateIconPillars = new List<UISprite>();
    public List<UISprite> PolkaGatesIcons = new List<UISprite>();
    public List<UISprite> PolkaGateIconPillars = new List<UISprite>();
    public UISprite RestockGateIcon;
    public UISprite RestockGateIconPillar;
    public List<UISprite> Groups = new List<UISprite>();

    public void ShowMap() { throw new NotImplementedException(ISSUE); }
    public void ShowGroups() { throw new NotImplementedException(ISSUE); }
    public void UpdateGroups() { throw new NotImplementedException(ISSUE); }
}
