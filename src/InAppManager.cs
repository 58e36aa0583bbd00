using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's side of the app store: Init connects to the store's billing service; ConnectionFailed
/// tells the shop when it could not. Products lists what the store offers.
/// </summary>
public class InAppManager : Singleton<InAppManager>
{
    public bool ConnectionFailed;
    public List<string> Products = new List<string>();

    protected InAppManager() { }

    public void Init()
    {
        Billing.Connect(delegate(bool connected)
        {
            ConnectionFailed = !connected;
            Products = connected ? Billing.GetProducts() : new List<string>();
        });
    }
}
