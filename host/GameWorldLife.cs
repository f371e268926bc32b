// The game scene's living part: animals and their pool, the spawner, allies, missions with their tasks, quests.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

static partial class GameWorld
{
    /// <summary>
    /// Set in BuildPool. BuildMissions then sets its Here, so BuildPool must run first.
    /// </summary>
    static MonoPull pool;

    /// <summary>
    /// One controller is built with the class and shared by every animal. Idle goes to Attack when
    /// Agrro and AttackRange are both true. Attack lasts 0.5 with NPCAttackSMB and ends in Wait.
    /// Wait returns to Attack on AttackEnable while AttackRange holds, or to Idle once Agrro is
    /// false. No transition here leads into Death.
    /// </summary>
    static readonly RuntimeAnimatorController animalController = new RuntimeAnimatorController()
        .AddState("Idle")
        .AddState("Attack", 0.5f, "Wait", null, typeof(NPCAttackSMB))
        .AddState("Wait")
        .AddState("Death")
        .AddTransition("Idle", "Attack", null, ("Agrro", true), ("AttackRange", true))
        .AddTransition("Wait", "Attack", "AttackEnable", ("AttackRange", true))
        .AddTransition("Wait", "Idle", null, ("Agrro", false));

    /// <summary>
    /// Shared by every ally. Idle goes to Attack on AttackEnable only while both Agrro and
    /// AttackRange are true, and Attack returns to Idle after 0.5.
    /// </summary>
    static readonly RuntimeAnimatorController allyController = new RuntimeAnimatorController()
        .AddState("Idle")
        .AddState("Attack", 0.5f, "Idle", null, typeof(NPCAttackSMB))
        .AddTransition("Idle", "Attack", "AttackEnable", ("Agrro", true), ("AttackRange", true));

    /// <summary>One animal of the shared shape; kind is Rat, Boar or Wolf.</summary>
    static NPCBehaviour Animal(string kind, string name, Transform parent, Vector3 position)
    {
        var go = Kit.Make(name, parent, position, typeof(NPCBehaviour), typeof(Rigidbody), typeof(CapsuleCollider), typeof(BoxCollider));
        // Every kind is tagged Enemy, rats included.
        go.tag = "Enemy";
        go.GetComponent<CapsuleCollider>().height = 1;
        // The capsule 1 high and the box (default size 1) both centre at y 0.5, so both rest on
        // the animal's origin.
        go.GetComponent<CapsuleCollider>().center = go.GetComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        var npc = go.GetComponent<NPCBehaviour>();
        // Set by name through Kit.Set, as in Food. Each animal counts as a single food.
        Kit.Set(npc, "obj_interractable_type", InterractableType.Enemy);
        Kit.Set(npc, "type_of_food", FoodType.FoodSingle);
        // The kind is the task key, which is what tasks such as Kill Rat or Eat Boar name.
        npc.task_key = new[] { kind };
        npc.mobility = 0.5f;
        npc.rotation_speed = 5;
        npc.walk_speed = 2;
        npc.min_state_time = 2;
        npc.max_state_time = 5;
        npc.dash_speed = 6;
        npc.attack_cd = 1.5f;
        npc.attack_range = 2;
        npc.calm_down_distance = 30;
        // Sounds are given here as names, unlike the player's AudioClips.
        npc.attack_snd = "attack";
        npc.hit_snd = "hit";
        npc.die_snd = "die";

        var model = Kit.Make("Model", go.transform, Vector3.zero, typeof(Animator), typeof(AnimationEventRef));
        npc.anim = model.GetComponent<Animator>();
        npc.anim.runtimeAnimatorController = animalController;
        npc.anim_ref = model.GetComponent<AnimationEventRef>();
        npc.head = Kit.Make("Head", go.transform, new Vector3(0, 0.8f, 0)).transform;
        // This child is named Health like the HUD gauge, which is why GameWorld.Screen filters by
        // type.
        var health = Kit.Make("Health", go.transform, new Vector3(0, 1.5f, 0), typeof(HealthIndicator));
        npc.indicator = health.GetComponent<HealthIndicator>();
        npc.indicator.anim_time = 0.3f;
        npc.indicator.sr_back = Kit.Make("Back", health.transform, Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        npc.indicator.sr_fill = Kit.Make("Fill", health.transform, Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();

        int heal, food;
        // Any kind other than Rat or Boar falls to default and becomes a wolf: aggressive, 60 hp,
        // damage 10, reward 25, with an auto battle range.
        switch (kind)
        {
            case "Rat":
                npc.coward = true;
                npc.max_hp = 30;
                npc.reward = 10;
                heal = 5; food = 20;
                break;
            case "Boar":
                npc.damage = 8;
                npc.max_hp = 60;
                npc.reward = 20;
                heal = 10; food = 40;
                break;
            default:
                npc.agressive = true;
                npc.distanceAgressive = 100;
                npc.damage = 10;
                npc.max_hp = 60;
                npc.reward = 25;
                heal = 10; food = 30;
                var range = go.AddComponent<NPCAutoBattleRange>();
                // A squared range: 64 stands for 8 units.
                range.agrro_range_sqr = 64;
                var ranges = go.AddComponent<EditorNPC_ranges>();
                ranges.npc_behaviour = npc;
                ranges.battle_range = range;
                break;
        }
        // Eating the animal gives health and hunger by kind: rat 5 and 20, boar 10 and 40, wolf 10
        // and 30.
        npc.values = new[] { new StatValuePair { type = StatType.health, value = heal }, new StatValuePair { type = StatType.hunger, value = food } };
        return npc;
    }

    static void BuildPool()
    {
        pool = Kit.Make("MonoPull", null, Vector3.zero, typeof(MonoPull)).GetComponent<MonoPull>();
        pool.key = "Rat";
        // A hidden Popup Text template under a Popup child, with a TextMesh for its text, TTL 1
        // and speed 1.
        var text = Kit.Make("Popup Text", Kit.Make("Popup", pool.transform).transform, Vector3.zero, typeof(InGamePopup), typeof(TextMesh), typeof(MeshRenderer));
        text.SetActive(false);
        var popup = text.GetComponent<InGamePopup>();
        popup.text = text.GetComponent<TextMesh>();
        popup.TTL = 1;
        popup.speed = 1;
        // 3 rats, 1 boar and 2 wolves, each kind in its own group. The first of each is named by
        // the kind alone (Rat, Rat 1, Rat 2), and all start inactive.
        foreach (var (kind, count) in new[] { ("Rat", 3), ("Boar", 1), ("Wolf", 2) })
        {
            var group = Kit.Make(kind, pool.transform).transform;
            for (int i = 0; i < count; i++) Animal(kind, i == 0 ? kind : kind + " " + i, group, Vector3.zero).gameObject.SetActive(false);
        }

        var spawner = Kit.Make("Spawner", null, Vector3.zero, typeof(BotController)).GetComponent<BotController>();
        spawner.default_key = "Rat";
        spawner.key = "Wolf";
        // Spawns land 20 to 60 units out. destroy_radius_sqr 10000 is 100 squared, beyond the
        // largest spawn radius.
        spawner.min_spawn_radius = 20;
        spawner.max_spawn_radius = 60;
        spawner.destroy_radius_sqr = 10000;
        spawner.max_objects = 8;
        // The default mask is grass layer 8, the same as in SpawnLocations.
        spawner.default_layer_mask = 1 << 8;
        // Found by name. The object is made in Build before BuildPool is called.
        spawner.SL = Kit.Find<SpawnLocations>("SpawnLocations");
    }

    static Ally AllyBody(string name, Transform parent, Vector3 position)
    {
        var go = Kit.Make(name, parent, position, typeof(Ally), typeof(CapsuleCollider), typeof(Rigidbody), typeof(allyScript));
        go.tag = "ally";
        // A kinematic body is not moved by forces or collisions.
        go.GetComponent<Rigidbody>().isKinematic = true;
        go.GetComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
        var ally = go.GetComponent<Ally>();
        ally.move_speed = 5;
        ally.damage = 10;
        // Squared ranges: attack 4 stands for 2 units, and follow 16 for 4 units.
        ally.attack_range_sqr = 4;
        ally.follow_range_sqr = 16;
        ally.agrro_time = 5;
        ally.attack_cd = 1;
        ally.rotation_speed = 2;
        var model = Kit.Make("Model", go.transform, Vector3.zero, typeof(Animator), typeof(AnimationEventRef));
        ally.anim = model.GetComponent<Animator>();
        ally.anim.runtimeAnimatorController = allyController;
        ally.anim_event = model.GetComponent<AnimationEventRef>();
        return ally;
    }

    static void BuildAllies()
    {
        // One Baby under prefabs is the prefab for all five allies.
        var baby = AllyBody("Baby", prefabs, Vector3.zero).gameObject;
        var allies = Kit.Make("Allies", null, Vector3.zero, typeof(AllyController)).GetComponent<AllyController>();
        allies.allies = new List<Ally>();
        for (int i = 1; i <= 5; i++)
        {
            // Allies 1 to 5 stand at x 17, 19, 21, 23 and 25 on z 10.
            var ally = AllyBody("Ally " + i, allies.transform, new Vector3(15 + 2 * i, 0, 10));
            ally.prefab = baby;
            allies.allies.Add(ally);
        }
    }

    /// <summary>
    /// Transform.Find returns null for a missing name, so a wrong point name throws here when
    /// position is read.
    /// </summary>
    static Vector3 At(string point) { return points.Find(point).position; }

    static void BuildMissions()
    {
        var missions = Kit.Make("Missions", null, Vector3.zero, typeof(SetObjActiveOnLevel));
        var levels = missions.GetComponent<SetObjActiveOnLevel>();
        // 31 holders, Mission (0) to Mission (30), so each index equals the number in its name.
        // SetObjActiveOnLevel gets them in that order.
        levels.setActiveObj = new GameObject[31];
        for (int i = 0; i <= 30; i++) levels.setActiveObj[i] = Kit.Make("Mission (" + i + ")", missions.transform);
        pool.Here = missions.transform;
        // m[i] is the transform of Mission (i) and is used to place that mission's objects.
        var m = System.Array.ConvertAll(levels.setActiveObj, go => go.transform);

        for (int i = 1; i <= 2; i++)
        {
            // Apple 1 at x 4 and Apple 2 at x -4, both under Mission (3), with the task key Apple
            // that entry 3 counts.
            var apple = Food("Apple " + i, m[3], new Vector3(i == 1 ? 4 : -4, 0, 6), FoodType.FoodSingle, StatType.hunger, 10);
            apple.task_key = new[] { "Apple" };
            apple.gameObject.AddComponent<QuestItem>();
        }
        var dancers = new[] { new Vector3(5, 0, 40), new Vector3(-5, 0, 40), new Vector3(0, 0, 45) };
        for (int i = 0; i < dancers.Length; i++)
        {
            // Three dancers under Mission (4), all heading for Point 1.
            var dancer = Kit.Make("Dancer " + (i + 1), m[4], dancers[i], typeof(NPCDance)).GetComponent<NPCDance>();
            dancer.target = points.Find("Point 1");
            dancer.speed = 3;
            dancer.rotation_speed = 1;
        }
        // The Lake under Mission (6) at Point 6 (-40,0,-20): a 10 by 10 box of endless water worth
        // 50.
        Food("Lake", m[6], At("Point 6"), FoodType.WaterEndless, StatType.water, 50).GetComponent<BoxCollider>().size = new Vector3(10, 1, 10);
        // The Lost Rat under Mission (7) at Point 2. Entry 7 names it as the point and Point 3 as
        // the place to take it.
        Animal("Rat", "Lost Rat", m[7], At("Point 2")).gameObject.AddComponent<QuestItem>();
        var boar = Animal("Boar", "Stray Boar", m[9], At("Point 5")).gameObject;
        // It stays put until the player comes within 20 m (the scripts' 100 m reach the start point).
        boar.AddComponent<ConfineBot>().canMoveWhenPlayerCloserThan = 20;
        boar.AddComponent<NPCDontMove>().canMoveWhenPlayerCloserThan = 20;
        // Baby Animal and Mother both sit under Mission (12). Entry 12 points at Mother, which has
        // its tag and a trigger of radius 3.
        var baby = Kit.Make("Baby Animal", m[12], new Vector3(3, 0, -3), typeof(FollwingAnimals), typeof(Animator), typeof(CapsuleCollider), typeof(Rigidbody));
        baby.GetComponent<Rigidbody>().isKinematic = true;
        baby.GetComponent<FollwingAnimals>().anim = baby.GetComponent<Animator>();
        var mother = Kit.Make("Mother", m[12], At("Point 4"));
        mother.tag = "Mother";
        Trigger(mother, 3);

        var mission = Kit.Make("Mission", null, Vector3.zero, typeof(TaskController));
        Trigger(mission, 1);
        var tasks = mission.GetComponent<TaskController>();
        // Found under the player, so BuildPlayer must already have run.
        tasks.arrow = player.transform.Find("Arrow");
        tasks.MP = points.GetComponent<MissionPoints>();
        tasks.SOAOL = levels;
        tasks.current_task = new Task();
        // Short aliases to keep the list below readable.
        const TaskAction Eat = TaskAction.Eat, Kill = TaskAction.Kill, All = TaskAction.KillThemAll, Reach = TaskAction.Reach;
        // 31 entries for indices 0 to 30, matching the holders. For example, entry 3 eats the
        // apples of Mission (3), entry 7 carries the rat of Mission (7), and entry 12 brings the
        // baby of Mission (12). T resolves named points and objects while the list is built, so
        // they must already exist.
        tasks.tasks = new List<Task>
        {
            T("Roam free", Eat, "", 0, 0),
            T("Learn the basics", Kill, "Rat", 1, 50),
            T("Kill 3 rats", Kill, "Rat", 3, 100),
            T("Eat 2 apples", Eat, "Apple", 2, 100, "Apple 1"),
            T("Reach the dancers", Reach, "", 0, 120, "Point 1", 5),
            T("Kill 2 wolves", Kill, "Wolf", 2, 150),
            T("Drink at the lake", Eat, "Water", 1, 100, "Lake"),
            T("Carry the lost rat to the hill", TaskAction.Take, "Rat", 1, 150, "Lost Rat", 5, "Point 3"),
            T("Kill 5 animals", All, "", 5, 150),
            T("Kill 2 stray boars", TaskAction.Save, "Boar", 2, 150),
            T("Bring your herd to the marked place", TaskAction.Bring, "", 0, 150, "Point 1", 5),
            T("Lead your herd to the hill", Reach, "", 0, 200, "Point 3", 5),
            T("Bring the baby to its mother", Kill, "Baby", 1, 200, "Mother"),
            T("Kill 3 wolves", Kill, "Wolf", 3, 200),
            T("Eat 3 rats", Eat, "Rat", 3, 200),
            T("Kill 2 boars", Kill, "Boar", 2, 200),
            T("Kill 8 animals", All, "", 8, 200),
            T("Reach the marked place", Reach, "", 0, 200, "Point 5", 5),
            T("Kill 4 wolves", Kill, "Wolf", 4, 200),
            T("Eat 2 boars", Eat, "Boar", 2, 200),
            T("Reach the marked place", Reach, "", 0, 200, "Point 4", 5),
            T("Kill 6 rats", Kill, "Rat", 6, 200),
            T("Kill 10 animals", All, "", 10, 200),
            T("Kill 5 wolves", Kill, "Wolf", 5, 200),
            T("Eat 5 rats", Eat, "Rat", 5, 200),
            T("Kill 4 boars", Kill, "Boar", 4, 200),
            T("Reach the marked place", Reach, "", 0, 200, "Point 2", 5),
            T("Kill 6 wolves", Kill, "Wolf", 6, 200),
            T("Eat 3 wolves", Eat, "Wolf", 3, 200),
            T("Kill 12 animals", All, "", 12, 200),
            T("Kill 8 wolves", Kill, "Wolf", 8, 200),
        };
    }

    // A task; point and takePoint name a mission point or a mission's object.
    static Task T(string description, TaskAction action, string key, int count, int reward, string point = null, float radius = 0, string takePoint = null)
    {
        // A null point or takePoint gives a null Transform. Otherwise Kit.Find resolves the name,
        // such as "Lake" from BuildMissions or "Point 3". Reach and Bring tasks pass key "" and
        // count 0.
        return new Task
        {
            description = description,
            action_req = action,
            task_key_value = new Task.TaskKeyValuePair(key, count),
            point = point == null ? null : Kit.Find(point).transform,
            takePoint = takePoint == null ? null : Kit.Find(takePoint).transform,
            radius = radius,
            reward = reward,
        };
    }

    static void BuildQuests()
    {
        // A quest template under prefabs with a trigger of radius 1, given to the controller as
        // PrfQuest.
        var quest = Kit.Make("Quest", prefabs, Vector3.zero, typeof(QuestControll));
        Trigger(quest, 1);
        // A UI template with an Activate button, two texts and a slider, given as PrfQuestGui.
        var ui = Kit.UI("QuestUi", prefabs, typeof(QuestGiverUi)).GetComponent<QuestGiverUi>();
        ui.SetActiveQuest = Kit.Button("Activate", ui.transform);
        ui.task = Kit.Text("Task", ui.transform);
        ui.progress = Kit.Text("Progress", ui.transform);
        ui.sliderComplete = Kit.UI("Slider", ui.transform, typeof(Slider)).GetComponent<Slider>();

        var quests = Kit.Make("Quests", null, Vector3.zero, typeof(TaskGiverController)).GetComponent<TaskGiverController>();
        // Found under the player, so BuildPlayer must already have run.
        quests.arrow = player.transform.Find("QuestArrow");
        quests.PrfQuest = quest;
        quests.PrfQuestGui = ui.gameObject;
        // Starts with no active quests and a blank current quest.
        quests.ActiveQuestsList = new List<QuestControll>();
        quests.CurrentQuest = new Quest();
        // Four quests. The Reach quest has an empty key pair and targets Point 6, where the Lake
        // stands, with radius 5.
        quests.QuestsList = new List<Quest>
        {
            new Quest("Kill 2 wolves", TaskAction.Kill, new Quest.QuestKeyValuePair("Wolf", 2), null, 0) { reward = 100 },
            new Quest("Eat 2 rats", TaskAction.Eat, new Quest.QuestKeyValuePair("Rat", 2), null, 0) { reward = 80 },
            new Quest("Kill 3 boars", TaskAction.KillThemAll, new Quest.QuestKeyValuePair("Boar", 3), null, 0) { reward = 120 },
            new Quest("Reach the marked place", TaskAction.Reach, new Quest.QuestKeyValuePair(), points.Find("Point 6"), 5) { reward = 60 },
        };
    }
}
