// J3 to J6 of ../shared/JOBS.md (mission start, move, attack, animal life) and the rules they rest on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using States = NPCBehaviour.States;

public class FightTests
{
    /// <summary>
    /// Spawn's reply is read as a name followed by " (". The part before it is looked up to reach
    /// the new animal's NPCBehaviour.
    /// </summary>
    static NPCBehaviour Spawn(Play p, string kind)
    {
        return Engine.FindAnywhere(p.Do("call Spawner Spawn " + kind).Split(" (")[0]).GetComponent<NPCBehaviour>();
    }

    [Fact]
    public void J3_MissionStart()
    {
        using (var p = new Play())
        {
            // A fresh save starts with 50 gold and level 1. Mission 0 is free roaming: it keeps
            // the quest giver and sets the light to 1.03.
            var roam = Play.Lines(p.Mission(0) + p.Do("look"));
            Assert.Contains("Gold: Text \"50\"", roam);
            Assert.Contains("Level: Text \"1\"", roam);
            Assert.Contains("Label: Text \"Roam free\"", roam);
            Assert.Equal(1.03f, Object.FindObjectOfType<Light>().intensity);
            Assert.NotNull(Engine.FindAnywhere("QuestGiver"));
        }
        // Saved values (HigestLevel 10, 120 gold, level 3) carry into mission 2. That mission is a
        // kill task, shown both as the task line and the label, with progress 0 of 3.
        using (var p = new Play("HigestLevel=10", "GoldCurrent=120", "PlayerLevel=3"))
        {
            var kill = Play.Lines(p.Mission(2) + p.Do("look"));
            Assert.Contains("Gold: Text \"120\"", kill);
            Assert.Contains("Level: Text \"3\"", kill);
            Assert.Contains("Task: Text \"Kill 3 rats\"", kill);
            Assert.Contains("Progress: Text \"0/3\"", kill);
            Assert.Contains("Label: Text \"Kill 3 rats\"", kill);
            Assert.Equal("DaySky", RenderSettings.skybox.name);
            // Only the chosen mission's object is active: Mission (2) is on and Mission (3) is
            // off. The quest giver is gone outside free roam.
            Assert.True(Engine.FindAnywhere("Mission (2)").activeSelf);
            Assert.False(Engine.FindAnywhere("Mission (3)").activeSelf);
            Assert.Null(Engine.FindAnywhere("QuestGiver"));
            Assert.Contains("Player: at (0.00, 0.00, 0.00) facing 0", kill);

            // Going back to the menu and opening mission 10 swaps in the night sky, dims the light
            // to 0.25 and starts the player at (50, 0, -50).
            var night = Play.Lines(p.Do("tap ToMenu", "wait 0.1") + p.Mission(10) + p.Do("look"));
            Assert.Equal("NightSky", RenderSettings.skybox.name);
            Assert.Equal(0.25f, Object.FindObjectOfType<Light>().intensity);
            Assert.Contains("Player: at (50.00, 0.00, -50.00) facing 0", night);
        }
    }

    [Fact]
    public void J4_Move()
    {
        using (var p = new Play("HigestLevel=2"))
        {
            p.Mission(2);
            var anim = PlayerController.Instance.anim;
            // The horizontal stick only turns: after one second the heading is 84 degrees and the
            // player has not moved.
            Assert.Contains("Player: at (0.00, 0.00, 0.00) facing 84", p.Do("stick 1 0", "wait 1", "look"));
            Assert.True(anim.GetBool("Moving"));
            // Forward for one second covers about 5.88 m along 84 degrees: 5.88 × sin 84° ≈ 5.85
            // in x and 5.88 × cos 84° ≈ 0.61 in z.
            Assert.Contains("Player: at (5.85, 0.00, 0.61) facing 84", p.Do("stick 0 1", "wait 1", "look"));
            Assert.Equal(1.2f, anim.GetFloat("Speed"), 3);
            // Backward for one second brings the player about 2.8 m back along the same heading,
            // to 3.04 and 0.32. The Speed parameter reads 1.2 afterwards.
            Assert.Contains("Player: at (3.04, 0.00, 0.32) facing 84", p.Do("stick 0 -1", "wait 1", "look"));
            // Releasing the stick clears Moving and leaves Speed at 0.3 after a tenth of a second.
            p.Do("stick 0 0", "wait 0.1");
            Assert.False(anim.GetBool("Moving"));
            Assert.Equal(0.3f, anim.GetFloat("Speed"), 3);

            // Across the ground and a patch of ground, leaving the patch keeps the player grounded.
            var patch = new GameObject("Patch", typeof(BoxCollider)) { layer = 12 };
            // A box 4 m wide, 1 m high and centred 0.5 m below the origin has its top at y 0 and
            // spans x -2 to 2, so x 20 is well off it.
            patch.GetComponent<BoxCollider>().size = new Vector3(4, 1, 4);
            patch.transform.position = new Vector3(0, -0.5f, 0);
            Play.Place("Player", 0, 0, 0);
            p.Do("wait 0.1");
            // After the player moves from the patch to x 20, IsGrounded must still be true one
            // tenth of a second later.
            Play.Place("Player", 20, 0, 0);
            p.Do("wait 0.1");
            Assert.True(PlayerController.Instance.IsGrounded);
        }
    }

    [Fact]
    public void J5_Attack()
    {
        using (var p = new Play("PlayerLevel=6", "GoldTotal=340", "GoldCurrent=100"))
        {
            // A fixed seed makes the random draws in this fight repeatable.
            Random.InitState(5);
            p.Mission(0);
            var boar = Spawn(p, "Boar");
            Play.Place(boar.name, 0, 0.5f, 1.5f);
            // Right after the tap the Attack button is not interactable and a red -30 text shows.
            // The boar's indicator drops to 0.5, so this one hit takes half of its bar.
            var hit = Play.Lines(p.Do("wait 0.1", "tap Attack", "look"));
            Assert.Contains("Attack: Button not interactable", hit);
            Assert.Contains(Object.FindObjectsOfType<TextMesh>(), t => t.text == "-30" && t.color.r == 1 && t.color.g == 0);
            Assert.Equal(0.5f, boar.indicator.value);
            p.Do("wait 1");
            // The direction to the player is taken as pointing to the origin with height dropped.
            // After a second the hit boar must face within 20 degrees of it.
            var toPlayer = -boar.transform.position;
            toPlayer.y = 0;
            Assert.InRange(Vector3.Angle(boar.transform.forward, toPlayer), 0, 20);

            // The second tap kills the boar. This shows a +20 text with red at 1 and green above
            // 0.9, raises gold from 100 to 120 and level from 6 to 7 with the Level UP! label, and
            // sets the player's scale to 0.75.
            var kill = Play.Lines(p.Do("tap Attack", "look"));
            Assert.Contains(Object.FindObjectsOfType<TextMesh>(), t => t.text == "+20" && t.color.r == 1 && t.color.g > 0.9f);
            Assert.Contains("Gold: Text \"120\"", kill);
            Assert.Contains("Level: Text \"7\"", kill);
            Assert.Contains("Label: Text \"Level UP!\"", kill);
            Assert.Equal(0.75f, Engine.FindAnywhere("Player").transform.localScale.x);
        }
    }

    [Fact]
    public void J6_AnimalLife()
    {
        using (var p = new Play())
        {
            // Seed 3 fixes the rat's choices. The 500 frames of 0.02 s make 10 s, during which the
            // rat may only idle or walk.
            Random.InitState(3);
            p.Mission(0);
            var rat = Spawn(p, "Rat");
            var start = rat.transform.position;
            var seen = new HashSet<States>();
            var changes = new List<int>();
            for (int i = 0; i < 500; i++)
            {
                var was = rat.state;
                p.Do("wait 0.02");
                seen.Add(rat.state);
                if (rat.state != was) changes.Add(i);
            }
            Assert.Equal(new HashSet<States> { States.Idle, States.Walk }, seen);
            // One state timer: a state holds at least min_state_time (2 s, 100 frames).
            Assert.All(changes.Skip(1).Select((c, i) => c - changes[i]), gap => Assert.True(gap >= 100, gap + " frames"));
            // The rat has walked away from where it spawned during those 10 s.
            Assert.NotEqual(start, rat.transform.position);
            rat.transform.position = new Vector3(0, 0.5f, 5);
            // Hit for 10 at (0, 0.5, 5), the rat panics and within a second ends 5 to 7 m from
            // that spot.
            p.Do("call \"" + rat.name + "\" TakeDamage 10", "wait 1");
            Assert.Equal(States.Panic, rat.state);
            Assert.InRange(Vector3.Distance(rat.transform.position, new Vector3(0, 0.5f, 5)), 5, 7);

            // A wolf 9 m off notices the player, runs up, then bites every attack_cd (1.5 s = 75 frames).
            var wolf = Spawn(p, "Wolf");
            wolf.transform.position = new Vector3(0, 0.5f, 9);
            var hp = new List<int>();
            var flash = new List<bool>();
            // The 250 frames of 0.02 s make 5 s. Each frame records the player's health and
            // whether the damage flash is shown.
            for (int i = 0; i < 250; i++)
            {
                p.Do("wait 0.02");
                hp.Add(PlayerController.Instance.Stats[StatType.health]);
                flash.Add(Engine.FindAnywhere("DamageFlash").activeSelf);
            }
            // A bite is any frame whose health is below the frame before. Exactly three fit in 5
            // s, 75 frames apart, each takes 9 points, and the flash switches on at that very
            // frame.
            var bites = Enumerable.Range(1, 249).Where(i => hp[i] < hp[i - 1]).ToArray();
            Assert.Equal(3, bites.Length);
            Assert.Equal(new[] { 75, 75 }, bites.Skip(1).Select((b, i) => b - bites[i]));
            Assert.All(bites, b => Assert.Equal(9, hp[b - 1] - hp[b]));
            Assert.All(bites, b => Assert.True(flash[b] && !flash[b - 1]));
            // The health bar ends at the last health divided by 100; for example, 73 would give
            // 0.73.
            Assert.Equal(hp.Last() / 100f, PlayerController.Instance.hp_indicator.Value);

            // With the player moved to (-60, 0, -60), the wolf is back to Idle a second later.
            Play.Place("Player", -60, 0, -60);
            p.Do("wait 1");
            Assert.Equal(States.Idle, wolf.state);
            // The wolf placed 9 m off along z stays unaggressive for 1.1 s, while at 7 m it turns
            // Agressive within 1.1 s.
            wolf.transform.position = new Vector3(-60, 0.5f, -51);
            p.Do("wait 1.1");
            Assert.NotEqual(States.Agressive, wolf.state);
            wolf.transform.position = new Vector3(-60, 0.5f, -53);
            p.Do("wait 1.1");
            Assert.Equal(States.Agressive, wolf.state);
        }
    }

    [Fact]
    public void TakeDamege_ArmourLevelCutsTheBite()
    {
        using (var p = new Play("HigestLevel=2"))
        {
            p.Mission(2);
            var player = PlayerController.Instance;
            // Each case gives the armour level, the damage and the health left from 100. A
            // 10-point bite costs 9, 8 and 6 at levels 1, 5 and 10, and a 100-point bite costs 62
            // at level 10.
            foreach (var (armour, damage, left) in new[] { (1, 10, 91), (5, 10, 92), (10, 10, 94), (10, 100, 38) })
            {
                // The armour level is written straight into the shared StaticData table before
                // each bite, and health is reset to 100.
                StaticData.StatLevels[StatType.armor] = armour;
                player.Stats[StatType.health] = 100;
                player.TakeDamege(damage);
                Assert.Equal(left, player.Stats[StatType.health]);
            }
        }
    }

    [Fact]
    public void AddExp_LevelsUpPastTheTableStepOneLevelACall()
    {
        using (var p = new Play())
        {
            p.Mission(0);
            // 50 experience at level 1 does not level up. One more does, leaving 51 - 50 = 1.
            StaticData.AddExp(50);
            Assert.Equal((1, 50), (StaticData.PlayerLevel, StaticData.ExpCurrent));
            StaticData.AddExp(1);
            Assert.Equal((2, 1), (StaticData.PlayerLevel, StaticData.ExpCurrent));
            // At level 2, 1 + 500 = 501 ends as level 3 with 426, so 75 was taken for level 2. The
            // call stops after that one level even with 426 left over.
            StaticData.AddExp(500);
            Assert.Equal((3, 426), (StaticData.PlayerLevel, StaticData.ExpCurrent));
            // The on-screen Level text follows the change.
            Assert.Contains("Level: Text \"3\"", Play.Lines(p.Do("look")));
        }
    }

    [Fact]
    public void PlayerStats_KeepValuesWithinZeroAndMax()
    {
        // In the stats built here, health is capped at 100 and hunger at 200.
        var stats = new PlayerStats(100, 200, 200, 30, 1, 5);
        // Set values are clamped to the range 0 to max: 150 becomes 100 and -5 becomes 0.
        stats[StatType.health] = 150;
        Assert.Equal(100, stats[StatType.health]);
        stats[StatType.health] = -5;
        Assert.Equal(0, stats[StatType.health]);
        // Decriment at 0 and Incriment at max leave the value where it is. AddValue clamps the
        // same way in both directions.
        stats.Decriment(StatType.health);
        Assert.Equal(0, stats[StatType.health]);
        stats.AddValue(StatType.hunger, -300);
        Assert.Equal(0, stats[StatType.hunger]);
        stats.AddValue(StatType.hunger, 300);
        Assert.Equal(200, stats[StatType.hunger]);
        stats.Incriment(StatType.hunger);
        Assert.Equal(200, stats[StatType.hunger]);
        // Lowering water's max to 150 makes a later set of 500 clamp to 150.
        stats.SetMaxValue(StatType.water, 150);
        stats.SetCurrentValue(StatType.water, 500);
        Assert.Equal(150, stats[StatType.water]);
    }
}
