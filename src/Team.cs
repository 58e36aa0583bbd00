/*
 * Groups cyclists under one TeamData, records the team's leader and places two inactive cyclists
 * relative to the active ones.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class Team
{
	public TeamData data;
	public List<Cyclist> Cyclists = new List<Cyclist>();
	public List<Cyclist> InactiveCyclists = new List<Cyclist>();
	public Cyclist Leader;
	public int PositioningFactor;

	public Team(TeamData teamData)
	{
		data = teamData;
	}
	
	public void Update()
	{
	}
	
	public void AddCyclist(Cyclist c)
	{
		// Duplicates are ignored. Each added cyclist gets a back-reference to this team, and if
		// several leaders are added the last one wins.
		if(!Cyclists.Contains(c))
		{
			Cyclists.Add(c);
			c.Team = this;
			
			if(c.data.IsLeader)
			{
				Leader = c;
			}
		}
	}
	
	public List<Cyclist> GetCyclistsByType(CyclistType t, bool includeLeader)
	{
		if(includeLeader)
		{
			return Cyclists.FindAll(c => c.data.Type == t);
		}else{
			return Cyclists.FindAll(c => c.data.Type == t && c.data.IsLeader == false);
		}
	}
	
	public void CalculateValuesForInactives()
	{
		// Needs at least three active and two inactive cyclists. The two best totals are mirrored
		// about the third: with 100, 105 and 110, the inactives get 120 and 115. FakePosX is
		// mirrored about the third cyclist's x in the same way.
		List<Cyclist> sortedCyclists = Cyclists.OrderBy(c => c.VirtualTotalTime).ToList();
		
		// Sets their position as we need:
		InactiveCyclists[0].VirtualTotalTime = sortedCyclists[2].VirtualTotalTime + (sortedCyclists[2].VirtualTotalTime - sortedCyclists[0].VirtualTotalTime);
		InactiveCyclists[1].VirtualTotalTime = sortedCyclists[2].VirtualTotalTime + (sortedCyclists[2].VirtualTotalTime - sortedCyclists[1].VirtualTotalTime);
		
		InactiveCyclists[0].FakePosX = sortedCyclists[2].Position.x - (sortedCyclists[0].Position.x - sortedCyclists[2].Position.x);
		InactiveCyclists[1].FakePosX = sortedCyclists[2].Position.x - (sortedCyclists[1].Position.x - sortedCyclists[2].Position.x);
	}
}
