// J19, J21..J24 of ../shared/JOBS.md: radar, scenery, camera, editor and debug tools.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ToolTests
{
    static Transform At(string name) { return Engine.FindAnywhere(name).transform; }
    static T Get<T>(string name) { return Engine.FindAnywhere(name).GetComponent<T>(); }
    /// <summary>
    /// Opens level n from the menu. For n above 10 it taps Forward first, and otherwise sends a
    /// zero wait so the command list keeps the same shape. Then it taps the number and waits 0.1 so
    /// the level can start. Example: n=12 sends "tap Play", "tap Forward", "tap 12", "wait 0.1".
    /// </summary>
    static void Open(Play p, int n) { p.Do("tap Play", n > 10 ? "tap Forward" : "wait 0", "tap " + n, "wait 0.1"); }
    /// <summary>
    /// Reads the non-public instance field m_Material declared on ImageEffectBase through
    /// reflection, so tests can see which shader values an effect pushed to its material.
    /// </summary>
    static Material M(object e) { return (Material)typeof(ImageEffectBase).GetField("m_Material", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(e); }
    /// <summary>
    /// Collects every message received while Log is subscribed, one per line. It is static and is
    /// not reset between tests.
    /// </summary>
    static string logs = "";
    /// <summary>
    /// Ignores the stack trace and log type and keeps only the message text.
    /// </summary>
    static void Log(string m, string s, LogType t) { logs += m + "\n"; }
    /// <summary>
    /// Builds the exact line that "look" prints for a radar dot: an Image with no sprite, full
    /// fill, and the given color as formatted by Color.ToString.
    /// </summary>
    static string Dot(string name, Color c) { return name + ": Image sprite=none fill=1.00 color=" + c; }

    [Fact]
    public void J19_Radar()
    {
        using var p = new Play("HigestLevel=12");
        Open(p, 12);
        var s = BotController.Instance;
        // Four NPCs of three kinds are spawned, and the second wolf is kept separate so that radar
        // range can be checked.
        NPCBehaviour wolf = s.Spawn("Wolf"), boar = s.Spawn("Boar"), rat = s.Spawn("Rat"), far = s.Spawn("Wolf");
        // The three near animals sit 10 units from the origin in different directions, while the
        // far wolf is 90 units out on +x.
        wolf.transform.position = Vector3.right * 10;
        boar.transform.position = Vector3.back * 10;
        rat.transform.position = Vector3.left * 10;
        far.transform.position = Vector3.right * 90;
        // The short wait lets the radar update before "look" dumps the screen, which Lines splits
        // into separate lines.
        var screen = Play.Lines(p.Do("wait 0.1", "look"));
        // A dot's label comes from the animal's relation and its color matches: red for Enemy,
        // yellow for Neutral and green for Friend. The scene's Baby Animal also appears as a
        // Friend.
        Assert.Contains(Dot("Enemy " + wolf.name, Color.red), screen);
        Assert.Contains(Dot("Neutral " + boar.name, Color.yellow), screen);
        Assert.Contains(Dot("Friend " + rat.name, Color.green), screen);
        Assert.Contains(Dot("Friend Baby Animal", Color.green), screen);
        // The wolf at 90 units must get no dot at all.
        Assert.DoesNotContain(screen, l => l.Contains("Enemy " + far.name));
        // Holding the stick right for half a second turns the player, and the final wait lets the
        // radar catch up.
        p.Do("stick 1 0", "wait 0.5", "stick 0 0", "wait 0.1");
        Assert.InRange(At("Player").eulerAngles.y, 30, 90);
        // The radar's z rotation must match the player's yaw to three decimals, so the radar turns
        // with the player.
        Assert.Equal(At("Player").eulerAngles.y, At("Radar").eulerAngles.z, 3);
        // More animals than dots: the dots run out, the radar goes on.
        p.Do(Enumerable.Repeat("key T", 45).Append("wait 0.1").ToArray());
    }

    [Fact]
    public void J21_Scenery()
    {
        using var p = new Play("HigestLevel=12");
        // Seeding Unity's random generator makes the scenery motion repeatable.
        Random.InitState(3);
        p.Mission(4);
        Vector3 bird = At("Bird").position, dancer = At("Dancer 3").position;
        p.Do("wait 3");
        Assert.NotEqual(bird, At("Bird").position);
        Assert.NotEqual(dancer, At("Dancer 3").position);
        // After moving for three seconds, the bird still stays 10 to 20 units from the Birds
        // center.
        Assert.InRange(Vector3.Distance(At("Bird").position, At("Birds").position), 10, 20);
        // A second flock flies within its own ranges.
        var flock = Object.Instantiate(Engine.FindAnywhere("Birds")).transform;
        // The cloned flock gets its own center and range spheres with radii 40 and 50. After one
        // second its bird must be between those distances from the new center.
        flock.position = new Vector3(0, 30, -100);
        flock.Find("RangeMin").GetComponent<SphereCollider>().radius = 40;
        flock.Find("RangeMax").GetComponent<SphereCollider>().radius = 50;
        p.Do("wait 1");
        Assert.InRange(Vector3.Distance(flock.Find("Bird").position, flock.position), 40, 50);
        // Samples the frog's height ten times, half a second apart. The waits run while ToArray
        // enumerates the Select.
        var frog = Enumerable.Range(0, 10).Select(i => { p.Do("wait 0.5"); return At("Frog").position.y; }).ToArray();
        // The frog must be seen both in the air and on the ground, within 0.001 of zero. It must
        // never drop below -0.001 or rise above 3.
        Assert.Contains(frog, y => y > 0.01f);
        Assert.Contains(frog, y => Mathf.Abs(y) < 0.001f);
        Assert.All(frog, y => Assert.InRange(y, -0.001f, 3));
        // Dancers 1 to 3 must stay within 8 units of Point 1.
        for (int i = 1; i <= 3; i++) Assert.InRange(Vector3.Distance(At("Dancer " + i).position, At("Point 1").position), 0, 8);
        // The clouds play only while the player is high up: they are playing at height 80 and
        // stopped back at the ground.
        Play.Place("Player", 0, 80, 0);
        p.Do("wait 0.1");
        Assert.True(Get<ParticleSystem>("Clouds").isPlaying);
        Play.Place("Player", 0, 0, 0);
        p.Do("wait 0.1");
        Assert.False(Get<ParticleSystem>("Clouds").isPlaying);

        p.Do("tap ToMenu");
        p.Mission(3);
        Play.Place("Player", 4, 0, 4);
        // Eating at (4, 0, 4) in mission 3 moves the progress text to "1/2".
        p.Do("wait 0.1", "tap Eat", "wait 0.1");
        Assert.Contains("Progress: Text \"1/2\"", Play.Lines(p.Do("look")));

        p.Do("tap ToMenu");
        p.Mission(9);
        p.Do("wait 2");
        // In mission 9 the stray boar waits at Point 5 with 0 HP. It reaches 60 HP once the player
        // stands at (30, 0, -20).
        Assert.Equal(At("Point 5").position, At("Stray Boar").position);
        Assert.Equal(0, Get<NPCBehaviour>("Stray Boar").HP);
        Play.Place("Player", 30, 0, -20);
        p.Do("wait 0.1");
        Assert.Equal(60, Get<NPCBehaviour>("Stray Boar").HP);

        p.Do("tap ToMenu");
        Open(p, 12);
        Play.Place("Player", 0, 0, 20);
        p.Do("wait 3");
        // In level 12 the baby animal follows the player to within 8 units over three seconds.
        Assert.InRange(Vector3.Distance(At("Baby Animal").position, At("Player").position), 0, 8);
    }

    [Fact]
    public void J22_Camera()
    {
        using var p = new Play();
        p.Mission(0);
        // The camera's layer cull distances must be exactly the array held by CullDistances.
        Assert.Equal(Get<CullDistances>("Camera").distances, Get<Camera>("Camera").layerCullDistances);
        var gray = Get<GrayscaleEffect>("Camera");
        var color = Get<ColorCorrectionEffect>("Camera");
        var edge = Get<EdgeDetectEffect>("Camera");
        // Assert.Same checks that the material's _RampTex is the very texture object held by each
        // effect.
        Assert.Same(gray.textureRamp, M(gray).GetTexture("_RampTex"));
        Assert.Same(color.textureRamp, M(color).GetTexture("_RampTex"));
        gray.rampOffset = 0.3f;
        edge.threshold = 0.5f;
        // A frame-sized wait lets the effects copy their fields to the materials. rampOffset 0.3
        // arrives unchanged, while a threshold of 0.5 is expected as 0.25 in _Treshold.
        p.Do("wait 0.02");
        Assert.Equal(0.3f, M(gray).GetFloat("_RampOffset"));
        Assert.Equal(0.25f, M(edge).GetFloat("_Treshold"));
    }

    [Fact]
    public void J23_EditorTools()
    {
        using var p = new Play("HigestLevel=4");
        Application.logMessageReceived += Log;
        p.Mission(0);
        // "call Object Method" runs a method on the named object and returns its text output. Here
        // GetRadius yields 5.
        Assert.Equal("5", p.Do("call Missions GetRadius").Trim());
        // This call is expected to be refused, with output beginning "cannot run".
        Assert.StartsWith("cannot run", p.Do("call SpawnZone set_position \"(0, 20, -40)\""));
        p.Do("call LayerFinder Find", "call MonoPull PrintHash");
        Assert.Contains("Ground/\n", logs);
        Assert.Contains("\"Wolf\" :\n\t - Wolf 1", logs);
        p.Do("call MonoPull SetHealthHungred");
        Assert.Equal(new[] { 15, 10 }, At("MonoPull").Find("Rat/Rat").GetComponent<NPCBehaviour>().values.Select(v => v.value));

        var missions = Get<SetObjActiveOnLevel>("Missions");
        // Moving Mission (7) to the front and then calling Sort must put it back at child index 7.
        At("Mission (7)").SetAsFirstSibling();
        p.Do("call Missions Sort");
        Assert.Equal("Mission (7)", missions.transform.GetChild(7).name);
        // Starting from an empty array, InitSetActiveObj and SetReach rebuild entry 4 as " (4)
        // Reach" with no children.
        missions.setActiveObj = new GameObject[0];
        p.Do("call Missions InitSetActiveObj", "call Missions SetReach");
        Assert.Equal(" (4) Reach", missions.setActiveObj[4].name);
        Assert.Equal(0, missions.setActiveObj[4].transform.childCount);
        p.Do("call Missions DestroyOldMission");
        Assert.Equal(0, missions.transform.childCount);
        // After re-instantiation, entry 30 is " (30)", and the Rat clone from MonoPull lands after
        // it as child 31.
        p.Do("call Missions InstatuateSetActiveObj", "call MonoPull \"Instatuate Here\"");
        Assert.Equal((" (30)", "Rat(Clone)"), (missions.setActiveObj[30].name, missions.transform.GetChild(31).name));

        var points = Get<MissionPoints>("MissionPoints");
        // With points cleared to null, InitPoints rebuilds the list, and its last entry has key
        // "10" and point "Start 10".
        points.points = null;
        p.Do("call MissionPoints InitPoints");
        Assert.Equal(("10", "Start 10"), (points.points.Last().key, points.points.Last().t_point.name));
        p.Do("call Allies MaxAllies");
        // MaxAllies stores the indices 0 to 4, and ClearAllyData leaves an empty string and a
        // count of 0.
        Assert.Equal("0,1,2,3,4", PlayerPrefs.GetString("TamedAllies"));
        p.Do("call Allies ClearAllyData");
        Assert.Equal(("", 0), (PlayerPrefs.GetString("TamedAllies"), PlayerPrefs.GetInt("AllyCount")));
        p.Do("call GameController \"Set Player Level\"", "call GameController \"Add Expirience\"");
        Assert.Equal(5, PlayerPrefs.GetInt("PlayerLevel"));
        Assert.Equal(5, StaticData.ExpCurrent);

        BotController.Instance.max_objects = 0;
        p.Do("wait 0.1", "call Spawner Spawn");
        var wolf = BotController.Instance.GetSpawnedObjects().Last();
        Assert.Equal("Wolf", wolf.task_key[0]);
        // Debug.lines records drawn lines as start, end and color. One unit above the wolf, its
        // ranges appear as diagonals from left to forward: red at 2, yellow at 8 and green at 30.
        var w = wolf.transform.position + Vector3.up;
        Assert.Contains((w + Vector3.left * 2, w + Vector3.forward * 2, Color.red), Debug.lines);
        Assert.Contains((w + Vector3.left * 30, w + Vector3.forward * 30, Color.green), Debug.lines);
        Assert.Contains((w + Vector3.left * 8, w + Vector3.forward * 8, Color.yellow), Debug.lines);
        wolf.head = null;
        wolf.indicator = null;
        // Set Anim must find the cleared head and indicator again, as the children named Head and
        // Health.
        p.Do("call \"" + wolf.name + "\" \"Set Anim\"");
        Assert.Equal(("Head", "Health"), (wolf.head.name, wolf.indicator.name));

        Get<Sounder>("Sounder").SourcesCount = 3;
        p.Do("call Sounder Refresh");
        Assert.Equal(3, At("Sounder").childCount);
        var stats = PlayerController.Instance.Stats;
        stats.SetCurrentValue(StatType.health, 1);
        // Revival from the pause screen must restore full health and set the time scale back to 1.
        p.Do("tap Pause", "call DeadScreen Revival");
        Assert.Equal(stats.GetMaxValue(StatType.health), stats.GetCurrentValue(StatType.health));
        Assert.Equal(1, Time.timeScale);
        Assert.InRange(int.Parse(p.Do("call Quests SET")), 0, 3);

        p.Do("call GameController LoadHigest", "wait 0.1");
        Assert.Equal(4, StaticData.MissionLevel);
        // After LoadHigest the mission level is 4, and GetRadius now gives 6 instead of 5.
        Assert.Equal("6", p.Do("call Missions GetRadius").Trim());
        p.Do("call GameController DeletAll");
        Assert.False(PlayerPrefs.HasKey("PlayerLevel"));
        p.Do("tap ToMenu", "wait 0.1");
        PlayerPrefs.SetInt("HigestLevel", 4);
        p.Do("call MenuController Clear");
        Assert.False(PlayerPrefs.HasKey("HigestLevel"));
        // Unsubscribing stops later tests from writing into logs through this handler.
        Application.logMessageReceived -= Log;
    }

    [Fact]
    public void J24_Debug()
    {
        using var p = new Play("HigestLevel=4");
        Application.logMessageReceived += Log;
        p.Mission(4);
        // The debug calls set the player level to 2 and gold to 1050.
        p.Do("call Debug GetLvl", "call Debug GetGold");
        Assert.Equal(2, PlayerPrefs.GetInt("PlayerLevel"));
        Assert.Equal(1050, PlayerPrefs.GetInt("GoldCurrent"));
        var stats = PlayerController.Instance.Stats;
        stats.SetCurrentValue(StatType.hunger, 1);
        p.Do("call Debug RefreshPlayer");
        Assert.Equal(stats.GetMaxValue(StatType.hunger), stats.GetCurrentValue(StatType.hunger));
        // Teleporting from the mission target leaves the player at (0, 0, 52) facing 180.
        Assert.Contains("Player: at (0.00, 0.00, 52.00) facing 180", Play.Lines(p.Do("call Mission TelepotFromMissionTarget", "look")));

        var aux = Get<TaskAuxScript>("TaskAux");
        p.Do("call TaskAux SetMission 1");
        // SetMission 1 moves the zone to (30, 0, 30) with radius 5. correct_zone stays false until
        // the player enters.
        Assert.Equal((new Vector3(30, 0, 30), 5f, false), (aux.transform.position, Get<SphereCollider>("TaskAux").radius, aux.correct_zone));
        Play.Place("Player", 30, 0, 30);
        p.Do("wait 0.1");
        Assert.True(aux.correct_zone);
        // SetMission 0 disables the zone collider and hides its arrow.
        p.Do("call TaskAux SetMission 0");
        Assert.False(Get<SphereCollider>("TaskAux").enabled);
        Assert.False(aux.arrow.gameObject.activeSelf);
        p.Do("call TaskAux DebugActivateTask 1");
        Assert.Contains("ID: 1, Position: (30.00, 0.00, 30.00), Radius: 5, Special: hill", logs);

        // UpGameObject moves MissionBox to sibling index 0, and DownGameObject moves it to index
        // 5.
        p.Do("call MissionBox UpGameObject");
        Assert.Equal(0, At("MissionBox").GetSiblingIndex());
        p.Do("call MissionBox DownGameObject");
        Assert.Equal(5, At("MissionBox").GetSiblingIndex());

        p.Do("call Debug Win", "wait 2");
        Assert.Contains("Reward: Text \"120\"", Play.Lines(p.Do("look")));
        // ClearData reloads the menu scene and resets the highest level to 1 and gold to 50.
        p.Do("call Debug ClearData", "wait 0.1");
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        Assert.Equal((1, 50), (PlayerPrefs.GetInt("HigestLevel"), StaticData.GoldCurrent));
        Application.logMessageReceived -= Log;
    }
}
