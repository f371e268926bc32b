/*
 * Holds the player's progress as static state: gold, experience and level, stat levels with prices
 * and values, tutorial flag, ally and child counts, and audio clips loaded from Resources/sound.
 * Init must run first: it creates the dictionaries and AllyInfo, loads audio, then Load either
 * reads PlayerPrefs or writes defaults. AddGold and the AllyInfo count setters save at once, while
 * AddExp changes state without saving.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class StaticData
{
    public static Dictionary<StatType, int> StatLevels;
    public static Dictionary<StatType, int[]> StatUpgradePrices;
    /// <summary>
    /// Experience needed to leave levels 1 to 6; later levels follow the formula in ExpTotal.
    /// </summary>
    public static int[] ExpToLevel = { 50, 75, 150, 200, 250, 300 };

    public static int GoldCurrent = 1000;
    public static int PlayerLevel = 1;
    public static int MissionLevel = 1;
    public static int ExpCurrent = 0;
    public static int HigestLevel = 1;

    public static bool TutorialCompleted = false;

    public static Dictionary<string, AudioClip> Audio;

    public static AllyInfo ally_info;

    public static int ExpTotal
    {
        get
        {
            // Level 3 needs ExpToLevel[2] = 150; level 7 is past the table, so 300 + (7 − 6 + 1) ×
            // 50 = 400.
            return ExpToLevel.Length >= PlayerLevel ? ExpToLevel[PlayerLevel - 1] : ExpToLevel[ExpToLevel.Length - 1] + (PlayerLevel - ExpToLevel.Length + 1) * 50;
        }
    }

    public static int MaxLevel
    {
        get
        {
            return 30;
        }
    }

    /// <summary>
    /// Raises the level at most once per call, only when experience strictly exceeds the
    /// requirement, and carries the remainder: at level 1 with 40, adding 20 gives 60 &gt; 50,
    /// leaving 10 at level 2, while reaching exactly 50 does not level up.
    /// PlayerController.Instance must exist.
    /// </summary>
    public static void AddExp(int value)
    {
        ExpCurrent += value;

        if (ExpToLevel.Length >= PlayerLevel)
        {
            if (ExpCurrent > ExpToLevel[PlayerLevel - 1])
            {
                ExpCurrent -= ExpToLevel[PlayerLevel - 1];
                PlayerLevel++;

                PlayerController.Instance.Gain();
            }
        }
        else
        {
            // Same requirement as ExpTotal for levels beyond the table.
            int lastLevel = ExpToLevel[ExpToLevel.Length - 1] + (PlayerLevel - ExpToLevel.Length + 1) * 50;

            if (ExpCurrent > lastLevel)
            {
                ExpCurrent -= lastLevel;
                PlayerLevel++;

                PlayerController.Instance.Gain();
            }
        }
    }

    public static void AddGold(int value)
    {
        GoldCurrent += value;
        Save();
    }

    /// <summary>
    /// Set only after a full Init, so later Init calls keep the loaded state.
    /// </summary>
    static bool loaded = false;

    public static void Init()
    {
        if (loaded)
        {
            return;
        }

        // Dictionaries and ally_info are created before Load because Load, LoadDefault and Save
        // index them.
        ally_info = new AllyInfo();

        StatLevels = new Dictionary<StatType, int>();
        StatLevels.Add(StatType.health, 1);
        StatLevels.Add(StatType.hunger, 1);
        StatLevels.Add(StatType.water, 1);
        StatLevels.Add(StatType.damage, 1);
        StatLevels.Add(StatType.armor, 1);
        StatLevels.Add(StatType.regenHp, 1);

        StatUpgradePrices = new Dictionary<StatType, int[]>();
        StatUpgradePrices.Add(StatType.health, new int[] { 30, 35, 40, 45, 50, 55, 60, 65, 70, 75 });
        StatUpgradePrices.Add(StatType.damage, new int[] { 30, 35, 40, 45, 50, 55, 60, 65, 70, 75 });
        StatUpgradePrices.Add(StatType.armor, new int[] {30, 35, 40, 45, 50, 55, 60, 65, 70, 75});
        StatUpgradePrices.Add(StatType.regenHp, new int[] { 30, 35, 40, 45, 50, 55, 60, 65, 70, 75 });
        StatUpgradePrices.Add(StatType.hunger, new int[] { 30, 35, 40, 45, 50, 55, 60, 65, 70, 75 });
        StatUpgradePrices.Add(StatType.water, new int[] { 30, 35, 40, 45, 50, 55, 60, 65, 70, 75 });

        InitAudio();
        Load();

        loaded = true;
    }

    public static int GetUpgradePrice(StatType type)
    {
        // Prices are indexed by current level − 1, e.g. level 3 costs 40; the 10-entry tables
        // cover levels 1 to 10.
        return StatUpgradePrices[type][StatLevels[type] - 1];
    }

    public static int GetStatValue(StatType type)
    {
        int value = 0;

        switch (type)
        {
            case StatType.health:
                // Values grow linearly with stat level, e.g. health at level 1 is 95 + 5 = 100 and
                // damage at level 2 is 27 + 6 = 33.
                value = 95 + StatLevels[type] * 5;
                break;

            case StatType.hunger:
                value = 195 + StatLevels[type] * 5;
                break;
                
            case StatType.water:
                value = 197 + StatLevels[type] * 3;
                break;
                
            case StatType.damage:
                value = 27 + StatLevels[type] * 3;
                break;
                
            case StatType.armor:
                value = StatLevels[type];
                break;

            case StatType.regenHp:
                value = 3 + StatLevels[type] * 2;
                break;

            default:
                value = 80 + StatLevels[type] * 20;
                break;
        }

        return value;
    }

    public static int GetStatValueNext(StatType type)
    {
        // Returns the per-level slope of each GetStatValue formula, i.e. what one more upgrade
        // adds.
        int value = 0;

        switch (type)
        {
            case StatType.health:
                value = 5;
                break;
            case StatType.hunger:
                value = 5;
                break;
            case StatType.water:
                value = 3;
                break;
            case StatType.damage:
                value = 3;
                break;
            case StatType.armor:
                value = 1;
                break;
            case StatType.regenHp:
                value = 2;
                break;
            default:
                value = 20;
                break;
        }

        return value;
    }

    private static void InitAudio()
    {
        Audio = new Dictionary<string, AudioClip>();
        string path = "sound";

        AudioClip[] clips = Resources.LoadAll<AudioClip>(path);

        foreach (AudioClip clip in clips)
        {
            // When clips share a name, the first one returned by Resources.LoadAll is kept.
            if (!Audio.ContainsKey(clip.name))
            {
                Audio.Add(clip.name, clip);
            }
        }
    }

    public static void Save()
    {
        // Requires Init, since ally_info and StatLevels are read.
        PlayerPrefs.SetInt("GoldCurrent", GoldCurrent);
        // Experience is stored under the key GoldTotal; Load reads the same key, so both must
        // change together.
        PlayerPrefs.SetInt("GoldTotal", ExpCurrent);
        PlayerPrefs.SetInt("PlayerLevel", PlayerLevel);
        PlayerPrefs.SetInt("HigestLevel", HigestLevel);
        PlayerPrefs.SetInt("TutorialCompleted", TutorialCompleted ? 1 : 0);
        PlayerPrefs.SetInt("ChildCount", ally_info.ChildCount);
        PlayerPrefs.SetInt("AllyCount", ally_info.AllyCount);


        PlayerPrefs.SetInt("HealthLevel", StatLevels[StatType.health]);
        PlayerPrefs.SetInt("HungerLevel", StatLevels[StatType.hunger]);
        PlayerPrefs.SetInt("WaterLevel", StatLevels[StatType.water]);
        PlayerPrefs.SetInt("DamageLevel", StatLevels[StatType.damage]);
        PlayerPrefs.SetInt("ArmorLevel", StatLevels[StatType.armor]);
        PlayerPrefs.SetInt("RegenHpLevel", StatLevels[StatType.regenHp]);
    }

    public static void Load()
    {
        // The presence of GoldCurrent alone decides whether a save exists.
        if (!PlayerPrefs.HasKey("GoldCurrent"))
        {
            StaticData.LoadDefault();
            return;
        }

        GoldCurrent = PlayerPrefs.GetInt("GoldCurrent");
        ExpCurrent = PlayerPrefs.GetInt("GoldTotal");
        PlayerLevel = PlayerPrefs.GetInt("PlayerLevel");
        HigestLevel = PlayerPrefs.GetInt("HigestLevel");
        TutorialCompleted = PlayerPrefs.GetInt("TutorialCompleted") == 1;

        // Init sets the counts directly, bypassing the setters that would save again mid-load.
        ally_info.Init(PlayerPrefs.GetInt("AllyCount", 0), PlayerPrefs.GetInt("ChildCount", 0));

        // Stat keys are read without a default, so a missing key gives level 0.
        StatLevels[StatType.health] = PlayerPrefs.GetInt("HealthLevel");
        StatLevels[StatType.hunger] = PlayerPrefs.GetInt("HungerLevel");
        StatLevels[StatType.water] = PlayerPrefs.GetInt("WaterLevel");
        StatLevels[StatType.damage] = PlayerPrefs.GetInt("DamageLevel");
        StatLevels[StatType.armor] = PlayerPrefs.GetInt("ArmorLevel");
        StatLevels[StatType.regenHp] = PlayerPrefs.GetInt("RegenHpLevel");
    }

    public static void LoadDefault()
    {
        Debug.Log("Default Load");

        // Defaults start with 50 gold; ally and child counts are not reset here.
        GoldCurrent = 50;
        ExpCurrent = 0;
        PlayerLevel = 1;
        HigestLevel = 1;

        TutorialCompleted = false;

        StatLevels[StatType.health] = 1;
        StatLevels[StatType.hunger] = 1;
        StatLevels[StatType.water] = 1;
        StatLevels[StatType.damage] = 1;
        StatLevels[StatType.armor] = 1;
        StatLevels[StatType.regenHp] = 1;

        Save();
    }
}

/// <summary>
/// Tracks owned ally and child counts and the player levels that unlock more of each.
/// </summary>
public class AllyInfo {

    int ally_count;
    int child_count;

    /// <summary>
    /// Each entry is the player level at which one more slot opens.
    /// </summary>
    public readonly int[] levels_to_ally = new int[] { 5, 15, 25, 35 };
    public readonly int[] levels_to_child = new int[] { 10, 20, 30 };

    public AllyInfo()
    {
    }

    public void Init(int ally_count, int child_count)
    {
        this.ally_count = ally_count;
        this.child_count = child_count;
    }

    public int AllyCount {
        get{
            return ally_count;
        }
        set
        {
            // Setting a count saves all progress immediately.
            ally_count = value;

            StaticData.Save();
        }
    }

    public int ChildCount
    {
        get
        {
            return child_count;
        }
        set
        {
            child_count = value;

            StaticData.Save();
        }
    }

    public int ChildCapacity
    {
        get
        {
            // Capacity is the number of thresholds at or below PlayerLevel: at level 12 the first
            // child threshold above it is 20 at index 1, so capacity is 1; past 30 it is 3.
            for (int i = 0; i < levels_to_child.Length; i++)
            {
                if (levels_to_child[i] > StaticData.PlayerLevel)
                {
                    return i;
                }
            }

            return levels_to_child.Length;
        }
    }

    public int AllyCapacity
    {
        get
        {
            for (int i = 0; i < levels_to_ally.Length; i++)
            {
                if (levels_to_ally[i] > StaticData.PlayerLevel)
                {
                    return i;
                }
            }

            return levels_to_ally.Length;
        }
    }

    public bool ChildAllowed
    {
        get
        {
            // Another child is allowed while the owned count is below capacity.
            return child_count < ChildCapacity;
        }
    }

    public bool AllyAllowed
    {
        get
        {
            return ally_count < AllyCapacity;
        }
    }

    public int NextAllyLevel
    {
        get
        {
            // Threshold for the next slot; once all are open it stays on the last one, e.g. level
            // 40 gives capacity 4, clamped to index 3, so 35.
            return levels_to_ally[Mathf.Min(AllyCapacity, levels_to_ally.Length - 1)];
        }
    }

    public int NextChildLevel
    {
        get
        {
            return levels_to_child[Mathf.Min(ChildCapacity, levels_to_child.Length - 1)];
        }
    }

}
