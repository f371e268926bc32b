// J15 to J18 of ../shared/JOBS.md: the in-game menu (upgrades, statistics, earn), the tutorial, pause and rate.
using UnityEngine;
using Xunit;

/// <summary>
/// These tests drive the in-game profile menu and pause panel through host commands, and check both
/// the printed UI and StaticData and PlayerPrefs.
/// </summary>
public class ShopTests
{
    [Fact]
    public void J15_UpgradesAndStatistics()
    {
        using var p = new Play();
        p.Mission(0);
        // On a first run the player has 50 gold and health level 1. Health level 1 costs 30 and
        // adds 5 to a base of 100.
        var before = Play.Lines(p.Do("tap Profile", "look"));
        Assert.Contains("MenuGold: Text \"50\"", before);
        Assert.Contains("Price: Text \"30\"", before);
        Assert.Contains("UpgradeText: Text \"+5\"", before);
        Assert.Contains("Stat Health: Text \"100\"", before);
        Assert.Contains("InfoLevel: Text \"lvl: 1 EXP: 0/50\"", before);
        Assert.Contains("HerdMessage: Text \"No herd yet\"", before);
        // The button name has a space, so it is quoted. One purchase takes 30 of the 50 gold,
        // leaving 20 on both the HUD and the menu. The next price is 35, maximum health becomes
        // 105, and HealthLevel is saved as 2.
        var after = Play.Lines(p.Do("tap \"Buy Health\"", "look"));
        Assert.Contains("Gold: Text \"20\"", after);
        Assert.Contains("MenuGold: Text \"20\"", after);
        Assert.Contains("Price: Text \"35\"", after);
        Assert.Contains("Stat Health: Text \"105\"", after);
        Assert.Equal(105, PlayerController.Instance.Stats.GetMaxValue(StatType.health));
        Assert.Equal(2, PlayerPrefs.GetInt("HealthLevel"));
        // Reopened after a kill, the menu shows the new gold and experience.
        p.Do("tap CloseMenu");
        // The rat is spawned one unit ahead so that one Attack, after a short wait, kills it. The
        // kill adds 10 gold (20 to 30) and 10 experience.
        MainConroller.Instance.spawn_controller.Spawn("Rat").transform.position = Vector3.forward;
        var reopened = Play.Lines(p.Do("wait 0.02", "tap Attack", "tap Profile", "look"));
        Assert.Contains("MenuGold: Text \"30\"", reopened);
        Assert.Contains("InfoLevel: Text \"lvl: 1 EXP: 10/50\"", reopened);
    }

    [Fact]
    public void J16_Earn()
    {
        using var p = new Play();
        p.Mission(0);
        // Earn plays a rewarded ad and adds 50 gold, taking it from 50 to 100 in both the menu and
        // StaticData.
        var earned = p.Do("tap Profile", "tap Earn", "look");
        Assert.Contains("Ad: rewarded ad watched", earned);
        Assert.Contains("MenuGold: Text \"100\"", Play.Lines(earned));
        Assert.Equal(100, StaticData.GoldCurrent);
    }

    [Fact]
    public void J17_Tutorial()
    {
        using var p = new Play();
        // Mission 1 opens the tutorial, which stops time and hides the joystick until Clicker is
        // tapped.
        var shown = Play.Lines(p.Mission(1) + p.Do("look"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("Joystick: stick hidden", shown);
        Assert.Contains("Clicker: Button interactable", shown);
        var resumed = Play.Lines(p.Do("tap Clicker", "look"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("Joystick: stick shown", resumed);
        Assert.DoesNotContain("Clicker: Button interactable", resumed);
        // After 3.5 s the tutorial mission ends with a reward of 50, taking gold from 50 to 100.
        // It unlocks level 2 and shows no rate prompt.
        var won = p.Do("wait 3.5", "look");
        Assert.Contains("Reward: Text \"50\"", Play.Lines(won));
        Assert.Contains("Gold: Text \"100\"", Play.Lines(won));
        Assert.DoesNotContain("Rate us", won);
        Assert.Equal(2, StaticData.HigestLevel);
    }

    [Fact]
    public void J18_PauseResumeRate()
    {
        using var p = new Play("HigestLevel=5");
        p.Mission(5);
        // Pause stops time, hides the stick and mutes the player's air-motion audio. Resume undoes
        // all three.
        Assert.Contains("Joystick: stick hidden", Play.Lines(p.Do("tap Pause", "look")));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(PlayerController.Instance.playerAirMotionAudioSource.mute);
        Assert.Contains("Joystick: stick shown", Play.Lines(p.Do("tap Resume", "look")));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(PlayerController.Instance.playerAirMotionAudioSource.mute);
        // The rate prompt appears when Rate is tapped, and again 1.6 s after mission 5 is
        // completed.
        Assert.Contains("Rate us: please rate this game", p.Do("tap Rate"));
        Assert.Contains("Rate us: please rate this game", p.Do("call Mission CompleteMission", "wait 1.6"));
    }

    [Fact]
    public void UpgradeRules_NotEnoughGoldAndMax()
    {
        // At health level 9 the price is 70, matching 30 + 5 × (9 − 1). Buying it reaches the top
        // level, 10, which shows MAX and a stat of 100 + 5 × 9 = 145, with 30 gold left.
        using var p = new Play("GoldCurrent=100", "HealthLevel=9");
        p.Mission(0);
        Assert.Contains("Price: Text \"70\"", Play.Lines(p.Do("tap Profile", "look")));
        var max = Play.Lines(p.Do("tap \"Buy Health\"", "look"));
        Assert.Contains("UpgradeText: Text \"MAX\"", max);
        Assert.DoesNotContain("Buy Health: Button interactable", max);
        Assert.Contains("Stat Health: Text \"145\"", max);
        // Armor at level 1 costs the remaining 30, so gold falls to 0. A hunger purchase with no
        // gold then leaves the level, maximum and pref unchanged.
        p.Do("tap \"Buy Armor\"");
        Assert.Equal(0, StaticData.GoldCurrent);
        var poor = p.Do("tap \"Buy Hunger\"", "look");
        Assert.Contains("MenuGold: Text \"0\"", Play.Lines(poor));
        Assert.Equal(1, StaticData.StatLevels[StatType.hunger]);
        Assert.Equal(200, PlayerController.Instance.Stats.GetMaxValue(StatType.hunger));
        Assert.Equal(1, PlayerPrefs.GetInt("HungerLevel"));
    }
}
