using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop panel: a row per product the store offers through InAppManager (none when the store
/// cannot be reached).
/// </summary>
public class ShopPanel : MonoBehaviour
{
    public UIGrid Grid;
    public GameObject ProductPrefab;

    private readonly List<GameObject> rows = new List<GameObject>();

    public void LoadShop()
    {
        foreach (GameObject row in rows)
            Destroy(row);
        rows.Clear();
        foreach (string product in Singleton<InAppManager>.Instance.Products)
        {
            GameObject row = NGUITools.AddChild(Grid.gameObject, ProductPrefab);
            row.GetComponentInChildren<UILabel>().text = Localization.Localize(product);
            rows.Add(row);
        }
        Grid.Reposition();
    }
}
