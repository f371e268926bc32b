// J13 and J14 of ../shared/JOBS.md, quests and allies, and the rules they rest on.
using System.Linq;
using UnityEngine;
using Xunit;

public class HerdTests
{
    [Fact]
    public void J13_Quests()
    {
        using var p = new Play();
        p.Mission(0);
        // Standing at (-10, 0, 8) opens the quest window, which hides the joystick until Cancel is
        // tapped.
        Play.Place("Player", -10, 0, 8);
        var window = Play.Lines(p.Do("wait 0.1", "look"));
        Assert.Contains("Accept: Button interactable", window);
        Assert.Contains("Joystick: stick hidden", window);
        Assert.Contains("Joystick: stick shown", Play.Lines(p.Do("tap Cancel", "look")));
        // Each wanted quest is reached by stepping out to (-10, 0, 0) and back in until the window
        // describes it. A window showing another quest is cancelled, and the loop only goes on
        // while that Cancel tap prints nothing.
        foreach (var quest in new[] { "Kill 2 wolves", "Reach the marked place" })
        {
            string shown;
            do
            {
                Play.Place("Player", -10, 0, 0);
                p.Do("wait 0.1");
                Play.Place("Player", -10, 0, 8);
                shown = p.Do("wait 0.1", "look");
            }
            while (!shown.Contains("Description: Text \"" + quest + "\"") && p.Do("tap Cancel") == "");
            // Accept takes the quest shown. Both quests are accepted, the kill quest first.
            p.Do("tap Accept");
        }
        // After both are accepted, the list shows 0/2 progress and the zone task, and the quest
        // arrow is on.
        var listed = Play.Lines(p.Do("look"));
        Assert.Contains("Progress: Text \"0/2\"", listed);
        Assert.Contains("Task: Text \"Reach the marked place\"", listed);
        Assert.True(Engine.FindAnywhere("QuestArrow").activeSelf);
        // Activate makes Kill 2 wolves the labelled quest and hides the arrow.
        Assert.Contains("Label: Text \"Kill 2 wolves\"", Play.Lines(p.Do("tap Activate", "look")));
        Assert.False(Engine.FindAnywhere("QuestArrow").activeSelf);
        // Reaching (-40, 0, -20) completes the zone quest within 2 s, with a reward of 60 and gold
        // of 50 + 60 = 110. Continue then clears the reward text.
        Play.Place("Player", -40, 0, -20);
        var won = Play.Lines(p.Do("wait 2", "look"));
        Assert.Contains("QuestReward: Text \"60\"", won);
        Assert.Contains("Gold: Text \"110\"", won);
        Assert.DoesNotContain("QuestReward: Text \"60\"", Play.Lines(p.Do("tap Continue", "look")));
    }

    [Fact]
    public void J14_Allies()
    {
        using var p = new Play("PlayerLevel=4");
        p.Mission(0);
        // Standing at (17, 0, 9) at level 4 shows the level-5 message instead of an ally offer.
        Play.Place("Player", 17, 0, 9);
        Assert.Contains("Label: Text \"You must be at lest level 5 to get a new ally\"", Play.Lines(p.Do("wait 0.1", "look")));
        // After Debug GetLvl the Ally image shows the ally sprite at full fill and in white.
        Assert.Contains("Ally: Image sprite=ally fill=1.00 color=RGBA(1.000, 1.000, 1.000, 1.000)", Play.Lines(p.Do("call Debug GetLvl", "wait 0.1", "look")));
        // Tapping Ally takes one. The player then moves to (17, 0, -7), and after 4 s and the T
        // key the ally must be within 5 m of that spot.
        p.Do("tap Ally");
        Play.Place("Player", 17, 0, -7);
        p.Do("wait 4", "key T");
        var ally = Engine.FindAnywhere("Ally 1").transform;
        Assert.True(Vector3.Distance(ally.position, new Vector3(17, 0, -7)) < 5);
        // With Wolf 1 a metre away, the attack shows -30, and a -10 text follows within a second.
        Play.Place("Wolf 1", 17, 0, -6);
        Assert.Contains("TextMesh \"-30\"", p.Do("wait 0.1", "tap Attack", "look"));
        Assert.Contains("TextMesh \"-10\"", p.Do("wait 1", "look"));
        // After 8 s and five more GetLvl calls, standing a metre behind the ally in z turns the
        // Ally image to the baby sprite. Tapping it then adds a Child.
        p.Do("wait 8", "call Debug GetLvl", "call Debug GetLvl", "call Debug GetLvl", "call Debug GetLvl", "call Debug GetLvl");
        Play.Place("Player", ally.position.x, 0, ally.position.z - 1);
        Assert.Contains("Ally: Image sprite=baby fill=1.00 color=RGBA(1.000, 1.000, 1.000, 1.000)", Play.Lines(p.Do("wait 0.1", "look")));
        Assert.Contains("Child: at", p.Do("tap Ally", "look"));
        // Leaving to the menu and coming back to mission 0 keeps Ally 1 at (-2, 1, -2), Ally 2 at
        // (19, 0, 10) and the Child.
        p.Do("tap ToMenu");
        var back = Play.Lines(p.Mission(0) + p.Do("look"));
        Assert.Contains(back, l => l.StartsWith("Ally 1: at (-2.00, 1.00, -2.00)"));
        Assert.Contains("Ally 2: at (19.00, 0.00, 10.00) facing 0", back);
        Assert.Contains(back, l => l.StartsWith("Child: at"));
    }

    [Fact]
    public void AllyInfo_CapacityByLevel()
    {
        var info = new AllyInfo();
        // The info starts with one ally and one child already held.
        info.Init(1, 1);
        // One ally slot opens at each of levels 5, 15 and 25, with level 40 giving four, and one
        // child slot at each of levels 10, 20 and 30.
        foreach (var (level, allies, babies) in new[] { (4, 0, 0), (5, 1, 0), (10, 1, 1), (15, 2, 1), (20, 2, 2), (25, 3, 2), (29, 3, 2), (30, 3, 3), (40, 4, 3) })
        {
            StaticData.PlayerLevel = level;
            Assert.Equal((allies, babies), (info.AllyCapacity, info.ChildCapacity));
        }
        // At level 10, one ally and one child are held against capacities of one each, so neither
        // is allowed and the next levels are 15 and 20. At level 15 a second ally slot opens.
        StaticData.PlayerLevel = 10;
        Assert.Equal((false, 15, false, 20), (info.AllyAllowed, info.NextAllyLevel, info.ChildAllowed, info.NextChildLevel));
        StaticData.PlayerLevel = 15;
        Assert.True(info.AllyAllowed);
        // Full at level 40 with 4 allies and 3 children, the next levels read 35 and 30.
        StaticData.PlayerLevel = 40;
        info.Init(4, 3);
        Assert.Equal((false, 35, false, 30), (info.AllyAllowed, info.NextAllyLevel, info.ChildAllowed, info.NextChildLevel));
    }

    [Fact]
    public void AllyController_SavedTamedAllies()
    {
        using var p = new Play("HigestLevel=30");
        p.Mission(2);
        var allies = MainConroller.Instance.ally_controller.allies;
        // Taming allies 0 and 2 saves their indexes as the comma list "0,2" under TamedAllies.
        // Restart restores exactly those two of the five.
        allies[0].AddToHerd();
        allies[2].AddToHerd();
        Assert.Equal("0,2", PlayerPrefs.GetString("TamedAllies"));
        p.Do("tap Restart", "wait 0.1");
        Assert.Equal(new[] { true, false, true, false, false }, MainConroller.Instance.ally_controller.allies.Select(a => a.ally));
        // ClearAllyData empties that list, so after Restart no ally is tamed.
        p.Do("call Allies ClearAllyData", "tap Restart", "wait 0.1");
        Assert.DoesNotContain(MainConroller.Instance.ally_controller.allies, a => a.ally);
        // Entering through the menu's Play, Forward and 11 buttons at HigestLevel 30 gives a
        // mission whose first three allies are tamed, though the saved list is empty.
        p.Do("tap ToMenu", "tap Play", "tap Forward", "tap 11", "wait 0.1");
        Assert.Equal(new[] { true, true, true, false, false }, MainConroller.Instance.ally_controller.allies.Select(a => a.ally));
    }

    [Fact]
    public void Quest_CompletedByKill()
    {
        using var p = new Play();
        p.Mission(0);
        var quests = MainConroller.Instance.quest_controller;
        // Quest 0 counts wolves: of a rat and a wolf killed, only the wolf counts, giving 1/2.
        quests.SetQuest(0);
        BotController.Instance.Spawn("Rat").TakeDamage(100);
        BotController.Instance.Spawn("Wolf").TakeDamage(100);
        Assert.Contains("Progress: Text \"1/2\"", Play.Lines(p.Do("look")));
        // The second wolf finishes the quest: within 2 s the reward of 100 shows, the active list
        // is empty and Activate is no longer interactable.
        BotController.Instance.Spawn("Wolf").TakeDamage(100);
        var won = Play.Lines(p.Do("wait 2", "look"));
        Assert.Contains("QuestReward: Text \"100\"", won);
        Assert.Empty(quests.ActiveQuestsList);
        Assert.DoesNotContain("Activate: Button interactable", won);
        p.Do("tap Continue");
        // A finished quest can be set again and restarts at 0/2.
        quests.SetQuest(0);
        Assert.Contains("Progress: Text \"0/2\"", Play.Lines(p.Do("look")));

        // With a zone, a kill outside it uses up nothing; inside, the arrow hides and kills count.
        quests.QuestsList[0].point = Engine.FindAnywhere("Point 1").transform;
        quests.QuestsList[0].radius = 5;
        quests.SetQuest(0);
        var zoned = quests.ActiveQuestsList.Last().CurrentQuest;
        BotController.Instance.Spawn("Wolf").TakeDamage(100);
        // TotalReq is the number of kills still needed. The kill made before the player moves
        // stays at 2; the kill after moving to (0, 0, 40) drops it to 1.
        Assert.Equal(2, zoned.TotalReq);
        Play.Place("Player", 0, 0, 40);
        p.Do("wait 0.1");
        Assert.False(Engine.FindAnywhere("QuestArrow").activeSelf);
        BotController.Instance.Spawn("Wolf").TakeDamage(100);
        Assert.Equal(1, zoned.TotalReq);
    }

    [Fact]
    public void Quest_CompletedByReachingItsZone()
    {
        using var p = new Play();
        p.Mission(0);
        // Quest 3 is completed by reaching (-40, 0, -20): within 2 s the reward of 60 shows and no
        // quest stays active.
        MainConroller.Instance.quest_controller.SetQuest(3);
        Play.Place("Player", -40, 0, -20);
        Assert.Contains("QuestReward: Text \"60\"", Play.Lines(p.Do("wait 2", "look")));
        Assert.Empty(MainConroller.Instance.quest_controller.ActiveQuestsList);
        p.Do("tap Continue");
        // Stepping out and back in after Continue pays nothing again, so gold stays at 50 + 60 =
        // 110.
        Play.Place("Player", 0, 0, 0);
        p.Do("wait 0.1");
        Play.Place("Player", -40, 0, -20);
        Assert.DoesNotContain("QuestReward: Text \"60\"", Play.Lines(p.Do("wait 0.1", "look")));
        Assert.Equal(110, StaticData.GoldCurrent);
    }
}
