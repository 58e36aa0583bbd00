using System;
using UnityEngine;

/// <summary>
/// The popup with a rider's details, opened from a team row (parent).
/// </summary>
public class RiderDetailsPopup : MonoBehaviour
{
    private const string ISSUE = "Tour menu (Tour scene): team and energy, bike upgrades, stages and stage details, challenges and objectives, rankings tab, menu tutorials 2-7";

    public TeamPanelRow parent;

    public void Populate(CyclistData cyclist) { throw new NotImplementedException(ISSUE); }
    public void ClosePopup() { throw new NotImplementedException(ISSUE); }
}
