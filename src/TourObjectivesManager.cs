/*
 * Keeps the full catalogue of objectives and the subset assigned to the current tour, and loads
 * both lists once. AssignTourObjectives fills TourObjectives with one primary and one secondary
 * objective for the given league category, plus three bonus objectives tied to etapes that are
 * spaced apart, then saves that set. VerifyObjectiveTrigger marks matching objectives achieved,
 * logs analytics and notifies challenges. ShouldShow reports objectives that are achieved but not
 * yet displayed.
 */
using System.Collections.Generic;
using System.Linq;

public class TourObjectivesManager : Singleton<TourObjectivesManager>
{
    public List<TourObjective> ObjectivesList;
	public List<TourObjective> TourObjectives;

	private bool isLoaded;

    protected TourObjectivesManager(){}

    public void Init()
    {
    }

    public void Load()
    {
		// The flag makes repeated Load calls keep the lists already loaded.
		if (!isLoaded) {
			isLoaded = true;
			ObjectivesList = DataLoader.LoadPlayerObjectives ();
			TourObjectives = DataLoader.LoadCurrentObjectives ();
		}
    }

	public bool HasTourObjectives()
	{
		return TourObjectives.Count > 0;
	}

	public void AssignTourObjectives(LeagueCategory category)
	{
		TourObjectives.Clear ();
		List<TourObjective> primaryObjectives = ObjectivesList.FindAll (p => p.Category == PlayerObjectiveCategory.PRIMARY && p.TeamCategory == category);
		List<TourObjective> secondaryObjectives = ObjectivesList.FindAll (p => p.Category == PlayerObjectiveCategory.SECONDARY && p.TeamCategory == category);
		List<TourObjective> bonusObjectives = ObjectivesList.FindAll (p => p.Category == PlayerObjectiveCategory.BONUS);

		// Keeps only the objectives tied for the lowest AssignCount and picks one of them at
		// random, so counts 0, 0 and 2 choose between the two zeros. The list must not be empty,
		// because index 0 is read.
		primaryObjectives = primaryObjectives.OrderBy(p => p.AssignCount).ToList();
		int smallestAssign = primaryObjectives [0].AssignCount;
		primaryObjectives = primaryObjectives.FindAll(p=> p.AssignCount == smallestAssign);
		int rand = UnityEngine.Random.Range(0, primaryObjectives.Count);
		// Raising AssignCount pushes this objective back in the rotation, and resetting its
		// progress starts it unachieved for the tour.
		primaryObjectives[rand].AssignCount++;
		primaryObjectives[rand].Achieved = false;
		primaryObjectives[rand].Shown = false;
		primaryObjectives[rand].SetNotClaimed();
		TourObjectives.Add(primaryObjectives[rand]);
		
		secondaryObjectives = secondaryObjectives.OrderBy(p => p.AssignCount).ToList();
		smallestAssign = secondaryObjectives [0].AssignCount;
		secondaryObjectives = secondaryObjectives.FindAll(p=> p.AssignCount == smallestAssign);
		rand = UnityEngine.Random.Range(0, secondaryObjectives.Count);
		secondaryObjectives[rand].AssignCount++;
		secondaryObjectives[rand].Achieved = false;
		secondaryObjectives[rand].Shown = false;
		secondaryObjectives[rand].SetNotClaimed();
		TourObjectives.Add(secondaryObjectives[rand]);



		List<int> etapeNumbers = new List<int> ();
		// Etapes already targeted by non-bonus objectives are excluded from the bonus draw.
		List<TourObjective> etapeObjectives = ObjectivesList.FindAll (p => p.EtapeNumber > 0 && p.Category != PlayerObjectiveCategory.BONUS);
		List<int> etapeObjectivesNumbers = new List<int> ();
		foreach (TourObjective to in etapeObjectives) {
			etapeObjectivesNumbers.Add (to.EtapeNumber);
		}

		for (int i = 0; i < 3; i++) {
			// The integer Random.Range excludes its upper bound, so draws run from 1 to one less
			// than the number of normal etapes.
			rand = UnityEngine.Random.Range(1, Singleton<GameDataManager>.Instance.GetNumberOfNormalEtapes());
			// Rejects etapes that are already taken or next to a chosen one, which keeps bonus
			// etapes at least two apart.
			while (etapeObjectivesNumbers.Contains(rand) || etapeNumbers.Contains(rand) || etapeNumbers.Contains(rand+1) || etapeNumbers.Contains(rand-1)) {
				rand = UnityEngine.Random.Range(1, Singleton<GameDataManager>.Instance.GetNumberOfNormalEtapes());
			}
			etapeNumbers.Add (rand);
		}
		// Sorting gives the first bonus objective the earliest etape; at least three bonus
		// objectives must exist.
		etapeNumbers.Sort ();
		for (int i = 0; i < 3; i++) {
			bonusObjectives[i].EtapeNumber = etapeNumbers[i];
			bonusObjectives[i].Achieved = false;
			bonusObjectives[i].Shown = false;
			bonusObjectives[i].SetNotClaimed();
			TourObjectives.Add(bonusObjectives[i]);
		}

		DataSaver.SaveCurrentObjectives ();
	}

	public bool ShouldShow()
	{
		return TourObjectives.FindAll(p=>p.Achieved && !p.Shown).Count > 0;
	}

	public void VerifyObjectiveTrigger(PlayerObjectiveEvent evt, CyclistData cyclistData, int justFinishedEtape = -1, EtapeGateType justPassedGateType = EtapeGateType.GATE_TYPE_NONE, int rank = -1)
	{
		if (TourObjectives != null && TourObjectives.Count > 0) {
			// Only unachieved objectives are tested, so each one is achieved and reported at most
			// once per assignment.
			List<TourObjective> nonAchieved = TourObjectives.FindAll(p=>p.Achieved == false);

			foreach (TourObjective ob in nonAchieved) {
				if (ob.ShouldAchieveForEvent(evt, cyclistData, justFinishedEtape, justPassedGateType, rank)) {
					ob.Achieved = true;
					ob.Shown = false;
					Dictionary<string, string> parameters = new Dictionary<string, string>();			
					parameters.Add("objective_ID", ob.LocalizationID);
					// The event name is "team_", then the first lowercase letter of the team's
					// league category, then "_" and the team short name.
					FlurryHelper.LogEvent("team_"+Singleton<GameDataManager>.Instance.Player.Team.Category.ToString().ToLower()[0]+"_"+ Singleton<GameDataManager>.Instance.Player.Team.ShortName.ToString(), parameters);
					Singleton<FlurryStatistics>.Instance.TourObjectivesAcquired++;
					Singleton<FlurryStatistics>.Instance.StageObjectivesAcquired++;
					Singleton<ChallengeManager>.Instance.CheckChallengesRelatedToTourObjectives(TourObjectives);
				}
			}
		}
	}
}
