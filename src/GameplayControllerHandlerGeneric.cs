/*
 * Runs one race stage from setup to saved results. Start builds the map, AI, UI, the starting
 * peloton and the riders, snapshotting the rider list for later per-frame updates. Each unpaused
 * frame, Update re-sorts riders by forward position, then refreshes groups, messages, names,
 * riders and sounds, and advances the race clock. Once every rider has finished, it waits briefly
 * and runs StageFinished as a coroutine for progression, analytics, leaderboards and saving.
 * Shared race state lives on the GameplayController passed in as Adapter. Empty virtual methods
 * are hooks for derived handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// Responsible for the driving from gameplay flow (such as gameplay start, game loop, game pause, etc.) and also responsible for organizing cyclists. Should handle
/// results of persistency.
/// </summary>
public class GameplayControllerHandlerGeneric
{
    //additional components
    protected GameplayController Adapter;

    /// <summary>
    /// Makes sure StageFinished starts only once. EtapeFinishedTimer keeps counting below zero on
    /// later frames, so the timer alone would not stop it.
    /// </summary>
    private bool EtapeFinishedHandled = false;
    private bool _isPaused = false;
    /// <summary>
    /// Countdown in fast-forward-scaled seconds until the next group rebuild. It starts at 5, so
    /// groups are first recomputed about five seconds into the race.
    /// </summary>
    private float GroupsUpdateTimer = 5f;
    /// <summary>
    /// Delay in scaled seconds between every rider finishing and StageFinished starting. It counts
    /// down only after Adapter.EtapeFinished is set.
    /// </summary>
    private float EtapeFinishedTimer = 2f;
    private float _fastForwardingSpeed = 1f;
    /// <summary>
    /// Snapshot of Adapter.Cyclists taken once in Start. The per-frame sort reorders
    /// Adapter.Cyclists but not this array, so UpdateCyclists walks riders in a stable order.
    /// </summary>
    private Cyclist[] ArrayCyclists;
    /// <summary>
    /// Index where the last time-limited update pass ran out of budget. Start sets it to the last
    /// index, so the first pass begins at zero.
    /// </summary>
    private int lastUpdatedCyclistIndex;
    public float StartingProgress = 0f;
    /// <summary>
    /// Indexed by CyclistId - 1, with room for five riders per team. The size comes from the team
    /// dictionary at construction time, so ids must fall in 1..teamCount*5.
    /// </summary>
    protected Cyclist[] CyclistsOrderedById = new Cyclist[Singleton<GameDataManager>.Instance.TeamDataDictionary.Count * 5];



    /// <summary>
    /// Every per-frame and end-of-stage operation reads and writes race state through this
    /// controller. Some methods also reach it through GameplayController.Instance.
    /// </summary>
    public GameplayControllerHandlerGeneric(GameplayController proxy)
    {
        Adapter = proxy;
    }

    public virtual void Start()
    {
        // EndTime starts equal to StartTime, so GetCurrentRaceTime returns zero until Update
        // begins adding scaled frame time.
        Adapter.StartTime = Time.time;
        Adapter.EndTime = Time.time;

        Singleton<SoundManager>.Instance.LoadSounds("OutTour");

        //Setting assets quality
        Singleton<Controller>.Instance.SetupAssetsQuality();

        //Setting normal stages debug
        if (Singleton<GameDataManager>.Instance.Player.SelectedEtapeId == 0)
            Singleton<GameDataManager>.Instance.Player.SelectedEtapeId = 5;

        //Create map from selected stage      
        Adapter.Map = MapBuilder.CreateMap(Singleton<GameDataManager>.Instance.EtapeDataList[Singleton<GameDataManager>.Instance.Player.SelectedEtapeId - 1], Adapter.MapPrefab);
        // StartingProgress is public and rises from 0.08 to 0.8 in fixed steps as each setup step
        // completes.
        StartingProgress = 0.08f;

        Adapter.Map.ResetGates();
        StartingProgress = 0.16f;
        Singleton<AIManager>.Instance.Init();
        StartingProgress = 0.24f;
        //instantiate GameplayUI
        (GameObject.Instantiate(Adapter.GameplayUIPrefab) as GameObject).name = "GameplayUI";
        StartingProgress = 0.32f;

        //Create initial peloton
        Adapter.Groups.Add(new Group(GroupType.PELOTON));
        // The peloton must be Groups[0] before riders are created, because CreateCyclistObject
        // puts every rider into Groups[0].
        Adapter.Peloton = Adapter.Groups[0];
        StartingProgress = 0.4f;
        //Instantiate cyclists and cyclists data, teams and groups
        InstantiateCyclistsAndTeams();
        StartingProgress = 0.48f;
        //set camera cyclistFocus
        Adapter.GameCamera.SetCameraFollowedCyclist(Adapter.Cyclists[0], true);
        StartingProgress = 0.56f;
        StartingProgress = 0.64f;
        // Taking the snapshot after instantiation gives UpdateCyclists every rider created here.
        // Setting the last index to Length - 1 makes its first pass start at index 0.
        ArrayCyclists = Adapter.Cyclists.ToArray();
        lastUpdatedCyclistIndex = ArrayCyclists.Length - 1;
        StartingProgress = 0.72f;
        // Money is recorded before the stage so Quit can restore it when the player leaves
        // mid-stage.
        GameplayController.Instance.PlayerMoneyBeforeTheStage = Singleton<GameDataManager>.Instance.Player.Money;
        Singleton<FlurryStatistics>.Instance.SetEnergyLocks();
        StartingProgress = 0.8f;
    }

    public virtual void StartGame()
    {

        Singleton<SoundManager>.Instance.PlaySound("CHAMPS", false);
        Singleton<SoundManager>.Instance.PlayMusic("INGAME_MUSIC", true);

    }

    public virtual void Update()
    {

        // Race logic runs only while unpaused and before all riders finish. The finish countdown
        // below still runs once the stage has ended.
        if (!IsPaused() && !Adapter.EtapeFinished)
        {
            //Sort Cyclists
            Adapter.Cyclists = Adapter.Cyclists.OrderByDescending(c => c.transform.localPosition.x).ToList();
            Adapter.PlayerCyclists = Adapter.PlayerCyclists.OrderByDescending(c => c.transform.localPosition.x).ToList();

            UpdateGroups();
            UpdateVirtualYellowRanking(false);
            UpdateMessages();
            UpdateShownCyclistNames();
            UpdateCyclists();
            UpdateSounds();

            // The race clock advances by frame time times the fast-forward speed. For example, one
            // second at speed 2 adds two seconds.
            Adapter.EndTime += Time.deltaTime * Adapter.GetFastForwardingSpeed();
        }

        if (Adapter.EtapeFinished)
        {
            // deltaTime already includes Time.timeScale, so this delay stretches almost without
            // end while the game is paused.
            EtapeFinishedTimer -= Time.deltaTime;
            if (EtapeFinishedTimer <= 0f && !EtapeFinishedHandled)
            {
                EtapeFinishedHandled = true;
                // EtapeFinishedHandled is set before the coroutine starts, so later frames never
                // start it again.
                Coroutiner.StartCoroutine(StageFinished());
            }
        }
    }

    public virtual void LateUpdate()
    {
        UpdateCameraPosition();
    }

    public virtual void OnDestroy()
    {
    }

    public virtual Cyclist GetCyclistById(int id)
    {
        // Ids are 1-based. Id 1 reads slot 0. Only riders registered by CreateCyclistObject are
        // found; other slots hold null.
        return CyclistsOrderedById[id - 1];
    }

    public virtual float GetCurrentRaceTime()
    {
        // Scaled elapsed race time multiplied by the stage's multiplier. For example, 60 s elapsed
        // with a multiplier of 10 returns 600.
        return (Adapter.EndTime - Adapter.StartTime) * Adapter.Map.EtapeData.TimeFakingMultiplicator;
    }

    public virtual bool IsPaused()
    {
        return _isPaused;
    }

    public virtual void Pause(bool pause = true)
    {
        _isPaused = pause;
        if (_isPaused)
        {
            // Time scale is set to a tiny positive value. deltaTime-driven timers nearly stop, and
            // Update skips race logic while _isPaused is set.
            Time.timeScale = 0.0000001f;
            GameplayUI.Instance.PauseButtonSprite.spriteName = "play";
        }
        else
        {
            // Resuming always restores a time scale of 1, whatever it was before pausing.
            Time.timeScale = 1f;
            GameplayUI.Instance.PauseButtonSprite.spriteName = "pause";
        }
    }

    public virtual float GetFastForwardingSpeed()
    {
        return _fastForwardingSpeed;
    }

    public virtual void SetFastForwardingSpeed(float value)
    {
        // Clamps the speed to [1, 2]. For example, 3 becomes 2, 0.5 becomes 1 and 1.5 stays 1.5.
        // The label is refreshed only if the UI already exists.
        _fastForwardingSpeed = (value > 2f) ? 2f : (value < 1f) ? 1f : value;
        if (GameplayUI.Instance != null)
            GameplayUI.Instance.SetFastForwardingLabel(_fastForwardingSpeed);
    }

    #region other stuff

    /// <summary>
    /// If at least one parameter is not null, a message is added accordingly
    /// </summary>
    /// <param name="messageData"></param>
    /// <param name="gateData"></param>
    private bool FinishLineMessageAdded = false;
    /// <summary>
    /// Adds an info-box message for each non-null argument, in the order place message, distance
    /// message, gate. Once the finish-line gate message is shown, the flag blocks every later
    /// message for the stage.
    /// </summary>
    private void AddMessages(EtapeMessageData messageData, EtapeGateData gateData, EtapeMessageData stageDistanceMessage)
    {
        if (!FinishLineMessageAdded)
        {
            if (messageData != null)
            {
                switch (messageData.LocalizationTag)
                {
                    // Unknown tags fall through to default, so any place tag other than ENTERCITY
                    // shows the noticeable-point text with the place name.
                    case "SPCH_LAND_PLYR_PASSBYNOTICEABLEPOINT":
                    default:
                        GameplayUI.Instance.AddInfoBoxText(InfoSpeechesPriority.INFO_MESSAGE,
                            Localization.Localize("ID_TUTORIAL_INFO_BOX_TITLE"),
                            Localization.Localize("SPCH_LAND_PLYR_PASSBYNOTICEABLEPOINT").Replace("%s", messageData.Name.Replace(' ', Globals.GENERIC_TEXT_HARD_SPACE)));
                        break;

                    case "SPCH_LAND_PLYR_ENTERCITY":
                        GameplayUI.Instance.AddInfoBoxText(InfoSpeechesPriority.INFO_MESSAGE,
                            Localization.Localize("ID_TUTORIAL_INFO_BOX_TITLE"),
                            Localization.Localize("SPCH_LAND_PLYR_ENTERCITY").Replace("%s", messageData.Name.Replace(' ', Globals.GENERIC_TEXT_HARD_SPACE)));
                        break;
                }
            }

            if (stageDistanceMessage != null)
            {
                // Tags other than these four add nothing. UpdateMessages only builds these four.
                switch (stageDistanceMessage.LocalizationTag)
                {
                    case "ID_SPEECH_BOX_PLYR_HALFETAPE":
                        GameplayUI.Instance.AddInfoBoxText(InfoSpeechesPriority.INFO_MESSAGE,
                                                                Localization.Localize("ID_TUTORIAL_INFO_BOX_TITLE"),
                                                                Localization.Localize("ID_SPEECH_BOX_PLYR_HALFETAPE"));
                        break;

                    case "ID_SPEECH_BOX_PLYR_SEVENTYFIVECENTETAPE":
                        GameplayUI.Instance.AddInfoBoxText(InfoSpeechesPriority.INFO_MESSAGE,
                                                                Localization.Localize("ID_TUTORIAL_INFO_BOX_TITLE"),
                                                                Localization.Localize("ID_SPEECH_BOX_PLYR_SEVENTYFIVECENTETAPE"));
                        break;

                    case "ID_SPEECH_BOX_ALL_FINAL10KMETAPE":
                        GameplayUI.Instance.AddInfoBoxText(InfoSpeechesPriority.INFO_MESSAGE,
                                                                Localization.Localize("ID_TUTORIAL_INFO_BOX_TITLE"),
                                                                Localization.Localize("ID_SPEECH_BOX_ALL_FINAL10KMETAPE"));
                        break;

                    case "ID_SPEECH_BOX_ALL_FINALKMETAPE":
                        GameplayUI.Instance.AddInfoBoxText(InfoSpeechesPriority.INFO_MESSAGE,
                                                                Localization.Localize("ID_TUTORIAL_INFO_BOX_TITLE"),
                                                                Localization.Localize("ID_SPEECH_BOX_ALL_FINALKMETAPE"));
                        break;
                }
            }

            // Unlike the other two branches, this one also checks that the UI exists.
            if (gateData != null && GameplayUI.Instance != null)
            {
                switch (gateData.Type)
                {
                    case EtapeGateType.GATE_TYPE_INTERMEDIATE_SPRINT:
                        // Gate messages credit Cyclists[0], which after the per-frame sort is the
                        // rider furthest ahead when the gate tile is handled.
                        GameplayUI.Instance.AddInfoBoxText(InfoSpeechesPriority.IMPORTANT_INFO_MESSAGE,
                                                                Localization.Localize("ID_SPEECH_BOX_INTERMEDIATE_SPRINT_TITLE"),
                                                                Localization.Localize("ID_SPEECH_BOX_ALL_INTERMEDIARYWIN").Replace("%s",
                                                                Adapter.Cyclists[0].data.FullName.Replace(' ', Globals.GENERIC_TEXT_HARD_SPACE)));
                        break;

                    case EtapeGateType.GATE_TYPE_POLKA_HC:
                    case EtapeGateType.GATE_TYPE_POLKA_1:
                    case EtapeGateType.GATE_TYPE_POLKA_2:
                    case EtapeGateType.GATE_TYPE_POLKA_3:
                    case EtapeGateType.GATE_TYPE_POLKA_4:
                        GameplayUI.Instance.AddInfoBoxText(InfoSpeechesPriority.IMPORTANT_INFO_MESSAGE,
                                                                Localization.Localize("ID_TUTORIAL_INFO_BOX_TITLE"),
                                                                string.Format(Localization.Localize("ID_SPEECH_BOX_ALL_FIRSTRIDERSDOWN"),
                                                                gateData.Name, Adapter.Cyclists[0].data.FullName.Replace(' ', Globals.GENERIC_TEXT_HARD_SPACE)));
                        break;

                    case EtapeGateType.GATE_TYPE_FINISH_LINE:
                        GameplayUI.Instance.AddInfoBoxText(InfoSpeechesPriority.IMPORTANT_INFO_MESSAGE,
                                                                Localization.Localize("ID_TUTORIAL_INFO_BOX_TITLE"),
                                                                Localization.Localize("ID_SPEECH_BOX_ALL_RACEWIN").Replace("%s",
                                                                Adapter.Cyclists[0].data.FullName.Replace(' ', Globals.GENERIC_TEXT_HARD_SPACE)));
                        // Setting this flag suppresses every message after the win announcement,
                        // including ones for tiles still left in this frame's loop.
                        FinishLineMessageAdded = true;
                        break;

                    case EtapeGateType.GATE_TYPE_START_LINE:

                        string messageToAdd = string.Empty;
                        // Time trials use a short fixed intro. Other stages build an intro from
                        // stage number, start city, distance, terrain and stage type.
                        if (Adapter.IsTimeTrial)
                        {
                            messageToAdd = Localization.Localize("ID_SPEECH_BOX_ALL_ETAPE_TIMETRIAL").Replace("%s", Localization.Localize("ID_ETAPETYPE_TIMETRIAL_SOLO"));
                        }
                        else
                        {
                            string terrain = string.Empty;

                            switch (Adapter.Map.EtapeData.FinishType)
                            {
                                // Terrain defaults to flat for any finish type not listed.
                                case EtapeFinishType.ETAPE_FINISH_FLAT:
                                default:
                                    terrain = Localization.Localize("ID_ETAPE_DETAILS_FLAT");
                                    break;
                                case EtapeFinishType.ETAPE_FINISH_MEDIUM_MOUNTAIN:
                                    terrain = Localization.Localize("ID_ETAPE_DETAILS_BUMPY");
                                    break;
                                case EtapeFinishType.ETAPE_FINISH_HIGH_MOUNTAIN:
                                    terrain = Localization.Localize("ID_ETAPE_DETAILS_MOUNTAIN");
                                    break;
                            }

                            // Stage tour id 5 always uses the pavement terrain text, whatever its
                            // finish type.
                            if (Adapter.Map.EtapeData.EtapeTourId == 5)
                            {
                                terrain = Localization.Localize("ID_ETAPE_DETAILS_PAVEMENT");

                            }
                            else if (Adapter.IsTimeTrial)
                            {
                                terrain = Localization.Localize("ID_ETAPE_DETAILS_TIME_TRIAL");
                            }

                            messageToAdd = string.Format(Localization.Localize("ID_SPEECH_BOX_ALL_ETAPEINTROINFOS"),
                                Adapter.Map.EtapeData.EtapeTourId.ToString(),
                                Adapter.Map.EtapeData.StartCity.Replace(' ', Globals.GENERIC_TEXT_HARD_SPACE),
                                Helpers.KilometersInMilesIfNecessary(Adapter.Map.EtapeData.DistanceKM).ToString("0."),
                                terrain, Localization.Localize("ID_ETAPETYPE_REGULAR"));
                        }
                        GameplayUI.Instance.AddInfoBoxText(InfoSpeechesPriority.INFO_MESSAGE,
                                                                Localization.Localize("ID_TUTORIAL_INFO_BOX_TITLE"),
                                                                messageToAdd);
                        break;

                    case EtapeGateType.GATE_TYPE_RESTOCK:
                        string messageText = string.Empty;

                        Cyclist playerCyclist = Adapter.Cyclists[0];

                        // If the race leader is a player rider, the restock text names that rider.
                        // Otherwise the feed-zone text shows the gate name, or nothing if it is
                        // null.
                        if (playerCyclist is CyclistPlayer)
                        {
                            messageText = Localization.Localize("ID_SPEECH_BOX_RESTOCK_DESC").Replace("%s", playerCyclist.data.FullName.Replace(' ', Globals.GENERIC_TEXT_HARD_SPACE));
                        }
                        else
                        {
                            messageText = Localization.Localize("ID_SPEECH_BOX_ALL_FEEDZONE").Replace("%s", (gateData.Name != null) ? gateData.Name.Replace(' ', Globals.GENERIC_TEXT_HARD_SPACE) : string.Empty);
                        }

                        GameplayUI.Instance.AddInfoBoxText(InfoSpeechesPriority.INFO_MESSAGE,
                                                                Localization.Localize("ID_SPEECH_BOX_RESTOCK_TITLE"),
                                                                messageText);
                        break;
                }
            }
        }
    }
    #endregion

    #region cyclists instantiation
    /// <summary>
    /// Builds a rider with no scene object and marks it IsFake. It is not added to groups,
    /// Adapter.Cyclists or the id table. Player-team riders are still added to PlayerCyclists and
    /// can become PlayerLeader.
    /// </summary>
    protected Cyclist CreateInactiveCyclistObject(CyclistData cyclistData)
    {
        Cyclist cyclist = null;

        if (cyclistData.TeamId == Singleton<GameDataManager>.Instance.Player.Team.TeamId)
        {
            cyclist = new CyclistPlayer();
            cyclist.IsFake = true;
            Adapter.PlayerCyclists.Add(cyclist);
            // A leader replaces PlayerLeader. A non-leader keeps the current value, so with
            // several leaders the last one wins.
            Adapter.PlayerLeader = (cyclistData.IsLeader) ? cyclist : Adapter.PlayerLeader;
        }
        else
        {
            cyclist = new CyclistNPC();
            cyclist.IsFake = true;
        }

        cyclist.data = cyclistData;

        return cyclist;
    }

    /// <summary>
    /// Instantiate the cyclist object, set it's parent and chooses the appropriate subclass
    /// </summary>
    /// <param name="cyclistData"></param>
    /// <param name="cyclistsParent"></param>
    protected Cyclist CreateCyclistObject(CyclistData cyclistData, GameObject cyclistsParent)
    {
        GameObject cyclistObject = GameObject.Instantiate(Adapter.CyclistPrefab) as GameObject;

        cyclistObject.name = "Cyclist - (" + cyclistData.TeamData.ShortName + ") - " + cyclistData.FullName;
        // Riders are parented under the given object, so their transform.localPosition.x, which
        // the per-frame sort uses, is relative to that parent.
        cyclistObject.transform.parent = cyclistsParent.transform;

        Cyclist cyclist = null;
        if (cyclistData.TeamId == Singleton<GameDataManager>.Instance.Player.Team.TeamId)
        {
            // The added component type decides player or AI behavior. Only player-team riders go
            // into PlayerCyclists.
            cyclist = cyclistObject.AddComponent<CyclistPlayer>();
            Adapter.PlayerCyclists.Add(cyclist);
            Adapter.PlayerLeader = (cyclistData.IsLeader) ? cyclist : Adapter.PlayerLeader;
        }
        else
        {
            cyclist = cyclistObject.AddComponent<CyclistNPC>();
        }

        cyclist.data = cyclistData;

        // Every rider starts in the peloton, which Start creates as Groups[0] before calling
        // InstantiateCyclistsAndTeams.
        cyclist.Group = Adapter.Groups[0]; //peloton
        Adapter.Groups[0].Cyclists.Add(cyclist);
        Adapter.Cyclists.Add(cyclist);

        // Registers the rider for GetCyclistById. CyclistId must lie within the array bounds set
        // at construction.
        CyclistsOrderedById[cyclist.data.CyclistId - 1] = cyclist;

        return cyclist;
    }
    #endregion

    protected void HandleSingleCyclistChallenges(CyclistData cyclistData, int yellowIndex, int polkaIndex, int greenIndex, int whiteIndex, int stageIndex)
    {
        // Tutorial stages never update challenge progress.
        if (!Adapter.IsTutorial)
        {
            Singleton<ChallengeManager>.Instance.CheckChallengesRelatedToFinishingStage(cyclistData, yellowIndex, polkaIndex, greenIndex, whiteIndex, stageIndex);
        }
    }

    /// <summary>
    /// Per-frame budget in real seconds before later riders receive shouldBreak = true.
    /// </summary>
    float maximumCyclistUpdateTime = 0.015f;
    /// <summary>
    /// Iterates properly through the cyclist array, and  limits the time budged
    /// </summary>
    protected virtual void UpdateCyclists()
    {
        if (!Adapter.EtapeFinished)
        {
            List<Group> groups = GameplayController.Instance.Groups;
            // Lane info for every group is refreshed before any rider updates in this frame.
            for(int index = 0; index < groups.Count; index++)
            {
                groups[index].UpdateLaneInfo();
            }

            // realtimeSinceStartup is unaffected by timeScale, so the budget measures real CPU
            // time, even when fast-forwarding.
            float currentTime = Time.realtimeSinceStartup;

            // The pass starts right after the rider where the last pass ran over budget and wraps
            // around to end on that rider. Every rider is updated exactly once per frame.
            int start = (lastUpdatedCyclistIndex == ArrayCyclists.Length - 1) ? 0 : (lastUpdatedCyclistIndex + 1);
            int end = lastUpdatedCyclistIndex;

            bool shouldBreak = false;
            bool first = true;
            int cyclistCounter = 0;
            // Example with 5 riders and last index 2: start 3 and end 2 visit 3, 4, then wrap to
            // 0, 1, 2, and stop at 3. With last index 4: 0 through 4, then stop at 5.
            for (int i = start; !(i == end + 1 && !first); ++i)
            {
                cyclistCounter++;
                first = false;
                Cyclist cyclist = ArrayCyclists[i];
                // The rider that exceeds the budget was still updated with false. Only riders
                // after it get true, and the next frame starts with them.
                cyclist.UpdateCyclist(shouldBreak);
                if (!shouldBreak)
                {
                    float timeDiff = Time.realtimeSinceStartup - currentTime;
                    if (timeDiff >= maximumCyclistUpdateTime)
                    {
                        // If no rider exceeds the budget, this index keeps its old value and the
                        // next frame uses the same rotation.
                        lastUpdatedCyclistIndex = i;
                        shouldBreak = true;
                    }
                }

                // Wrapping is needed only when the pass did not start at 0, which happens exactly
                // when end is below the last index. Setting -1 makes the increment land on 0.
                if (i == ArrayCyclists.Length - 1 && end < ArrayCyclists.Length - 1)
                {
                    i = -1;
                }
            }

            // The stage ends only when every rider in Adapter.Cyclists reports Finished. The loop
            // stops at the first unfinished rider.
            bool isFinished = true;
            foreach (Cyclist c in Adapter.Cyclists)
            {
                isFinished = (c.Finished && isFinished);
                if (!isFinished)
                    break;
            }

            if (isFinished)
            {
                Adapter.EtapeFinished = true;
            }
        }
    }

    /// <summary>
    /// Get the teamData, cyclistData and populates them while creating the cyclists objects.
    /// Handles the (just instantiated) cyclist objects after the are created.
    /// Calls the Peloton class to order the cyclists acording to the predefined formations
    /// </summary>
    protected virtual void InstantiateCyclistsAndTeams()
    {

    }

    /// <summary>
    /// Sets the cyclists position where they will start the race.
    /// </summary>
    protected virtual void SetStartPositionOfCyclists()
    {

    }

    protected virtual void UpdateShownCyclistNames()
    {

    }

    protected virtual void UpdateCameraPosition()
    {
        // Called from LateUpdate, so the camera moves after all riders have moved this frame.
        Adapter.GameCamera.Update();
    }

    protected virtual void UpdateGroups()
    {
        //Updating the groups consumes too much CPU
        GroupsUpdateTimer -= Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed();
        if (GroupsUpdateTimer <= 0)
        {
            GroupsUpdateTimer = 5;
            // The rebuild replaces the group list, so the peloton reference is found again below.
            Adapter.Groups = GroupManager.UpdateGroups(Adapter.Groups, Adapter.Cyclists);

            // Peloton becomes the first group of type PELOTON, or null if no group has that type.
            Adapter.Peloton = null;
            foreach (Group group in Adapter.Groups)
            {
                if (group.Type == GroupType.PELOTON)
                {
                    Adapter.Peloton = group;
                    break;
                }
            }

            GameplayUI.Instance.InGameHUD.Minimap.UpdateGroups();
        }
    }

    protected virtual void UpdateVirtualYellowRanking(bool force)
    {
    }

    protected virtual void UpdateMessages()
    {
        // Without the UI no messages are produced, and the handled-tile counters stay put, so the
        // skipped tiles are handled once the UI exists.
        if (GameplayUI.Instance == null)
            return;

        //normal messages
        int firstTile = Adapter.Map.GetRoadTile(Adapter.Cyclists[0].Position.x);
        // Each road tile the leader has passed since the last frame is handled once. Tiles skipped
        // in a fast frame are still visited in order.
        for (int i = LastHandledMessagesTileForFirstCyclist; i < firstTile; i++)
        {
            EtapeGateData nextGate = Adapter.Map.GetGate(i);

            EtapeMessageData distanceMessage = null;
            // Half- and three-quarter-distance messages sit at truncated tile indices. For
            // example, with 201 tiles they land on tiles 100 and 150.
            if (i == (int)(Adapter.Map.LengthInTiles * 0.5f))
            {
                distanceMessage = ScriptableObject.CreateInstance<EtapeMessageData>();
                distanceMessage.LocalizationTag = "ID_SPEECH_BOX_PLYR_HALFETAPE";
            }
            else if (i == (int)(Adapter.Map.LengthInTiles * 0.75f))
            {
                distanceMessage = ScriptableObject.CreateInstance<EtapeMessageData>();
                distanceMessage.LocalizationTag = "ID_SPEECH_BOX_PLYR_SEVENTYFIVECENTETAPE";
            }
            else if (Adapter.Map.SceneDistanceInKmOrMiles(Adapter.Map.GetTileDistance(i)) < Helpers.KilometersInMilesIfNecessary(Adapter.Map.EtapeData.DistanceKM) - 10f
                && Adapter.Map.SceneDistanceInKmOrMiles(Adapter.Map.GetTileDistance(i + 1)) >= Helpers.KilometersInMilesIfNecessary(Adapter.Map.EtapeData.DistanceKM) - 10f)
            {
                distanceMessage = ScriptableObject.CreateInstance<EtapeMessageData>();
                distanceMessage.LocalizationTag = "ID_SPEECH_BOX_ALL_FINAL10KMETAPE";
            }
            else if (Adapter.Map.SceneDistanceInKmOrMiles(Adapter.Map.GetTileDistance(i)) < Helpers.KilometersInMilesIfNecessary(Adapter.Map.EtapeData.DistanceKM) - 1f
                && Adapter.Map.SceneDistanceInKmOrMiles(Adapter.Map.GetTileDistance(i + 1)) >= Helpers.KilometersInMilesIfNecessary(Adapter.Map.EtapeData.DistanceKM) - 1f)
            {
                distanceMessage = ScriptableObject.CreateInstance<EtapeMessageData>();
                distanceMessage.LocalizationTag = "ID_SPEECH_BOX_ALL_FINALKMETAPE";
            }

            AddMessages(null, nextGate, distanceMessage);
        }
        // Saving the leader's tile here keeps the next frame from repeating these tiles. Both
        // counters start at 0, so the first frame also covers tile 0.
        LastHandledMessagesTileForFirstCyclist = firstTile;

        //player messages
        int playerTile = Adapter.Map.GetRoadTile(Adapter.PlayerCyclists[0].Position.x);
        for (int i = LastHandledMessagesTileForPlayerFirstCyclist; i < playerTile; i++)
        {
            EtapeMessageData messageData = Adapter.Map.GetMessage(i);

            AddMessages(messageData, null, null);
        }
        LastHandledMessagesTileForPlayerFirstCyclist = playerTile;
    }

    protected virtual void UpdateSounds()
    {
    }

    protected virtual void SetSceneToLoadAfterStageFinished()
    {

    }

    private int LastHandledMessagesTileForFirstCyclist = 0;
    private int LastHandledMessagesTileForPlayerFirstCyclist = 0;
    /// <summary>
    /// Runs across several frames, yielding between heavy steps: progression and league unlock,
    /// optional AI bookkeeping, end ranking UI, end-of-stage hooks, analytics, leaderboards, then
    /// saving cyclists, stage and player in that order.
    /// </summary>
    protected virtual IEnumerator StageFinished()
    {
        //Correct player's current etape on the right place
        if (Adapter.Map.EtapeData.EtapeId == Singleton<GameDataManager>.Instance.Player.CurrentEtapeId
            && Singleton<GameDataManager>.Instance.Player.SelectedEtapeId == Singleton<GameDataManager>.Instance.Player.CurrentEtapeId)
        {
            // The current stage advances only when the finished stage is both the player's current
            // one and the selected one. Replaying an earlier stage does not advance it.
            Singleton<GameDataManager>.Instance.Player.CurrentEtapeId++;
        }
        // CurrentEtapeId minus 5 equal to the number of normal stages means the tour is complete.
        // The next league category, found by adding 1 to the enum value, is unlocked unless the
        // player is already in GOLD.
        if (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 5 == Singleton<GameDataManager>.Instance.GetNumberOfNormalEtapes()
            && Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory != LeagueCategory.GOLD
            && !Singleton<GameDataManager>.Instance.Player.UnlockedLeagues[(LeagueCategory)((int)Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory + 1)])
        {
            Singleton<GameDataManager>.Instance.Player.UnlockedLeagues[(LeagueCategory)((int)Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory + 1)] = true;
        }

        if (DeviceHelper.ShouldOptimizePerformance())
        {
            // On devices flagged for performance, inactive riders of AI teams get computed values
            // and their stage-finished handling here.
            List<Team> allTeams = GameplayController.Instance.Teams;
            foreach (Team t in allTeams)
            {
                if (t.data.TeamId != Singleton<GameDataManager>.Instance.Player.Team.TeamId)
                {
                    t.CalculateValuesForInactives();
                    foreach (Cyclist c in t.InactiveCyclists)
                    {
                        c.StageFinished();
                    }
                }
            }
            yield return null;
        }

        GameplayUI.Instance.ShowEndRanking();
        yield return null;

        // These hooks run after the end ranking is shown. Derived handlers fill in jerseys,
        // objectives and challenges. Energy is reset in this class.
        HandlingCyclistJerseys();
        HandlingEnergyAtStateEnd();
        HandlingTourObjectives();
        HandlingChallenges();

        //Calculate stage Stats 
        Singleton<FlurryStatistics>.Instance.StagesPlayed++;
        Singleton<FlurryStatistics>.Instance.StagesPlayedThisSession++;
        Singleton<FlurryStatistics>.Instance.AddedEnergyToCyclist = false;
        Singleton<FlurryStatistics>.Instance.SetLastStageBest();

        Dictionary<string, string> param = new Dictionary<string, string>();

        // Slots 0 to 6 sum the heartbeat-zone times and slots 7 and up sum the energy-band times
        // across all player riders. Every share below is divided by slot 6.
        float[] timesSum = new float[12];

        foreach (CyclistPlayer cyclistPlayer in Adapter.PlayerCyclists)
        {
            for (int i = 0; i < cyclistPlayer.riderTimeOnDifferentHeartbeats.Length; i++)
            {
                timesSum[i] += cyclistPlayer.riderTimeOnDifferentHeartbeats[i];
            }

            for (int i = 0; i < cyclistPlayer.riderTimeOnDifferentEnergy.Length; i++)
            {
                timesSum[i + 7] += cyclistPlayer.riderTimeOnDifferentEnergy[i];
            }
        }

        param.Add("green", (timesSum[5] / timesSum[6]).ToString("0.00"));
        param.Add("yellow", (timesSum[4] / timesSum[6]).ToString("0.00"));
        param.Add("orange", (timesSum[3] / timesSum[6]).ToString("0.00"));
        param.Add("red", (timesSum[2] / timesSum[6]).ToString("0.00"));
        param.Add("pink", (timesSum[1] / timesSum[6]).ToString("0.00"));
        param.Add("purple", (timesSum[0] / timesSum[6]).ToString("0.00"));

        FlurryHelper.LogEvent("cardio_status", param);

        param.Clear();
        param.Add("81-100", (timesSum[7] / timesSum[6]).ToString("0.00"));
        param.Add("61-80", (timesSum[8] / timesSum[6]).ToString("0.00"));
        param.Add("41-60", (timesSum[9] / timesSum[6]).ToString("0.00"));
        param.Add("21-40", (timesSum[10] / timesSum[6]).ToString("0.00"));
        param.Add("0-20", (timesSum[11] / timesSum[6]).ToString("0.00"));

        FlurryHelper.LogEvent("energy_status", param);

        param.Clear();
        param.Add("energy_used", Singleton<FlurryStatistics>.Instance.GetEnergyConsumption().ToString());
        param.Add("food_used", Singleton<FlurryStatistics>.Instance.FoodUsed.ToString());
        // CurrentEtapeId has already been advanced above, so minus 6 indexes the stage just played
        // when it advanced.
        param.Add("info_time", Singleton<FlurryStatistics>.Instance.InfoTimes[Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 6].ToString("0"));
        param.Add("jerseys_owned", Singleton<FlurryStatistics>.Instance.GetJerseysMatrix());
        param.Add("upgrade_lvl_sum", Singleton<GameDataManager>.Instance.Bike.GetSumOfAllLevels().ToString());
        param.Add("water_used", Singleton<FlurryStatistics>.Instance.WaterBottlesUsed.ToString());
        param.Add("challenges_acquired", Singleton<FlurryStatistics>.Instance.StageChallengesAcquired.ToString());
        param.Add("objectives_acquired", Singleton<FlurryStatistics>.Instance.StageObjectivesAcquired.ToString());

        // The event name is built from the first letter of the league name and the stage number.
        // For example, GOLD with CurrentEtapeId 8 gives "tourGstage3_finished".
        FlurryHelper.LogEvent("tour"
            + Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory.ToString()[0]
            + "stage"
            + (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 5).ToString()
            + "_finished", param);

        if (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 5 == Singleton<GameDataManager>.Instance.GetNumberOfNormalEtapes())
        {
            param.Clear();
            param.Add("challenges_acquired", Singleton<FlurryStatistics>.Instance.TourChallengesAcquired.ToString());
            param.Add("objectives_acquired", Singleton<FlurryStatistics>.Instance.TourObjectivesAcquired.ToString());

            // The first-tour event is logged only once and receives only the two acquired
            // counters. The bike levels and jerseys are added to the same dictionary afterward for
            // tour_finish.
            if (!Singleton<FlurryStatistics>.Instance.FirstTourFinished)
            {
                FlurryHelper.LogEvent("tour_finish_first", param);
                Singleton<FlurryStatistics>.Instance.FirstTourFinished = true;
            }

            param.Add("upgrade_lvl_frames", Singleton<GameDataManager>.Instance.Bike.GetCurrentLevel(BikePartType.FRAME).ToString());
            param.Add("upgrade_lvl_handlebars", Singleton<GameDataManager>.Instance.Bike.GetCurrentLevel(BikePartType.HANDLEBAR).ToString());
            param.Add("upgrade_lvl_pedals", Singleton<GameDataManager>.Instance.Bike.GetCurrentLevel(BikePartType.PEDAL).ToString());
            param.Add("upgrade_lvl_shifters", Singleton<GameDataManager>.Instance.Bike.GetCurrentLevel(BikePartType.SHIFTER).ToString());
            param.Add("upgrade_lvl_wheels", Singleton<GameDataManager>.Instance.Bike.GetCurrentLevel(BikePartType.WHEEL).ToString());
            param.Add("jerseys_owned", Singleton<FlurryStatistics>.Instance.GetJerseysMatrix());
            FlurryHelper.LogEvent("tour_finish", param);
            Singleton<FlurryStatistics>.Instance.TourChallengesAcquired = 0;
            Singleton<FlurryStatistics>.Instance.TourObjectivesAcquired = 0;
        }

        Singleton<FlurryStatistics>.Instance.ResetInfoTimes();

        HandlingSocial();
        yield return null;

        //Save Stage Data
        bool resetTour = Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 5 == Singleton<GameDataManager>.Instance.GetNumberOfNormalEtapes() ? true : false;
        DataSaver.SaveCyclists(resetTour); //in case of a tour end, it should create next tour skeleton and update last tour progress in one call
        yield return null;

        DataSaver.SaveEtape(Adapter.Map.EtapeData);
        yield return null;

        DataSaver.SavePlayer(resetTour);
        yield return null;
    }

    public virtual void Quit()
    {
        // Leaving a stage reloads challenge and objective progress from saved data, and the money
        // snapshot from Start replaces any money earned during the stage.
        DataLoader.LoadAchievedChallenges();
        DataLoader.LoadChallengesAdditionalData();
        DataLoader.LoadPlayerObjectiveAchieved(Singleton<TourObjectivesManager>.Instance.ObjectivesList);

        Singleton<GameDataManager>.Instance.Player.Money = GameplayController.Instance.PlayerMoneyBeforeTheStage;
        Singleton<NotificationManager>.Instance.ClearNotificationQueue();

        // Unpausing first puts the time scale back to 1 before the next scene loads.
        GameplayController.Instance.Pause(false);
        SetSceneToLoadAfterStageFinished();
        Singleton<SoundManager>.Instance.StopAllMusics();
        SceneRedirector.LoadScene("Loading");
    }

    protected virtual void HandlingCyclistJerseys()
    {
    }

    protected virtual void HandlingEnergyAtStateEnd()
    {
        //Reset Energy Points to begin new stage full of energy
        Singleton<GameDataManager>.Instance.Player.EnergyPointsAvailable = 12;

        //npc team energyBar reset
        foreach (TeamData td in Singleton<GameDataManager>.Instance.TeamDataDictionary.Values)
        {
            if (td.TeamId != Singleton<GameDataManager>.Instance.Player.Team.TeamId)
                GameDataManager.AutoAssignCyclistEnergy(td, 12);
        }
    }

    protected virtual void HandlingTourObjectives()
    {

    }

    protected virtual void HandlingChallenges()
    {
    }

    private void HandlingSocial()
    {
        if (!Adapter.IsTutorial)
        {
            float yellowTimeToSend = float.MaxValue;

            //Calculating player points
            float points = Singleton<GameDataManager>.Instance.Player.Team.CyclistsDataList.OrderByDescending(c => c.GreenPoints).ToList()[0].GreenPoints;
            float polkaPoints = Singleton<GameDataManager>.Instance.Player.Team.CyclistsDataList.OrderByDescending(c => c.PolkaPoints).ToList()[0].PolkaPoints;

            foreach (CyclistData cd in Singleton<GameDataManager>.Instance.Player.Team.CyclistsDataList)
            {
                // Each player rider's finishing time is read from the finishing line's times at
                // the index of their id in its ranking. The lowest is kept.
                float cur = Adapter.Map.FinishingLine.Data.CyclistsTime[Adapter.Map.FinishingLine.Data.Ranking.IndexOf(cd.CyclistId)];
                if (yellowTimeToSend > cur)
                {
                    yellowTimeToSend = cur;
                }
            }

            // Times are sent in milliseconds. For example, 10800 s becomes 10,800,000. A value
            // left at float.MaxValue is not reported.
            yellowTimeToSend *= 1000;

            if (yellowTimeToSend > 0 && yellowTimeToSend < float.MaxValue)
            {

                Singleton<SocialManager>.Instance.ReportLeaderboardScore((long)(yellowTimeToSend), JerseyType.UNKNOWN, Adapter.Map.EtapeData.EtapeTourId);
            }

            if (points > 0)
            {
                Singleton<SocialManager>.Instance.ReportLeaderboardScore((long)(points), JerseyType.GREEN);
            }

            if (polkaPoints > 0)
            {
                Singleton<SocialManager>.Instance.ReportLeaderboardScore((long)(polkaPoints), JerseyType.POLKA);
            }

            // Total-time scores are reported only on the stage whose tour id equals the number of
            // normal stages.
            if (Adapter.Map.EtapeData.EtapeTourId == Singleton<GameDataManager>.Instance.GetNumberOfNormalEtapes())
            {
                // The team's best total time, and the sum of all its riders' total times.
                float bestTotalTime = Singleton<GameDataManager>.Instance.Player.Team.CyclistsDataList.OrderBy(c => c.TotalTime).ToList()[0].TotalTime;
                float teamTotalTime = 0;

                foreach (CyclistData cd in Singleton<GameDataManager>.Instance.Player.Team.CyclistsDataList)
                {
                    teamTotalTime += cd.TotalTime;
                }

                // Both totals are converted to milliseconds before being sent, and only positive
                // values are reported.
                bestTotalTime *= 1000;
                teamTotalTime *= 1000;

                if (bestTotalTime > 0)
                {
                    Singleton<SocialManager>.Instance.ReportLeaderboardScore((long)(bestTotalTime), JerseyType.YELLOW);
                }

                if (teamTotalTime > 0)
                {
                    Singleton<SocialManager>.Instance.ReportLeaderboardScore((long)(teamTotalTime), JerseyType.TEAM);
                }
            }
        }
    }
    #region timers
    private float[] timeGetRoad = new float[] { 100, 0, 100, 0, 0, 0 };
    private float[] timePhysics = new float[] { 100, 0, 100, 0, 0, 0 };
    private float[] timeLanes = new float[] { 100, 0, 100, 0, 0, 0 };
    private float[] timeState = new float[] { 100, 0, 100, 0, 0, 0 };
    private float[] timeGates = new float[] { 100, 0, 100, 0, 0, 0 };
    private float[] timeWater = new float[] { 100, 0, 100, 0, 0, 0 };
    private float[] timeTrail = new float[] { 100, 0, 100, 0, 0, 0 };
    private float[] timeAnimation = new float[] { 100, 0, 100, 0, 0, 0 };
    private float[] timeHeartbeat = new float[] { 100, 0, 100, 0, 0, 0 };

    private int[] countAvg = new int[] { 0, 0 };
    private float controlTime = 0;
    private int countTotal = 0;
    private float[] timeTotal = new float[] { 100, 0, 0 };
    #endregion
}
