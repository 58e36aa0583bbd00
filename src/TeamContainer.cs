using UnityEngine;

/// <summary>
/// A team card in the team pick list; ContainerIndex is its place in TeamList.TeamsList.
/// </summary>
public class TeamContainer : MonoBehaviour
{
    public int ContainerIndex;
}
