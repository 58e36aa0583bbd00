using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The race HUD's minimap. The map view shows the stage from start to finish with its gates, the
/// leader and the camera; the groups view shows an entry per group on the road, its riders' count
/// (on its "Count" label), and a tap on an entry takes the camera to that group's front rider.
/// </summary>
public class MiniMap : MonoBehaviour
{
    /// <summary>Width of the stage on the minimap, in UI pixels.</summary>
    public const float WIDTH = 600f;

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

    private bool groupsShown;

    void Start()
    {
        Map map = GameplayController.Instance.Map;
        foreach (Gate gate in map.GreenGates)
            AddGateIcon(gate.Data, "icon_green", GreenGatesIcons, GreenGateIconPillars);
        foreach (Gate gate in map.PolkaGates)
            AddGateIcon(gate.Data, "icon_polka", PolkaGatesIcons, PolkaGateIconPillars);
        EtapeGateData restock = map.EtapeData.EtapeGateDataDictionary.Values.FirstOrDefault(g => g.Type == EtapeGateType.GATE_TYPE_RESTOCK);
        RestockGateIcon.gameObject.SetActive(restock != null);
        RestockGateIconPillar.gameObject.SetActive(restock != null);
        if (restock != null)
        {
            RestockGateIcon.transform.localPosition = new Vector3(MapX(restock.TilePosition), 0f, 0f);
            RestockGateIconPillar.transform.localPosition = RestockGateIcon.transform.localPosition;
        }
        for (int i = 0; i < Groups.Count; i++)
        {
            int index = i;
            UIEventListener.Get(Groups[i].gameObject).onClick += delegate { GroupClicked(index); };
        }
        UpdateGroups();
    }

    void Update()
    {
        List<Cyclist> cyclists = GameplayController.Instance.Cyclists;
        if (cyclists.Count > 0)
            LeaderIcon.transform.localPosition = new Vector3(MapX(GameplayController.Instance.Map.GetRoadTile(cyclists[0].Position.x)), 0f, 0f);
        CameraMarker.transform.localPosition = new Vector3(MapX(GameplayController.Instance.Map.GetRoadTile(GameplayController.Instance.GameCamera.Position.x)), 0f, 0f);
    }

    private float MapX(int tile)
    {
        return Mathf.Clamp01((float)tile / GameplayController.Instance.Map.LengthInTiles) * WIDTH - WIDTH / 2f;
    }

    private void AddGateIcon(EtapeGateData gate, string spriteName, List<UISprite> icons, List<UISprite> pillars)
    {
        UISprite icon = new GameObject(spriteName).AddComponent<UISprite>();
        icon.transform.parent = ParentGates.transform;
        icon.spriteName = spriteName;
        icon.transform.localPosition = new Vector3(MapX(gate.TilePosition), 0f, 0f);
        icons.Add(icon);
        UISprite pillar = new GameObject(spriteName + "_pillar").AddComponent<UISprite>();
        pillar.transform.parent = ParentGates.transform;
        pillar.spriteName = "pillar";
        pillar.transform.localPosition = icon.transform.localPosition;
        pillars.Add(pillar);
    }

    private void SetMapViewActive(bool active)
    {
        LabelStart.gameObject.SetActive(active);
        LabelEnd.gameObject.SetActive(active);
        ParentGates.SetActive(active);
        LeaderIcon.gameObject.SetActive(active);
        CameraMarker.gameObject.SetActive(active);
    }

    public void ShowMap()
    {
        groupsShown = false;
        SetMapViewActive(true);
        UpdateGroups();
    }

    public void ShowGroups()
    {
        groupsShown = true;
        SetMapViewActive(false);
        UpdateGroups();
    }

    /// <summary>
    /// An entry per group on the road, front first, at the place of its front rider and labelled with
    /// its riders' count; shown in the groups view only.
    /// </summary>
    public void UpdateGroups()
    {
        List<Group> groups = GameplayController.Instance.Groups;
        for (int i = 0; i < Groups.Count; i++)
        {
            bool used = i < groups.Count;
            Groups[i].gameObject.SetActive(groupsShown && used);
            if (!used)
                continue;
            Groups[i].transform.localPosition = new Vector3(MapX(GameplayController.Instance.Map.GetRoadTile(groups[i].GroupEnding)), 0f, 0f);
            Groups[i].transform.FindChild("Count").GetComponent<UILabel>().text = groups[i].CyclistsCount.ToString();
        }
    }

    private void GroupClicked(int index)
    {
        List<Group> groups = GameplayController.Instance.Groups;
        if (index >= groups.Count || groups[index].CyclistsCount == 0)
            return;
        Singleton<SoundManager>.Instance.PlaySound("BUTTON");
        GameplayController.Instance.GameCamera.SetCameraFollowedCyclist(groups[index].Cyclists[0], false);
    }
}
