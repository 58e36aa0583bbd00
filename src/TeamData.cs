using UnityEngine;
using System.Collections.Generic;

public class TeamData : ScriptableObject
{
	public int TeamId;
	public string FullName;
	public string ShortName;
	public Nationality Nationality;
	public List<Color> JerseyColors = new List<Color>(); // colors that will be replaced in the jersey pattern
	public int JerseyPatternId; // jersey pattern to use
	public LeagueCategory Category; // in whitch league it is used.
	
	public int Valor
	{
		get
		{
			int total = 0;
			foreach(CyclistData c in CyclistsDataList)
			{
				total += c.Reactiveness;
			}
			// Integer average of Reactiveness, truncated: 7, 8 and 8 give 7. An empty list throws
			// DivideByZeroException.
			return total/CyclistsDataList.Count;
		}
	}
	
	public List<CyclistData> CyclistsDataList = new List<CyclistData>();
	
	/// <summary>
	/// Sum of all riders' times; an empty list gives 0.
	/// </summary>
	public float TotalTime()
	{
		float time = 0;
		
		foreach(CyclistData c in CyclistsDataList)
		{
			time += c.TotalTime;
		}
		
		return time;
	}
}
