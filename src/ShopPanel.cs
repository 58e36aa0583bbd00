using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop panel: a row per coin pack the store offers through InAppManager (none when the store
/// cannot be reached); a tap on a row buys its pack.
/// </summary>
public class ShopPanel : MonoBehaviour
{
    public UIGrid Grid;
    public GameObject ProductPrefab;

    private readonly Dictionary<GameObject, string> rows = new Dictionary<GameObject, string>();

    public void LoadShop()
    {
        foreach (GameObject row in rows.Keys)
        {
            row.SetActive(false);
            Destroy(row);
        }
        rows.Clear();
        foreach (string product in Singleton<InAppManager>.Instance.Products)
        {
            GameObject row = NGUITools.AddChild(Grid.gameObject, ProductPrefab);
            row.transform.FindChild("Name").GetComponent<UILabel>().text = Localization.Localize(product);
            row.transform.FindChild("Coins").GetComponent<UILabel>().text = InAppManager.CoinPacks[product].ToString();
            UIEventListener.Get(row).onClick = OnProductClick;
            rows.Add(row, product);
        }
        Grid.Reposition();
    }

    private void OnProductClick(GameObject row)
    {
        Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");
        Singleton<InAppManager>.Instance.Purchase(rows[row]);
    }
}
