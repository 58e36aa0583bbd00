/*
 * Fills five rows with the full names and types of the first five cyclists of a team looked up by
 * ID, marking the first as leader; both CyclistRows and that team's cyclist list need at least
 * five entries.
 */
using UnityEngine;

public class CyclistList : MonoBehaviour
{

    public CyclistListRow[] CyclistRows;

    public void UpdateList(int currentTeam)
    {
        for (int i = 0; i < 5; i++)
        {
            CyclistRows[i].Name.text = Singleton<GameDataManager>.Instance.TeamDataDictionary[currentTeam].CyclistsDataList[i].FullName;
            CyclistRows[i].Type.text = Singleton<GameDataManager>.Instance.TeamDataDictionary[currentTeam].CyclistsDataList[i].Type.ToString();
            if (i==0)
                CyclistRows[i].Name.text+=" (leader)";
        }
    }
}
