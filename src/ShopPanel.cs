using System;
using UnityEngine;

/// <summary>
/// The shop panel: what the store offers through InAppManager.
/// </summary>
public class ShopPanel : MonoBehaviour
{
    private const string ISSUE = "Shop, Facebook coins, leaderboards, analytics, ads, rate-app, push, language: the game's service code on its stand-ins";

    public void LoadShop() { throw new NotImplementedException(ISSUE); }
}
