/*
 * Holds the player's bike as five part sections. Each section has a list of BikePart upgrades in
 * level order and a current level index. AddPart builds the lists and the MAX_ totals.
 * IncreaseLevel, FullUpgrade, SetCurrentLevels, LoadFromJson and Reset move the levels, and each
 * of them refreshes the stamina, speed, cardio and strength sums behind the read-only properties.
 * Levels are stored 0-based, but every public level query returns them 1-based. Level changes also
 * report challenge flags, and IncreaseLevel also sends analytics events, through singletons;
 * purchase checks compare the next part's price with the player's money.
 */
using System;

using System.Collections;

using System.Collections.Generic;

using UnityEngine;





public class BikeData : ScriptableObject

{

    /// <summary>
    /// Number of part sections. Loops cast 0..4 to BikePartType, so the enum's first five values
    /// must line up with these section indexes.
    /// </summary>
    public const int NUM_SECTIONS = 5;

    /// <summary>
    /// Percent taken off the summed price in GetFullUpgradeValue.
    /// </summary>
    public const int FULL_UPGRADE_DISCOUNT = 25;



    // the maximum parts statuses controlled by script
    public int MAX_STAMINA;
    public int MAX_SPEED;

    public int MAX_CARDIO;

    public int MAX_STRENGHT;

    /// <summary>
    /// Sum of the four MAX_ values, recomputed on each AddPart; GetQuantStars divides by it.
    /// </summary>
    public int MAX_TOTAL;



    private int _stamina;
    private int _speed;

    private int _cardio;

    private int _strenght;

    private int _total;

    /// <summary>
    /// For each section, the 0-based index of the installed part in that section's list; 0 means
    /// the first, basic part.
    /// </summary>
    private int[] _currentLevel;

    /// <summary>
    /// One list per section, kept in the order AddPart received the parts, so a part's list index
    /// is its level minus one.
    /// </summary>
    private List<BikePart>[] _parts;



    /// <summary>
    /// Allocates the per-section arrays so that AddPart and the level setters can index any section
    /// straight away.
    /// </summary>
    public BikeData()

    {

        _currentLevel = new int[NUM_SECTIONS];

        _parts = new List<BikePart>[NUM_SECTIONS];

        for (int i = 0; i < NUM_SECTIONS; i++)
        {
            _parts[i] = new List<BikePart>();
        }

    }

    // statuses read only

    public int Stamina { get { return _stamina; } }

    public int Speed { get { return _speed; } }

    public int Cardio { get { return _cardio; } }

    public int Strenght { get { return _strenght; } }



    // basic bike statuses read only

    private static int _basicBikeStamina = -1;

    /// <summary>
    /// Sum of the stamina of each section's first part. It is computed on first read and kept in a
    /// static field, so every instance shares it and later AddPart calls do not change it; -1 marks
    /// it as not yet computed. Reading it before every section has a part throws an out-of-range
    /// error from the list indexer.
    /// </summary>
    public int BasicBikeStamina
    {
        get
        {
            if (_basicBikeStamina < 0f)
            {
                _basicBikeStamina = _parts[(int)BikePartType.FRAME][0].Stamina +
                    _parts[(int)BikePartType.HANDLEBAR][0].Stamina +
                    _parts[(int)BikePartType.PEDAL][0].Stamina +
                    _parts[(int)BikePartType.WHEEL][0].Stamina +
                    _parts[(int)BikePartType.SHIFTER][0].Stamina;
            }

            return _basicBikeStamina;
        }
    }

    private static int _basicBikeSpeed = -1;

    /// <summary>
    /// Same lazy static sum as BasicBikeStamina, taken over the first parts' speed.
    /// </summary>
    public int BasicBikeSpeed
    {
        get
        {
            if (_basicBikeSpeed < 0f)
            {
                _basicBikeSpeed = _parts[(int)BikePartType.FRAME][0].Speed +
                    _parts[(int)BikePartType.HANDLEBAR][0].Speed +
                    _parts[(int)BikePartType.PEDAL][0].Speed +
                    _parts[(int)BikePartType.WHEEL][0].Speed +
                    _parts[(int)BikePartType.SHIFTER][0].Speed;
            }

            return _basicBikeSpeed;
        }
    }

    private static int _basicBikeCardio = -1;

    /// <summary>
    /// Same lazy static sum as BasicBikeStamina, taken over the first parts' cardio.
    /// </summary>
    public int BasicBikeCardio
    {
        get
        {
            if (_basicBikeCardio < 0f)
            {
                _basicBikeCardio = _parts[(int)BikePartType.FRAME][0].Cardio +
                    _parts[(int)BikePartType.HANDLEBAR][0].Cardio +
                    _parts[(int)BikePartType.PEDAL][0].Cardio +
                    _parts[(int)BikePartType.WHEEL][0].Cardio +
                    _parts[(int)BikePartType.SHIFTER][0].Cardio;
            }

            return _basicBikeCardio;
        }
    }

    private static int _basicBikeStrenght = -1;

    /// <summary>
    /// Same lazy static sum as BasicBikeStamina, taken over the first parts' strength.
    /// </summary>
    public int BasicBikeStrenght
    {
        get
        {
            if (_basicBikeStrenght < 0f)
            {
                _basicBikeStrenght = _parts[(int)BikePartType.FRAME][0].Strenght +
                    _parts[(int)BikePartType.HANDLEBAR][0].Strenght +
                    _parts[(int)BikePartType.PEDAL][0].Strenght +
                    _parts[(int)BikePartType.WHEEL][0].Strenght +
                    _parts[(int)BikePartType.SHIFTER][0].Strenght;
            }

            return _basicBikeStrenght;
        }
    }





    /// <summary>
    /// Converts the stored index to a 1-based level: index 0 gives level 1.
    /// </summary>
    public int GetCurrentLevel(BikePartType part)

    {

        return _currentLevel[(int)part] + 1;

    }



    /// <summary>
    /// Uses the 1-based level as a list index, which points at the part after the current one. When
    /// the section is already on its last part, it returns that last part instead. Example: with 3
    /// parts and index 0 stored, level 1 is below 3, so it returns _parts[s][1].
    /// </summary>
    public BikePart GetNextPart(BikePartType part)

    {

        int currLevel = GetCurrentLevel(part);

        if (currLevel < GetMaximumLevel(part))

        {

            return _parts[(int)part][currLevel];

        }

        else

        {

            return _parts[(int)part][currLevel - 1];

        }

    }



    /// <summary>
    /// Number of parts in the section, which is also its highest 1-based level.
    /// </summary>
    public int GetMaximumLevel(BikePartType part)

    {

        return _parts[(int)part].Count;

    }

    /// <summary>
    /// Returns the live list, so any change the caller makes affects this bike's data without
    /// updating the MAX_ totals.
    /// </summary>
    public List<BikePart> GetBikeParts(BikePartType part)
    {
        return _parts[(int)part];
    }

    /// <summary>
    /// Maps the current total against MAX_TOTAL onto 1 to 5 stars. The int cast truncates before 1
    /// is added, so a total of 0 gives 1, half of MAX_TOTAL gives 3 and the full total gives 5.
    /// </summary>
    public int GetQuantStars()

    {

        return (int)((_total * 4.0f) / MAX_TOTAL) + 1; //score atual * 4 estrelas / score maximo

    }



    /// <summary>
    /// Counts the parts still to buy across all sections as maximum minus current 1-based level; a
    /// fully upgraded bike gives 0.
    /// </summary>
    public int GetNumberOfRemainingParts()
    {
        int counter = 0;
        for (int i = 0; i < NUM_SECTIONS; i++)
        {
            counter += GetMaximumLevel((BikePartType)i) - GetCurrentLevel((BikePartType)i);
        }
        return counter;
    }


    /// <summary>
    /// Sums the prices of every part above the current one in each section. Example: at index 0
    /// with parts priced 0, 100 and 200, j runs 2..3 and adds 100 and 200 for a total of 300.
    /// </summary>
    public int GetFullUpgradeValue()
    {
        int current = 0;
        for (int i = 0; i < NUM_SECTIONS; i++)
        {
            for (int j = GetCurrentLevel((BikePartType)i) + 1; j <= GetMaximumLevel((BikePartType)i); j++)
            {
                current = current + _parts[i][j - 1].Price;
            }
        }

        // Keeps 75% in float math, and the int cast then drops any fraction. Example: 300 gives
        // 225, and 301 gives 225.75, which becomes 225.
        float reduction = (float)current / 100.0f * (100.0f - FULL_UPGRADE_DISCOUNT);
        current = (int)reduction;

        return current;
    }


    /// <summary>
    /// Appends the part to its section's list and adds its stats to the MAX_ totals, so the maxima
    /// equal the stats of a bike with every added part installed. Parts must be added in level
    /// order within a section, because list position is the level.
    /// </summary>
    public void AddPart(BikePart part)

    {

        _parts[(int)part.Type].Add(part);

        MAX_STAMINA += part.Stamina;

        MAX_SPEED += part.Speed;

        MAX_CARDIO += part.Cardio;

        MAX_STRENGHT += part.Strenght;

        MAX_TOTAL = MAX_STAMINA + MAX_SPEED + MAX_CARDIO + MAX_STRENGHT;

        // Refreshes the statuses; updateStatuses returns early unless every section's current
        // index points at an existing part.
        updateStatuses();

    }



    /// <summary>
    /// Moves one section up one level, then refreshes the statuses, sends three analytics events
    /// and rechecks challenges.
    /// </summary>
    public void IncreaseLevel(BikePartType part)

    {

        // Stops at the last part, so the index never steps past it.
        if (_currentLevel[(int)part] >= _parts[(int)part].Count - 1)

        {

            return;

        }



        _currentLevel[(int)part]++;

        updateStatuses();


        // One dictionary is reused for all three events and cleared between them, so each event
        // carries only its own parameter.
        Dictionary<string, string> bikeUpgradeData = new Dictionary<string, string>();
        // The key and the event name use the new 1-based level and the lowercased section name
        // plus s. Example: reaching level 3 of WHEEL gives key upgrade_lvl3_stg_played on event
        // upgrade_bought_wheels.
        bikeUpgradeData.Add("upgrade_lvl" + (_currentLevel[(int)part] + 1).ToString() + "_stg_played", Singleton<FlurryStatistics>.Instance.StagesPlayed.ToString());
        FlurryHelper.LogEvent("upgrade_bought_" + part.ToString().ToLower() + "s", bikeUpgradeData);
        bikeUpgradeData.Clear();

        // The spread is the highest 1-based level minus the lowest across sections, measured after
        // this level change.
        bikeUpgradeData.Add("upgrades_spread", (GetMaximumLevelOfAllParts() - GetMinimumLevelOfAllParts()).ToString());
        FlurryHelper.LogEvent("upgrade_bought", bikeUpgradeData);
        bikeUpgradeData.Clear();

        // The stored value is read before SetFirstBoughtBikePartAfterIAP is called with this
        // purchase, so the event carries the value held before this upgrade.
        bikeUpgradeData.Add("upgrade_ID", Singleton<FlurryStatistics>.Instance.FirstUpgardeAfterIAP);
        FlurryHelper.LogEvent("upgrade_purchased", bikeUpgradeData);
        Singleton<FlurryStatistics>.Instance.SetFirstBoughtBikePartAfterIAP(part, _currentLevel[(int)part] + 1);

        CheckBikeRelatedChallenges();

    }

    /// <summary>
    /// Jumps every section to its last part and copies the MAX_ values straight into the statuses,
    /// which equals what updateStatuses would sum for that state. Only the challenge check runs
    /// here; no analytics events are sent.
    /// </summary>
    public void FullUpgrade()
    {
        for (int i = 0; i < NUM_SECTIONS; i++)
        {
            _currentLevel[i] = _parts[i].Count - 1;
        }

        _speed = MAX_SPEED;
        _stamina = MAX_STAMINA;
        _cardio = MAX_CARDIO;
        _strenght = MAX_STRENGHT;
        _total = MAX_TOTAL;

        CheckBikeRelatedChallenges();
    }

    /// <summary>
    /// Takes 0-based indexes, as stored in _currentLevel; an array whose length is not five is
    /// ignored. The values are not range-checked here, so if one is past its section's list,
    /// updateStatuses leaves the previous statuses in place.
    /// </summary>
    public void SetCurrentLevels(int[] levels)

    {

        if (levels.Length != _currentLevel.Length)

        {

            return;

        }



        for (int i = 0; i < NUM_SECTIONS; i++)

        {

            _currentLevel[i] = levels[i];

        }

        updateStatuses();

        CheckBikeRelatedChallenges();

    }



    /// <summary>
    /// Rebuilds the four statuses and _total as the sum of every part from index 0 up to the
    /// current one in each section, so upgrades add up. Example: parts with speed 2, 3 and 5, at
    /// index 1, give speed 5.
    /// </summary>
    private void updateStatuses()

    {

        for (int i = 0; i < NUM_SECTIONS; i++)
        {

            // If any index is past its list, such as levels loaded before the parts were added, it
            // stops before touching the statuses so no list is read out of range.
            if (_currentLevel[i] >= _parts[i].Count)

            {

                return;



            }

        }



        // reset statuses

        _stamina = 0;
        _speed = 0;

        _cardio = 0;

        _strenght = 0;



        // for any part, add statuses of every level up to the current one

        for (int i = 0; i < NUM_SECTIONS; i++)
        {
            int level = _currentLevel[i];

            for (int j = 0; j <= level; j++)

            {

                BikePart part = _parts[i][j];

                _stamina += part.Stamina;
                _speed += part.Speed;

                _cardio += part.Cardio;

                _strenght += part.Strenght;

            }

        }



        _total = _stamina + _speed + _cardio + _strenght;

    }



    /// <summary>
    /// Reads the levels that SaveToJson wrote as strings under LEVEL_PART_0..4 and treats them as
    /// 0-based indexes; a missing key or a non-numeric value makes the parse throw.
    /// </summary>
    public void LoadFromJson(string json)

    {

        Hashtable ht = (Hashtable)MiniJSON.JsonDecode(json);



        for (int i = 0; i < NUM_SECTIONS; i++)

        {

            _currentLevel[i] = Int32.Parse((string)ht["LEVEL_PART_" + i]);

        }



        updateStatuses();

    }



    /// <summary>
    /// Writes each 0-based index as a string, the format LoadFromJson reads back.
    /// </summary>
    public string SaveToJson()

    {

        Hashtable ht = new Hashtable();



        for (int i = 0; i < NUM_SECTIONS; i++)
        {
            ht["LEVEL_PART_" + i] = "" + _currentLevel[i];

        }



        return MiniJSON.JsonEncode(ht);

    }



    /// <summary>
    /// Puts every section back on its first part and refreshes the statuses; it neither rechecks
    /// challenges nor sends events.
    /// </summary>
    public void Reset()

    {

        for (int i = 0; i < NUM_SECTIONS; i++)
        {
            _currentLevel[i] = 0;

        }

        updateStatuses();

    }

    /// <summary>
    /// Derives the challenge flags from 1-based levels and passes them all to ChallengeManager in
    /// one call. "Upgraded at least once" needs every section above level 1, while each level-N
    /// flag is set when any single section reaches N. Example: levels 2, 1, 1, 1, 3 set the level-2
    /// and level-3 flags and leave the all-upgraded flag false.
    /// </summary>
    private void CheckBikeRelatedChallenges()
    {

        bool fullyUpgraded = true;
        bool allPartsUpgradedAtLeastOnce = true;
        bool atLeastOneBikePartAtLevel2 = false;
        bool atLeastOneBikePartAtLevel3 = false;
        bool atLeastOneBikePartAtLevel4 = false;
        bool atLeastOneBikePartAtLevel5 = false;
        bool atLeastOneBikePartAtLevel6 = false;
        bool atLeastOneBikePartAtLevel7 = false;


        for (int i = 0; i < NUM_SECTIONS; ++i)
        {
            if (GetCurrentLevel((BikePartType)i) != GetMaximumLevel((BikePartType)i))
                fullyUpgraded = false;

            if (GetCurrentLevel((BikePartType)i) <= 1)
                allPartsUpgradedAtLeastOnce = false;

            if (GetCurrentLevel((BikePartType)i) >= 2)
                atLeastOneBikePartAtLevel2 = true;

            if (GetCurrentLevel((BikePartType)i) >= 3)
                atLeastOneBikePartAtLevel3 = true;

            if (GetCurrentLevel((BikePartType)i) >= 4)
                atLeastOneBikePartAtLevel4 = true;

            if (GetCurrentLevel((BikePartType)i) >= 5)
                atLeastOneBikePartAtLevel5 = true;

            if (GetCurrentLevel((BikePartType)i) >= 6)
                atLeastOneBikePartAtLevel6 = true;

            if (GetCurrentLevel((BikePartType)i) >= 7)
                atLeastOneBikePartAtLevel7 = true;
        }


        Singleton<ChallengeManager>.Instance.CheckChallengesRelatedToBike(fullyUpgraded, allPartsUpgradedAtLeastOnce, atLeastOneBikePartAtLevel2,
                                                                            atLeastOneBikePartAtLevel3, atLeastOneBikePartAtLevel4,
                                                                            atLeastOneBikePartAtLevel5, atLeastOneBikePartAtLevel6,
                                                                            atLeastOneBikePartAtLevel7);
    }

    /// <summary>
    /// A section is purchasable only if it has a part after the current one and that part's price
    /// is at most the player's money. The level check runs first, so the last-part fallback in
    /// GetNextPart is never priced for a maxed section.
    /// </summary>
    public bool IsPartPurchasable(BikePartType part)
    {
        return (GetCurrentLevel(part) < GetMaximumLevel(part)) &&
                (GetNextPart(part).Price <= Singleton<GameDataManager>.Instance.Player.Money);
    }

    /// <summary>
    /// True if any of the five sections can be bought now.
    /// </summary>
    public bool CanBeUpgraded()
    {
        return IsPartPurchasable(BikePartType.FRAME) ||
               IsPartPurchasable(BikePartType.HANDLEBAR) ||
               IsPartPurchasable(BikePartType.PEDAL) ||
               IsPartPurchasable(BikePartType.WHEEL) ||
               IsPartPurchasable(BikePartType.SHIFTER);
    }

    /// <summary>
    /// Counts the sections that can be bought now, from 0 to 5.
    /// </summary>
    public int PossibleBikeUpgrades()
    {
        var upgrades = 0;
        for (int i = 0; i < NUM_SECTIONS; i++)
        {
            if (IsPartPurchasable((BikePartType)i))
                upgrades++;
        }
        return upgrades;
    }

    /// <summary>
    /// Smallest 1-based level across sections. The search starts at 100, so 100 is the largest
    /// value it can return.
    /// </summary>
    public int GetMinimumLevelOfAllParts()
    {
        int min = 100;
        for (var i = 0; i < NUM_SECTIONS; i++)
        {
            if (GetCurrentLevel((BikePartType)i) < min)
                min = GetCurrentLevel((BikePartType)i);
        }

        return min;
    }

    /// <summary>
    /// Largest 1-based level across sections; the search starts at 0.
    /// </summary>
    public int GetMaximumLevelOfAllParts()
    {
        int max = 0;
        for (var i = 0; i < NUM_SECTIONS; i++)
        {
            if (GetCurrentLevel((BikePartType)i) > max)
                max = GetCurrentLevel((BikePartType)i);
        }

        return max;
    }

    /// <summary>
    /// Sum of the 1-based levels, so a bike with every section on its first part gives 5.
    /// </summary>
    public int GetSumOfAllLevels()
    {
        var sum = 0;
        for (var i = 0; i < NUM_SECTIONS; i++)
        {
            sum += GetCurrentLevel((BikePartType)i);
        }
        return sum;
    }
}
