// J11 and J12 of ../shared/JOBS.md: population and missions, and the rules they rest on.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class MissionTests
{
    // Puts the player a few metres south of the first live thing (not a pool's group) whose name starts with name.
    static void Near(string name, float back = 2)
    {
        var at = Object.FindObjectsOfType<Transform>().First(t => t.name.StartsWith(name) && (t.childCount == 0 || t.GetComponent<Collider>()) && !(t.GetComponent<NPCBehaviour>()?.Dead ?? false)).position;
        Play.Place("Player", at.x, 0, at.z - back);
    }

    static string After(string[] lines, string name) { return lines[Array.FindIndex(lines, l => l.StartsWith(name + ":")) + 1]; }

    // Issue 6's check: three rats killed and eaten on mission 2, the reward counted up, banked and doubled, then mission 3.
    [Fact]
    public void J12_KillRatsWinAndGoOn()
    {
        using var p = new Play("HigestLevel=2");
        Random.InitState(2);
        var start = Play.Lines(p.Mission(2) + p.Do("wait 40", "look"));
        Assert.Contains("Task: Text \"Kill 3 rats\"", start);
        Assert.Contains("Progress: Text \"0/3\"", start);
        Assert.Contains("Gold: Text \"50\"", start);
        Assert.Contains("fill=0.90", After(start, "Hunger"));
        for (int i = 1; i <= 3; i++)
        {
            Near("Rat", 4);
            var kill = Play.Lines(p.Do("stick 0 1", "wait 0.3", "stick 0 0", "tap Attack", "look"));
            Assert.Contains("Gold: Text \"" + (50 + 10 * i) + "\"", kill);
            Assert.Contains("Progress: Text \"" + i + "/3\"", kill);
            var eat = Play.Lines(p.Do("tap Eat", "look", "wait 1"));
            Assert.Contains(eat, l => l.EndsWith("TextMesh \"Health +5 \\n Food +20\""));
            Assert.Contains("fill=1.00", After(eat, "Hunger"));
        }
        var counting = Play.Lines(p.Do("wait 1.5", "look"));
        Assert.Contains("Gold: Text \"80\"", counting);
        Assert.Contains(counting, l => l.StartsWith("Reward: Text") && l != "Reward: Text \"0\"" && l != "Reward: Text \"100\"");
        var banked = Play.Lines(p.Do("wait 1", "look"));
        Assert.Contains("Reward: Text \"100\"", banked);
        Assert.Contains("Gold: Text \"180\"", banked);
        var doubled = p.Do("tap DoubleReward", "look");
        Assert.Contains("Ad: rewarded ad watched", doubled);
        Assert.Contains("Reward: Text \"200\"", Play.Lines(doubled));
        Assert.Contains("Gold: Text \"280\"", Play.Lines(doubled));
        Assert.Contains("Task: Text \"Eat 2 apples\"", Play.Lines(p.Do("tap Next", "wait 0.1", "look")));
        Assert.Equal(3, StaticData.MissionLevel);
        Assert.Equal(280, StaticData.GoldCurrent);
    }

    // Every other kind of mission counts in the box and completes; the next level opens (none after 30); Restart or Menu leaves.
    [Theory]
    [InlineData(3, "2/2", "WinRestart", 1, "near Apple 1;tap Eat;near Apple 2;tap Eat")]
    [InlineData(4, "", "WinMenu", 1, "stick 0 1;wait 7")]
    [InlineData(6, "0/1", "WinRestart", 1, "near Lake;tap Eat")]
    [InlineData(7, "0/1", "WinRestart", 1, "near Lost Rat;tap Grab;near Point 3")]
    [InlineData(8, "5/5", "WinRestart", 5, "wait 2;near Boar;tap Attack;wait 1.1;tap Attack;tap Eat")]
    [InlineData(9, "2/2", "WinRestart", 2, "near Boar;tap Attack;wait 1.1;tap Attack;wait 1.1")]
    [InlineData(12, "0/1", "WinRestart", 1, "stick 0 1;wait 12.5;stick 0 0;wait 5")]
    [InlineData(14, "3/3", "WinRestart", 3, "wait 2;near Rat;tap Attack;tap Eat;wait 1")]
    [InlineData(30, "0/8", "WinMenu", 1, "call Mission CompleteMission")]
    public void J12_EveryKindCompletes(int mission, string progress, string button, int times, string steps)
    {
        using var p = new Play("HigestLevel=" + mission);
        Random.InitState(mission);
        p.Mission(mission);
        for (int i = 0; i < times; i++)
        {
            foreach (var step in steps.Split(';'))
            {
                if (step.StartsWith("near ")) Near(step.Substring(5));
                p.Do(step.StartsWith("near ") ? "wait 0.1" : step);
            }
        }
        var won = Play.Lines(p.Do("wait 3", "look"));
        Assert.Contains("Progress: Text \"" + progress + "\"", won);
        Assert.Contains("WinMenu: Button interactable", won);
        Assert.Equal(mission < 30, won.Contains("Next: Button interactable"));
        Assert.Equal(Math.Min(mission + 1, 30), StaticData.HigestLevel);
        p.Do("tap " + button, "wait 0.1");
        Assert.Equal(button == "WinMenu" ? "menu" : "game", SceneManager.GetActiveScene().name);
        Assert.Equal(mission, StaticData.MissionLevel);
    }

    // Whether a point lies over one of the areas of a SpawnLocations group (Grass or Forest).
    static bool Over(string group, Vector3 at) { return Engine.FindAnywhere(group).GetComponentsInChildren<BoxCollider>().Any(b => Mathf.Abs(at.x - b.bounds.center.x) <= b.bounds.extents.x && Mathf.Abs(at.z - b.bounds.center.z) <= b.bounds.extents.z); }

    // Animals come from the pool onto their ground layer, far ones go back, T brings a wolf, the spawn zone fills with rats and clears.
    [Fact]
    public void J11_Population()
    {
        using var p = new Play("HigestLevel=3");
        Random.InitState(1);
        p.Mission(3);
        Play.Place("Player", 0, 0, 50);
        var spawned = new System.Collections.Generic.List<(string key, Vector3 at, Transform pool)>();
        var spawner = BotController.Instance;
        spawner.OnSpawn += npc => spawned.Add((npc.task_key[0], npc.transform.position, npc.transform.parent.parent));
        p.Do("wait 4");
        Assert.Equal(8, spawner.GetSpawnedObjects().Count);
        Assert.Contains(spawned, s => s.key == "Wolf");
        Assert.All(spawned, s => Assert.True(s.pool == MonoPull.Instance.transform && Over(s.key == "Wolf" ? "Forest" : "Grass", s.at), s.ToString()));
        Play.Place("Player", 0, 0, -400);
        p.Do("wait 1");
        Assert.True(spawner.GetSpawnedObjects().Count <= 1);
        Play.Place("Player", 0, 0, 0);
        int before = spawned.Count;
        p.Do("key T");
        Assert.Equal("Wolf", spawned[before].key);
        Play.Place("Player", 0, 0, -40);
        int Rats() => Object.FindObjectsOfType<NPCBehaviour>().Count(n => n.task_key[0] == "Rat" && Vector3.Distance(n.transform.position, new Vector3(0, 0, -40)) <= 10);
        p.Do("wait 0.1");
        Assert.Equal(2, Rats());
        Play.Place("Player", 0, 0, 0);
        p.Do("wait 0.1");
        Assert.Equal(0, Rats());
    }

    // Pop hands out free nodes first, Extend clones the template beside it, Return frees a node; an object of no group throws.
    [Fact]
    public void Pool_PopReturnExtend()
    {
        using var p = new Play();
        var pool = new GameObject("Pool").AddComponent<MonoPull>();
        var group = new GameObject("Egg").transform;
        group.SetParent(pool.transform);
        new GameObject("Template").transform.SetParent(group);
        var made = new GameObject("Made");
        made.transform.SetParent(group);
        made.SetActive(false);
        pool.Init();
        Assert.Same(made, pool.Pop("Egg"));
        Assert.True(made.activeSelf);
        var clone = pool.Pop("Egg");
        Assert.Same(group, clone.transform.parent);
        Assert.Equal("Egg " + clone.transform.GetInstanceID(), clone.name);
        pool.Return(made);
        Assert.False(made.activeSelf);
        Assert.Same(made, pool.Pop("Egg"));
        Assert.Throws<InvalidOperationException>(() => pool.Return(new GameObject("Stranger")));
    }

    // The key comes from the layer the ray hits: forest gives wolves, grass rats or boars, and no area in reach a key of the default layer (grass) on it.
    [Fact]
    public void Spawn_KeyByGroundLayer()
    {
        using var p = new Play("HigestLevel=3");
        p.Mission(3);
        foreach (var (z, keys, group) in new[] { (110, "Wolf", "Forest"), (-20, "Rat Boar", "Grass"), (-400, "Rat Boar", "Grass") })
        {
            Play.Place("Player", z == -20 ? 30 : 0, 0, z);
            for (int i = 0; i < 10; i++)
            {
                var npc = BotController.Instance.Spawn();
                Assert.Contains(npc.task_key[0], keys.Split(' '));
                Assert.True(Over(group, npc.transform.position));
            }
        }
    }

    // A task with a zone counts only inside it, and the arrow points at the zone while the player is outside.
    [Fact]
    public void Task_ProgressInsideAndOutsideZone()
    {
        using var p = new Play("HigestLevel=3");
        p.Mission(3);
        var task = MainConroller.Instance.task_controller;
        task.tasks[3].radius = 5;
        task.SetTask(3);
        Near("Apple 2");
        p.Do("wait 0.1");
        var arrow = PlayerController.Instance.transform.Find("Arrow");
        Assert.True(arrow.gameObject.activeSelf);
        Assert.True(Vector3.Angle(arrow.up, task.transform.position - arrow.position) < 1);
        Assert.Contains("Progress: Text \"0/2\"", Play.Lines(p.Do("tap Eat", "look")));
        Near("Apple 1");
        p.Do("wait 0.1");
        Assert.False(arrow.gameObject.activeSelf);
        Assert.Contains("Progress: Text \"1/2\"", Play.Lines(p.Do("tap Eat", "look")));

        // Kills count only inside the zone and leave the task's template whole; an eaten corpse counts only by its key.
        foreach (var id in new[] { 2, 8 })
        {
            task.tasks[id].point = Engine.FindAnywhere("Point 1").transform;
            task.tasks[id].radius = 5;
            task.SetTask(id);
            Play.Place("Player", 0, 0, 0);
            p.Do("wait 0.1");
            BotController.Instance.Spawn("Rat").TakeDamage(100);
            Assert.Equal(task.tasks[id].task_key_value.value, task.Current_task.TotalReq);
            Play.Place("Player", 0, 0, 40);
            p.Do("wait 0.1");
            BotController.Instance.Spawn("Rat").TakeDamage(100);
            Assert.Contains("Progress: Text \"1/" + task.tasks[id].task_key_value.value + "\"", Play.Lines(p.Do("look")));
        }
        task.SetTask(14);
        var boar = BotController.Instance.Spawn("Boar");
        boar.TakeDamage(100);
        boar.Eated();
        Assert.Contains("Progress: Text \"0/3\"", Play.Lines(p.Do("look")));
    }
}
