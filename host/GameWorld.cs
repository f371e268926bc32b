// The game scene's world: ground, spawn areas, player, animals and their pool, allies, missions, quests.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static partial class GameWorld
{
    /// <summary>
    /// Loaded once from the sound folder in Resources. Clip picks from this array by name, so
    /// BuildPlayer must run after this line.
    /// </summary>
    static AudioClip[] clips;
    /// <summary>
    /// points holds the mission points that At, T, the task aux and the quests find by child name,
    /// so it is set before BuildMissions and BuildQuests run.
    /// </summary>
    static Transform prefabs, points;
    /// <summary>
    /// Set in BuildPlayer. BuildMissions and BuildQuests look up its Arrow and QuestArrow children,
    /// and Wire fills its screen fields.
    /// </summary>
    static PlayerController player;

    public static void Build()
    {
        clips = Resources.LoadAll<AudioClip>("sound");
        prefabs = Kit.Prefabs("World Prefabs");

        // A box 1 high centred at y -0.5 puts its top face at y 0, where the player, animals and
        // points stand.
        var ground = Kit.Make("Ground", null, new Vector3(0, -0.5f, 0), typeof(BoxCollider));
        // Layer 12 is the layer that the SpawnZone's mask 1 << 12 (4096) selects.
        ground.layer = 12;
        ground.GetComponent<BoxCollider>().size = new Vector3(1000, 1, 1000);

        var locations = Kit.Make("SpawnLocations", null, Vector3.zero, typeof(SpawnLocations));
        // Each mask picks one layer: 1 << 8 (256) is the grass layer 8 with rats and boars, and 1
        // << 9 (512) is the forest layer 9 with wolves.
        locations.GetComponent<SpawnLocations>().Keys = new[]
        {
            new SpawnedLayers { layer = 1 << 8, Keys = new System.Collections.Generic.List<string> { "Rat", "Boar" } },
            new SpawnedLayers { layer = 1 << 9, Keys = new System.Collections.Generic.List<string> { "Wolf" } },
        };
        var grass = Kit.Make("Grass", locations.transform);
        // The group's layer is set before Area is called, because each area copies it.
        grass.layer = 8;
        // Area 1 spans x and z from 10 to 50 (centre 30, size 40). Area 2 spans x -55 to -25 and z
        // 5 to 35.
        Area("Area 1", grass.transform, new Vector3(30, 1, 30), new Vector3(40, 2, 40));
        Area("Area 2", grass.transform, new Vector3(-40, 1, 20), new Vector3(30, 2, 30));
        var forest = Kit.Make("Forest", locations.transform);
        forest.layer = 9;
        Area("Area 3", forest.transform, new Vector3(0, 1, 80), new Vector3(40, 2, 30));

        var light = Kit.Make("Directional Light", null, new Vector3(0, 10, 0), typeof(Light));
        light.transform.rotation = Quaternion.Euler(50, -30, 0);
        var day = Kit.Make("DayTime", null, Vector3.zero, typeof(SetDayTime)).GetComponent<SetDayTime>();
        day.nightSky = Kit.Material("NightSky");
        day.daySky = Kit.Material("DaySky");
        day.light = light.GetComponent<Light>();
        day.levels = new[] { 5, 10, 15, 20, 25, 30 };

        // Point 1 to Point 6 take spots[0] to spots[5], so Point 1 is at (0,0,40) and Point 6 at
        // (-40,0,-20). Later code finds them by these names.
        points = Kit.Make("MissionPoints", null, Vector3.zero, typeof(MissionPoints)).transform;
        var spots = new[] { new Vector3(0, 0, 40), new Vector3(30, 0, 30), new Vector3(-30, 0, 30), new Vector3(0, 0, 70), new Vector3(40, 0, -20), new Vector3(-40, 0, -20) };
        for (int i = 0; i < spots.Length; i++) Kit.Make("Point " + (i + 1), points, spots[i]);
        // Start 10 also sits under the mission points. PlayerStartPosition gets it along with
        // level number 10.
        var start = Kit.Make("Start 10", points, new Vector3(50, 0, -50)).transform;
        var playerStart = Kit.Make("PlayerStart", null, Vector3.zero, typeof(PlayerStartPosition));
        playerStart.GetComponent<PlayerStartPosition>().levelNumber = 10;
        playerStart.GetComponent<PlayerStartPosition>().startPosition = start;

        // Only Bird is assigned to a field. TargetPoint, the two range spheres (radius 10 and 20)
        // and the height box are set up by name and size only.
        var birds = Kit.Make("Birds", null, new Vector3(0, 30, 50), typeof(FlyingNeutralController));
        Kit.Make("TargetPoint", birds.transform);
        Kit.Make("RangeMin", birds.transform, Vector3.zero, typeof(SphereCollider)).GetComponent<SphereCollider>().radius = 10;
        Kit.Make("RangeMax", birds.transform, Vector3.zero, typeof(SphereCollider)).GetComponent<SphereCollider>().radius = 20;
        Kit.Make("HeightLimits", birds.transform, Vector3.zero, typeof(BoxCollider)).GetComponent<BoxCollider>().size = new Vector3(40, 10, 40);
        birds.GetComponent<FlyingNeutralController>().Bird = Kit.Make("Bird", birds.transform);

        var frog = Kit.Make("Frog", null, new Vector3(8, 0, -8), typeof(NPCJump), typeof(Rigidbody), typeof(BoxCollider));
        frog.GetComponent<NPCJump>().jumpForce = 3;
        // A BoxCollider's default size is 1, so a centre of 0.5 puts its bottom at the frog's
        // origin, which is the ground's top.
        frog.GetComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        // At mass 10 its pushes (3 on about half the frames) give small hops that gravity brings back down.
        frog.GetComponent<Rigidbody>().mass = 10;
        // A water source worth 30 that also carries the water tag, a renderer, and water_barrel
        // with time 30.
        var barrel = Food("Water Barrel", null, new Vector3(5, 0, 8), FoodType.WaterSingle, StatType.water, 30);
        barrel.gameObject.tag = "water";
        barrel.gameObject.AddComponent<MeshRenderer>();
        barrel.gameObject.AddComponent<water_barrel>().time = 30;
        Food("Bush", null, new Vector3(-5, 0, 8), FoodType.FoodEndless, StatType.hunger, 5);

        // A trigger of radius 3 around the giver. DestroyIfLevelDoesntMatch is given level number
        // 0.
        var giver = Kit.Make("QuestGiver", null, new Vector3(-10, 0, 10), typeof(TaskGiver), typeof(DestroyIfLevelDoesntMatch));
        Trigger(giver, 3);
        giver.GetComponent<DestroyIfLevelDoesntMatch>().levelNumber = 0;

        var zone = Kit.Make("SpawnZone", null, new Vector3(0, 0, -40), typeof(SpawnZone));
        Trigger(zone, 10);
        var spawnZone = zone.GetComponent<SpawnZone>();
        // Only rats, at most 2, within radius 8, placed against the ground's layer 12.
        spawnZone.allowed_objects_keys = new[] { "Rat" };
        spawnZone.max_objects = 2;
        spawnZone.spawn_radius = 8;
        spawnZone.layer_mask = 1 << 12;

        var aux = Kit.Make("TaskAux", null, Vector3.zero, typeof(TaskAuxScript));
        Trigger(aux, 1);
        var auxScript = aux.GetComponent<TaskAuxScript>();
        auxScript.arrow = Kit.Make("AuxArrow", aux.transform).transform;
        // positions, radiuses and special_names are parallel by index: Point 1 goes with 0 and
        // "none", Point 2 with 5 and "hill". They must keep the same length.
        auxScript.positions = new[] { points.Find("Point 1"), points.Find("Point 2") };
        auxScript.radiuses = new[] { 0f, 5f };
        auxScript.special_names = new[] { "none", "hill" };
        Kit.Make("LayerFinder", null, Vector3.zero, typeof(LayerFinder)).GetComponent<LayerFinder>().NeedLayer = "Ground";
        Kit.Make("AllayManager", null, Vector3.zero, typeof(AllayManager)).GetComponent<AllayManager>().StartPos = playerStart.transform;

        // Order matters. BuildMissions needs the player's Arrow and the pool from the two calls
        // before it, and BuildQuests needs QuestArrow. BuildPool's lookup of SpawnLocations needs
        // the object made above.
        BuildPlayer();
        BuildPool();
        BuildAllies();
        BuildMissions();
        BuildQuests();
    }

    /// <summary>Sets the fields of the world's scripts that point at the screen.</summary>
    public static void Wire()
    {
        // Each name must match one given in GameScreen.Build. Attack is read twice, once as its
        // Button and once as its CD_Button.
        player.hp_indicator = Screen<Indicator>("Health");
        player.hunger_indicator = Screen<Indicator>("Hunger");
        player.water_indicator = Screen<Indicator>("Water");
        player.UiLevelText = Screen<Text>("Level");
        player.attack = Screen<Button>("Attack");
        player.attack_button = Screen<CD_Button>("Attack");
        player.btn_eat_image = Screen<Image>("Eat");
        player.btn_ally_image = Screen<Image>("Ally");
        player.damage_popup = Screen<DamagePopup>("DamageFlash");
        // The neutralToAlly added in BuildPlayer gets the Ally button's GameObject.
        player.inter_serch.GetComponent<neutralToAlly>().btnGetAlly = Screen<Image>("Ally").gameObject;
        // Mission and Quests come from BuildMissions and BuildQuests, and QuestsGui from
        // GameScreen.Build, so Wire runs after all of them.
        Kit.Find<TaskController>("Mission").task_box = Screen<MissionBox>("MissionBox");
        Kit.Find<TaskGiverController>("Quests").QuestsGui = Kit.Find("QuestsGui");
    }

    // A screen object by name and kind: some screen names (Health, Popup) are also world names.
    static T Screen<T>(string name) where T : Component
    {
        // FindObjectsOfTypeAll also returns inactive objects, which is how the hidden Eat, Ally
        // and DamageFlash are found. First throws InvalidOperationException if no object of that
        // type has the name.
        return Object.FindObjectsOfTypeAll(typeof(T)).Cast<T>().First(c => c.name == name);
    }

    /// <summary>
    /// Null when no loaded clip has that name.
    /// </summary>
    static AudioClip Clip(string name) { return clips.FirstOrDefault(c => c.name == name); }

    static void Area(string name, Transform group, Vector3 position, Vector3 size)
    {
        var area = Kit.Make(name, group, position, typeof(BoxCollider));
        // The area takes its group's layer, so the SpawnLocations masks reach it through the
        // group.
        area.layer = group.gameObject.layer;
        area.GetComponent<BoxCollider>().size = size;
        // A trigger detects overlaps without blocking anything that moves through it.
        area.GetComponent<BoxCollider>().isTrigger = true;
    }

    static SphereCollider Trigger(GameObject go, float radius)
    {
        // Adds a sphere trigger to an object that already exists and returns it.
        var sphere = go.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        sphere.radius = radius;
        return sphere;
    }

    static Food Food(string name, Transform parent, Vector3 position, FoodType type, StatType stat, int value)
    {
        var food = Kit.Make(name, parent, position, typeof(Food), typeof(BoxCollider)).GetComponent<Food>();
        // These two members are set by name through Kit.Set, unlike the fields below, which are
        // assigned directly.
        Kit.Set(food, "obj_interractable_type", InterractableType.Food);
        Kit.Set(food, "type_of_food", type);
        // One stat pair per food; for example, the barrel gives water 30. task_key starts empty,
        // and callers such as the apples overwrite it.
        food.values = new[] { new StatValuePair { type = stat, value = value } };
        food.task_key = new string[0];
        return food;
    }

    static void BuildPlayer()
    {
        var go = Kit.Make("Player", null, Vector3.zero, typeof(PlayerController), typeof(Rigidbody), typeof(CapsuleCollider), typeof(HeightSlider));
        go.tag = "Player";
        var capsule = go.GetComponent<CapsuleCollider>();
        // Height 2 with the centre at y 1 puts the capsule's bottom at the player's origin and its
        // top at y 2.
        capsule.height = 2;
        capsule.radius = 0.5f;
        capsule.center = new Vector3(0, 1, 0);
        player = go.GetComponent<PlayerController>();
        player.base_speed = 6;
        player.back_speed = 3;
        player.rotation_speed = 120;
        player.inertiaCoefficient = 2;
        player.attack_cd = 1;
        player.playerHeight = go.GetComponent<HeightSlider>();
        player.eat_spr = Kit.Sprite("eat");
        player.drink_spr = Kit.Sprite("drink");
        player.ally_spr = Kit.Sprite("ally");
        player.baby_spr = Kit.Sprite("baby");
        // Clip returns null for a missing name, so a sound absent from Resources leaves its field
        // null.
        player.attack_snd = Clip("attack");
        player.eat_snd = Clip("eat");
        player.drink_snd = Clip("drink");
        player.jump_snd = Clip("jump");

        var t = go.transform;
        player.head = Kit.Make("Head", t, new Vector3(0, 1.5f, 0)).transform;
        player.GrapTarget = Kit.Make("GrapTarget", t, new Vector3(0, 1, 1)).transform;
        // A trigger of radius 3 around the player's middle carries InterractableSercher and
        // neutralToAlly. Wire later gives neutralToAlly the Ally button.
        var search = Kit.Make("InteractableTrigger", t, new Vector3(0, 1, 0), typeof(InterractableSercher));
        Trigger(search, 3);
        search.AddComponent<neutralToAlly>();
        player.inter_serch = search.GetComponent<InterractableSercher>();
        // A small sphere of radius 0.2 at the player's feet.
        Trigger(Kit.Make("GroundChecker", t, Vector3.zero, typeof(PlayerGroundChecker)), 0.2f);

        var model = Kit.Make("Model", t, Vector3.zero, typeof(Animator));
        player.anim = model.GetComponent<Animator>();
        // Move carries MotionSpeedSMB. Attack1 lasts 0.5 and then returns to Move. The transition
        // without a source enters Attack1 on Attack.
        player.anim.runtimeAnimatorController = new RuntimeAnimatorController()
            .AddState("Move", 0f, null, null, typeof(MotionSpeedSMB))
            .AddState("Attack1", 0.5f, "Move")
            .AddTransition(null, "Attack1", "Attack");

        // The camera sits 4 up and 8 behind as a child, so it follows the player. The MainCamera
        // tag lets Camera.main find it.
        var cam = Kit.Make("Camera", t, new Vector3(0, 4, -8), typeof(Camera), typeof(CullDistances), typeof(GrayscaleEffect), typeof(ColorCorrectionEffect), typeof(EdgeDetectEffect));
        cam.tag = "MainCamera";
        player.camera = cam.GetComponent<Camera>();
        // One distance per Unity layer (32 in all). Only grass layer 8 (150) and forest layer 9
        // (200) get a value; the rest stay 0.
        var distances = new float[32];
        distances[8] = 150;
        distances[9] = 200;
        cam.GetComponent<CullDistances>().distances = distances;
        var gray = cam.GetComponent<GrayscaleEffect>();
        // The effects get shader and texture objects that only carry a name here.
        gray.shader = new Shader { name = "Grayscale" };
        gray.textureRamp = new Texture2D { name = "GrayscaleRamp" };
        var color = cam.GetComponent<ColorCorrectionEffect>();
        color.shader = new Shader { name = "ColorCorrection" };
        color.textureRamp = new Texture2D { name = "ColorRamp" };
        cam.GetComponent<EdgeDetectEffect>().shader = new Shader { name = "EdgeDetect" };

        Kit.Make("Clouds", t, new Vector3(0, 2, 0), typeof(PlayerClouds), typeof(ParticleSystem));
        // Arrow and QuestArrow are looked up by these names in BuildMissions and BuildQuests.
        Kit.Make("Arrow", t, new Vector3(0, 3, 0));
        Kit.Make("QuestArrow", t, new Vector3(0, 3, 0));
        player.step_snd = Kit.Make("Steps", t, Vector3.zero, typeof(AudioSource)).GetComponent<AudioSource>();
        player.playerMotionAudioSource = Kit.Make("Motion", t, Vector3.zero, typeof(AudioSource)).GetComponent<AudioSource>();
        player.playerAirMotionAudioSource = Kit.Make("Air", t, Vector3.zero, typeof(AudioSource)).GetComponent<AudioSource>();
    }
}
