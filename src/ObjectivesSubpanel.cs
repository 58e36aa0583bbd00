using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The objectives tab of the challenges screen: a row per objective of the tour. Rows are rebuilt each
/// time the tab shows, and the achieved objectives shown there are marked as seen.
/// </summary>
public class ObjectivesSubpanel : MonoBehaviour
{
	public UIGrid Grid;
	public GameObject ItemPrefabObject;

	private List<GameObject> ObjectiveItems = new List<GameObject>();

	void OnEnable()
	{
		PopulateList();
	}

	private void PopulateList()
	{
		foreach (GameObject item in ObjectiveItems)
		{
			item.SetActive(false);
			Destroy(item);
		}
		ObjectiveItems.Clear();

		List<TourObjective> objectives = Singleton<TourObjectivesManager>.Instance.TourObjectives;
		if (objectives == null)
			return;
		foreach (TourObjective objective in objectives)
		{
			GameObject go = NGUITools.AddChild(Grid.gameObject, ItemPrefabObject);
			go.GetComponent<ObjectivesItem>().SetObjectiveData(objective);
			ObjectiveItems.Add(go);
		}
		Grid.Reposition();

		// The achieved objectives are on screen now, so they no longer count as new.
		if (Singleton<TourObjectivesManager>.Instance.ShouldShow())
		{
			objectives.FindAll(o => o.Achieved).ForEach(o => o.Shown = true);
			DataSaver.SaveCurrentObjectives();
		}
	}
}
