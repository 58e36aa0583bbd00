/*
 * Uses the Tour menu between stages through typed commands. Tests that need a given state change
 * GameDataManager in memory, save it with DataSaver, and reboot on the same save folder, so the
 * menu builds from that saved state. Checks read the game objects, the "show" screen text, and the
 * JSON that DataLoader returns for a save key.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The Tour menu (Tour scene) between stages, as a player uses it.</summary>
public class TourMenuTests
{
    static GameDataManager Data { get { return GameDataManager.Instance; } }

    /// <summary>The Tour menu after a stage: energy points to give and riders below full energy.</summary>
    static void ToTourWithEnergyToGive(int points)
    {
        Play.ToTour();
        Data.Player.EnergyPointsAvailable = points;
        foreach (CyclistData rider in Data.Player.Team.CyclistsDataList)
        {
            rider.Energy = 7000f;
            DataSaver.SaveCyclist(rider);
        }
        DataSaver.SavePlayer();
        Play.ToMainMenu(Play.Saves);
        Play.Do("click LeagueBronze", "run 250");
    }

    [Fact]
    public void APointGoesToTheTappedRiderAndAutoAssignSpendsTheRest()
    {
        ToTourWithEnergyToGive(5);
        Play.Do("click TeamTab", "run 5", "click Rider 1-2/AddEnergyButton", "run 5");
        var riders = Data.Player.Team.CyclistsDataList;
        // One point adds 1000 energy to the tapped rider only: Rider 1-2 goes from 7000 to 8000
        // and Rider 1-1 stays at 7000. The points fall from 5 to 4.
        Assert.Equal(new[] { 7000f, 8000f }, riders.Take(2).Select(r => r.Energy));
        Assert.Equal(4, Data.Player.EnergyPointsAvailable);

        Play.Do("click AutoAssignButton", "run 5");
        Assert.Equal(0, Data.Player.EnergyPointsAvailable);
        // The four points left go one each to the four riders still at 7000, so all five end at
        // 8000 and nothing is left over.
        Assert.Equal(new[] { 8000f, 8000f, 8000f, 8000f, 8000f }, riders.Select(r => r.Energy));
        Assert.Contains("\"EnergyPointsAvailable\":\"0\"", DataLoader.LoadData("PlayerInfo"));
        // The last rider's file shows the energy was saved, not only held in memory.
        Assert.Contains("\"Energy\":\"8000\"", DataLoader.LoadData("CyclistInfo_" + riders[4].CyclistId));
    }

    [Fact]
    public void TheRiderDetailsPopupShowsTheRiderAndCloses()
    {
        Play.ToTour();
        Play.Do("click TeamTab", "run 5", "click DetailsButton", "run 5");
        string screen = Play.Do("show");
        Assert.Contains("RiderDetailPopup/NameLabel: Rider 1-1", screen);
        Assert.Contains("RiderDetailPopup/EnergyLabel: 100%", screen);
        // Help page 11 is absent until the popup's HelpButton is tapped.
        Assert.DoesNotContain("HelpPage11", screen);
        Play.Do("click HelpButton", "run 5");
        Assert.Contains("Help/HelpPage11/Text: " + Play.T("ID_HELP_11"), Play.Do("show"));

        Play.Do("click CloseButton", "run 1");
        Assert.Null(GameObject.Find("RiderDetailPopup"));
        Assert.False(Object.FindObjectOfType<TeamPanel>().IsDetailsPopupVisible());
    }

    [Fact]
    public void BuyingABikeLevelCostsItsPriceAndIsKeptForTheNextRun()
    {
        Play.ToTour();
        Data.Player.Money = 10000;
        Play.ToBikes();
        Play.Do("click WHEEL", "run 40", "click BuyButton", "run 5", "click ConfirmBuyButton", "run 60");
        // The wheel's level-2 price is 600, so 10000 − 600 = 9400.
        Assert.Equal(10000 - 600, Data.Player.Money);
        Assert.Equal(2, Data.Bike.GetCurrentLevel(BikePartType.WHEEL));

        // Start with run 100, without ToMainMenu, reloads only the saved state, showing that the
        // buy persisted.
        Play.Start(Play.Saves);
        Play.Do("run 100");
        Assert.Equal(9400, Data.Player.Money);
        Assert.Equal(2, Data.Bike.GetCurrentLevel(BikePartType.WHEEL));
    }

    [Fact]
    public void TheFullUpgradeBuysEveryRemainingLevelAtOnce()
    {
        Play.ToTour();
        Play.ToBikes();
        Data.Player.Money = 60000;
        // The price is read before buying, because after the buy no level remains to price.
        int price = Data.Bike.GetFullUpgradeValue();
        Play.Do("click FullUpgradeButton", "run 5", "click Yes", "run 60");
        Assert.Equal(60000 - price, Data.Player.Money);
        Assert.Equal(0, Data.Bike.GetNumberOfRemainingParts());
        // All five stars shown means every part is at full level.
        Assert.Equal(5, Object.FindObjectOfType<BikesUpgradePanel>().Stars.Count(star => star.gameObject.activeSelf));
    }

    [Fact]
    public void WithoutTheMoneyABikeLevelAsksToGetMoreAndBuysNothing()
    {
        Play.ToTour();
        Play.ToBikes();
        Play.Do("click FRAME", "run 40", "click BuyButton", "run 5");
        Assert.Contains("ConfirmationPopup/LabelTitle: " + Play.T("ID_NOT_ENOUGH_MONEY"), Play.Do("show"));
        Play.Do("click No");
        // With 0 money the buy only raises the not-enough-money popup. No leaves the frame at
        // level 1.
        Assert.Equal(1, Data.Bike.GetCurrentLevel(BikePartType.FRAME));
        Assert.Equal(0, Data.Player.Money);
    }

    [Fact]
    public void TheStageListHoldsTheTourAndAStagesDetailsListItsGatesAndTheirPoints()
    {
        Play.ToTour();
        Play.Do("click StagesTab", "run 40");
        var cards = Object.FindObjectOfType<EtapesList>().Etapes;
        Assert.Equal(25, cards.Count);
        // Stage 9 and stage 24 carry their own type icons. The test checks only the sprite names.
        Assert.Equal("bruk", cards.Single(c => c.EtapeId == 9).EtapeTypeIcon.spriteName);
        Assert.Equal("clock", cards.Single(c => c.EtapeId == 24).EtapeTypeIcon.spriteName);
        Assert.DoesNotContain("LeftArrow", Play.Do("show"));
        // The first page has no LeftArrow. After two right presses both arrows are listed, and two
        // left presses return to the first page, so StageDetailsButton opens stage 1.
        Play.Do("press RightArrow", "run 30", "press RightArrow", "run 30");
        Assert.Contains("buttons: HelpButton, ShopButton, BackButton, TeamTab, BikesTab, StagesTab, RankingTab, ChallengesTab, LeftArrow, RightArrow", Play.Do("show"));
        Play.Do("press LeftArrow", "run 30", "press LeftArrow", "run 30");
        Play.Do("click StageDetailsButton", "run 60");
        string screen = Play.Do("show");
        Assert.Contains("EtapeDetails/stageLabel: " + Play.T("ID_ETAPE_DETAILS_STAGE") + " 1", screen);
        Assert.Contains("GateCell/Name: Sprint 1", screen);
        Assert.Contains("GateCell/Name: Cote 1", screen);
        Assert.Contains("GateCell/Name: City 2", screen);
        Assert.Contains("EtapeDetails/greenPoints: 70", screen);
        Assert.Contains("EtapeDetails/redPoints: 1", screen);
    }

    [Fact]
    public void AnAchievedChallengeIsClaimedForItsReward()
    {
        Play.ToTour();
        Data.Player.Money = 10000;
        Play.ToBikes();
        Play.Do("click WHEEL", "run 40", "click BuyButton", "run 5", "click ConfirmBuyButton", "run 60");
        // Buying the wheel's level 2 completes a challenge, which shows a notification right away.
        Assert.Contains("NotificationManager/Notification: " + Play.T("ID_CHALLENGE_UPGRADE_AT_LEAST_ONE_BIKE_PART_TO_LEVEL_2"), Play.Do("show"));

        Play.Do("click ChallengesTab", "run 60", "click Arrow", "run 60", "click ClaimButton", "run 150");
        // The claim adds the reward of 300 to the 9400 left after the buy.
        Assert.Equal(9400 + 300, Data.Player.Money);
        Challenge claimed = ChallengeManager.Instance.ChallengesList.First(c => c.ChallengeType == ChallengeType.UPGRADE_AT_LEAST_ONE_BIKE_PART_TO_LEVEL_2);
        Assert.True(claimed.IsClaimed());

        Play.Do("click CompletedButton", "run 60", "click Arrow", "run 60");
        Assert.Null(GameObject.Find("ChallengesSub"));
        // A claimed challenge moves from the challenges list to the completed list.
        Assert.Contains("CompletedSub/Grid/ChallengeItem(Clone)/ChallengeTitle: " + Play.T("ID_CHALLENGE_UPGRADE_AT_LEAST_ONE_BIKE_PART_TO_LEVEL_2"), Play.Do("show"));
    }

    [Fact]
    public void TheObjectivesTabListsTheTourObjectivesAndPaysAnAchievedOneOnce()
    {
        Play.ToTour();
        // Switching Objectives to Challenges and back must rebuild the same objectives list.
        Play.Do("click ChallengesTab", "run 30", "click ObjectivesButton", "run 10", "click ChallengesButton", "run 30", "click ObjectivesButton", "run 10");
        string screen = Play.Do("show");
        var objectives = TourObjectivesManager.Instance.TourObjectives;
        Assert.Equal(5, objectives.Count);
        Assert.All(objectives, o => Assert.Contains("ObjectiveName: " + o.LocalizationID, screen));
        Assert.Contains("CashReward: " + objectives[0].CashReward, screen);
        Assert.DoesNotContain("AchievedLabel", screen);
        // Tapping an objective not yet achieved pays nothing.
        Play.Do("click " + objectives[0].LocalizationID, "run 5");
        Assert.Equal(0, Data.Player.Money);

        objectives[1].Achieved = true;
        DataSaver.SaveCurrentObjectives();
        Play.ToMainMenu(Play.Saves);
        Play.Do("click LeagueBronze", "run 250", "click ChallengesTab", "run 30", "click ObjectivesButton", "run 10");
        // Read again after the boot, which loads the objectives from the save.
        objectives = TourObjectivesManager.Instance.TourObjectives;
        Assert.Contains("AchievedLabel: " + Play.T("ID_CHALLENGES_COMPLETED"), Play.Do("show"));
        Assert.True(objectives[1].Shown);
        // Two taps on an achieved objective pay its reward once.
        Play.Do("click " + objectives[1].LocalizationID, "run 5", "click " + objectives[1].LocalizationID, "run 5");
        Assert.Equal(objectives[1].CashReward, Data.Player.Money);

        Play.ToMainMenu(Play.Saves);
        Play.Do("click LeagueBronze", "run 250", "click ChallengesTab", "run 30", "click ObjectivesButton", "run 10");
        Play.Do("click " + objectives[1].LocalizationID, "run 5");
        // After another boot, a tap still pays nothing more, and nothing is left to show.
        Assert.Equal(objectives[1].CashReward, Data.Player.Money);
        Assert.False(TourObjectivesManager.Instance.ShouldShow());
    }

    [Fact]
    public void TheRankingsTabListsEveryRider()
    {
        Play.ToTour();
        Play.Do("click RankingTab", "run 60");
        string screen = Play.Do("show");
        // Before any stage every time is zero, and Rider 1-1 heads the list.
        Assert.Contains("RankingList/Grid/00000/Rider: Rider 1-1", screen);
        Assert.Contains("RankingList/Grid/00000/TimeLabel: 0h00m00s", screen);
        Assert.Equal(45, Object.FindObjectOfType<RankingList>().Ranks.Count);
    }

    [Fact]
    public void TheFirstTourTutorialTalksAboutChallengesOnce()
    {
        Play.ToMainMenu();
        // The menu tutorial's text boxes are not pressed here, so the stages tab meets the
        // tutorial's challenge message.
        Play.Do("click LeagueBronze", "run 30", "click SelectTeamButton", "run 250", "click StagesTab", "run 30");
        string screen = Play.Do("show");
        Assert.Contains(Play.T("ID_TUTORIAL_OUTGAME_1_TEXT_6"), screen);
        // InfoBoxWindow is the only button listed, and the stages toggle stays off, so the
        // tutorial blocks the rest of the menu.
        Assert.EndsWith("buttons: InfoBoxWindow", screen);
        Assert.False(Object.FindObjectOfType<TeamOverviewPanel>().StagesToggle.value);
        Play.Do("press InfoBoxWindow", "run 30");
        Assert.Contains(Play.T("ID_TUTORIAL_OUTGAME_1_TEXT_7"), Play.Do("show"));
        Play.Do("press InfoBoxWindow", "run 15");
        Assert.True(DataLoader.HasSavedData("TutorialOutTour2"));
    }

    [Fact]
    public void AfterTheFirstStageTheRankingTutorialEndsOnTheTeamFilterAndTheEnergyOneFollows()
    {
        Play.ToTour();
        // CurrentEtapeId 6 puts the player just past stage 5, which starts the ranking tutorial on
        // the next boot.
        Data.Player.CurrentEtapeId = 6;
        DataSaver.SavePlayer();
        Play.ToMainMenu(Play.Saves);
        Play.Do("click LeagueBronze", "run 250");
        Assert.Contains(Play.T("ID_TUTORIAL_OUTGAME_1_TEXT_13"), Play.Do("show"));
        Play.Do("press InfoBoxWindow", "run 30", "click RankingTab", "run 30");
        Assert.Contains(Play.T("ID_TUTORIAL_OUTGAME_1_TEXT_15"), Play.Do("show"));

        Play.Do("click Selection", "run 30");
        Assert.True(DataLoader.HasSavedData("TutorialOutTour5"));
        // The Selection filter leaves five active rows, the player's team, and saves the tutorial
        // as done.
        Assert.Equal(5, Object.FindObjectOfType<RankingList>().Ranks.Count(r => r.activeSelf));
        Play.Do("click TeamTab", "run 30");
        Assert.Contains(Play.T("ID_TUTORIAL_OUTGAME_1_TEXT_18"), Play.Do("show"));
    }

    [Fact]
    public void TheBackKeyGoesToTheMainMenuAndClosesTheBikePopupFirst()
    {
        Play.ToTour();
        Play.Do("key Escape", "run 250");
        Assert.Equal("OutTour", Play.Scene);

        Play.Do("click LeagueBronze", "run 250");
        Data.Player.Money = 10000;
        Play.ToBikes();
        // Escape with the buy popup open closes only the popup. The scene stays Tour.
        Play.Do("click WHEEL", "run 40", "click BuyButton", "run 5", "key Escape", "run 5");
        Assert.DoesNotContain("ConfirmBuyButton", Play.Do("show"));
        Assert.Equal("Tour", Play.Scene);
    }
}
