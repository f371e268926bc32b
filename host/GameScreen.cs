// The game scene's screen: the Canvas with the HUD, menus, win, dead and quest windows, and the GameController.
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Build creates the screen and keeps in these fields what Wire needs later. Wire then hooks those
/// pieces to the world's objects, so it must run after both Build steps, which is the order
/// GameScene uses.
/// </summary>
static class GameScreen
{
    /// <summary>
    /// Set early in Build, before any helper reads it. Win reads main.gold, so the HUD gold text
    /// must exist before the first Win call.
    /// </summary>
    static MainConroller main;
    /// <summary>
    /// These buttons get their player listeners only in Wire, because the player does not exist yet
    /// while the screen is being built.
    /// </summary>
    static Button attack, grab, release, eat, ally;

    public static void Build()
    {
        var canvas = Kit.UI("Canvas", null).transform;
        // The sounder is kept only for the Pause button, which plays its sound after pausing.
        var sounder = Kit.Make("Sounder", canvas, Vector3.zero, typeof(Sounder)).GetComponent<Sounder>();
        var loading = Kit.UI("Loading", canvas, typeof(Loading)).GetComponent<Loading>();
        // The bar is a child of the backdrop, so hiding the backdrop two lines down hides both.
        loading.Back = Kit.UI("LoadingBack", loading.transform, typeof(Image));
        loading.Progress = Kit.UI("LoadingBar", loading.Back.transform, typeof(Slider)).GetComponent<Slider>();
        Hide(loading.Back);
        main = Kit.Make("GameController", canvas, Vector3.zero, typeof(MainConroller)).GetComponent<MainConroller>();
        main.PlayerLevel = 5;
        Kit.UI("Joystick", canvas, typeof(MobileControlRig));
        Kit.UI("Debug", canvas, typeof(TestUI));
        Kit.UI("InfoWindow", canvas, typeof(InfoWindow));

        // HUD
        main.gold = Kit.Text("Gold", canvas, "0");
        Kit.Text("Level", canvas, "0");
        Gauge("Health", canvas);
        Gauge("Hunger", canvas);
        Gauge("Water", canvas);
        attack = Kit.Button("Attack", canvas);
        // The cooldown script gets the button and a filled image drawn over it. The fill starts
        // disabled, and Wire adds StartCD after the player's Attack on this button's click.
        var cd = attack.gameObject.AddComponent<CD_Button>();
        cd.button = attack;
        cd.fill = Fill("AttackFill", attack.transform);
        cd.fill.enabled = false;
        grab = Kit.Button("Grab", canvas);
        release = Kit.Button("Release", canvas);
        eat = Kit.Button("Eat", canvas);
        // Eat and Ally start hidden. GameWorld.Wire still finds them by name, because its lookup
        // includes inactive objects, and it hands their images to the player.
        Hide(eat.gameObject);
        ally = Kit.Button("Ally", canvas);
        Hide(ally.gameObject);

        // The popup holds its label as a child text and stays hidden until shown.
        main.popup = Kit.UI("Popup", canvas, typeof(PopupInfo)).GetComponent<PopupInfo>();
        main.popup.label = Kit.Text("Label", main.popup.transform);
        main.popup.show_time = 2f;
        main.popup.flash_time = 1f;
        Hide(main.popup.gameObject);

        // A red overlay at 0.3 alpha. Its Flash state lasts 0.3 and raises AE_Hide, the same way
        // the win screen's state raises its event at its end. The player reaches this overlay
        // through the name DamageFlash in GameWorld.Wire.
        var flash = Kit.UI("DamageFlash", canvas, typeof(Image), typeof(Animator), typeof(DamagePopup));
        flash.GetComponent<Image>().color = new Color(1f, 0f, 0f, 0.3f);
        flash.GetComponent<DamagePopup>().anim = Anim(flash, new RuntimeAnimatorController().AddState("Flash", 0.3f, null, "AE_Hide"));
        Hide(flash);

        // GameWorld.Wire looks this up by the name MissionBox and hands it to the TaskController,
        // so the name must not change.
        var box = Kit.UI("MissionBox", canvas, typeof(MissionBox), typeof(Vlog)).GetComponent<MissionBox>();
        box.task = Kit.Text("Task", box.transform);
        box.progress = Kit.Text("Progress", box.transform);
        box.sliderComplete = Kit.UI("ProgressBar", box.transform, typeof(Slider)).GetComponent<Slider>();

        // Radar reads its images in child order: back, player, then the dots.
        main.radar = Kit.UI("Radar", canvas, typeof(Radar)).GetComponent<Radar>();
        Kit.UI("RadarBack", main.radar.transform, typeof(Image));
        Kit.UI("RadarPlayer", main.radar.transform, typeof(Image));
        // Forty dots, named Dot 1 to Dot 40, follow the back and player images in child order.
        for (int i = 1; i <= 40; i++) Kit.UI("Dot " + i, main.radar.transform, typeof(Image));

        // An empty holder that GameWorld.Wire finds by name and gives to the quest controller as
        // QuestsGui.
        Kit.UI("QuestsGui", canvas);
        Kit.Button("Pause", canvas, () => { main.Pause(); sounder.PlayButtonSound(); });
        Kit.Button("Resume", canvas, () => main.Play(true));
        Kit.Button("Restart", canvas, main.Restart);
        Kit.Button("ToMenu", canvas, main.Menu);
        Kit.Button("Rate", canvas, main.Rate);
        // Holds the upgrades, statistics, Earn and CloseMenu. It starts hidden, and the Profile
        // button opens it.
        var menu = Kit.UI("MenuPanel", canvas);

        // The in-game menu: upgrades, statistics, earn.
        var upgrades = Kit.UI("UpgradeBox", menu.transform, typeof(UpgradeBox)).GetComponent<UpgradeBox>();
        // The order matters twice: each index goes to IncreaseStat, and rows[0] to rows[5] are
        // assigned to health through regenHp below. A reorder here must be matched in both places.
        string[] stats = { "Health", "Hunger", "Water", "Damage", "Armor", "RegenHp" };
        var rows = new UpgradeItem[stats.Length];
        for (int i = 0; i < stats.Length; i++)
        {
            var row = rows[i] = Kit.UI("Upgrade " + stats[i], upgrades.transform, typeof(UpgradeItem)).GetComponent<UpgradeItem>();
            row.slider = Kit.UI("Slider", row.transform, typeof(Slider)).GetComponent<Slider>();
            row.price_label = Kit.Text("Price", row.transform);
            row.UpgradeText = Kit.Text("UpgradeText", row.transform);
            // A copy is made on each pass. Lambdas capturing i itself would all see its final
            // value 6, not 0 to 5.
            int stat = i;
            row.button = Kit.Button("Buy " + stats[i], row.transform, () => upgrades.IncreaseStat(stat)).gameObject;
        }
        upgrades.health = rows[0];
        upgrades.hunger = rows[1];
        upgrades.water = rows[2];
        upgrades.damage = rows[3];
        upgrades.armor = rows[4];
        upgrades.regenHp = rows[5];
        upgrades.gold = Kit.Text("MenuGold", upgrades.transform);
        // The upgrade box gets its own MenuGold text and also the single HUD gold text. The same
        // HUD text goes to both win screens.
        upgrades.mainGold = main.gold;
        upgrades.crit = Kit.UI("Crit", upgrades.transform, typeof(Image)).GetComponent<Image>();
        upgrades.crit_locked = Kit.Sprite("crit_locked");
        upgrades.crit_unlocked = Kit.Sprite("crit_unlocked");

        // Also kept in a local so the Profile lambda can show the statistics together with the
        // upgrades.
        var statistics = upgrades.statisticBox = Kit.UI("Statistics", menu.transform, typeof(StatisticBox)).GetComponent<StatisticBox>();
        Kit.Button("Profile", canvas, () => { menu.SetActive(true); upgrades.Show(); statistics.Show(); });
        statistics.level = Kit.Text("Stat Level", statistics.transform);
        statistics.health = Kit.Text("Stat Health", statistics.transform);
        statistics.hunger = Kit.Text("Stat Hunger", statistics.transform);
        statistics.water = Kit.Text("Stat Water", statistics.transform);
        statistics.attack = Kit.Text("Stat Damage", statistics.transform);
        statistics.armor = Kit.Text("Stat Armor", statistics.transform);
        statistics.regenHp = Kit.Text("Stat RegenHp", statistics.transform);
        // The herd parent is kept as a RectTransform. Its five icons, Herd 1 to Herd 5, start
        // hidden, as do the three Breed icons.
        statistics.herd_parent = (RectTransform)Kit.UI("Herd", statistics.transform).transform;
        statistics.herd = Icons("Herd ", 5, statistics.herd_parent);
        statistics.breed = Icons("Breed ", 3, Kit.UI("Breed", statistics.transform).transform);
        statistics.message_herd = Kit.Text("HerdMessage", statistics.transform, "No herd yet");
        statistics.message_breed = Kit.Text("BreedMessage", statistics.transform, "No babies yet");
        statistics.InfoLevlText = Kit.Text("InfoLevel", statistics.transform);
        statistics.ExpSlider = Kit.UI("ExpSlider", statistics.transform, typeof(Slider)).GetComponent<Slider>();

        // Earn writes to the menu's gold text, not the HUD one.
        var earn = Kit.Button("Earn", menu.transform).gameObject.AddComponent<EarnButton>();
        earn.earnButton = earn.GetComponent<Button>();
        earn.moneyText = upgrades.gold;
        Kit.Button("CloseMenu", menu.transform, () => menu.SetActive(false));
        Hide(menu);

        // The end screens.
        main.win_screen = Win("WinScreen", canvas, "Reward", "DoubleReward", "Next");
        // Only the level win screen gets NextLevel, WinRestart and WinMenu. The quest win screen's
        // button resumes play instead.
        main.next = main.win_screen.NextLevel.GetComponent<Button>();
        main.next.onClick.AddListener(main.NextLevel);
        Kit.Button("WinRestart", main.win_screen.transform, main.Restart);
        Kit.Button("WinMenu", main.win_screen.transform, main.Menu);
        var questWin = main.win_screen_quest = Win("QuestWinScreen", canvas, "QuestReward", "QuestDouble", "Continue");
        // Continue resumes play and hides the quest win screen itself.
        questWin.NextLevel.GetComponent<Button>().onClick.AddListener(() =>
        {
            main.Play(true);
            questWin.gameObject.SetActive(false);
        });
        // Hide returns the object it hid, so a screen can be hidden and stored in main in one
        // step.
        main.lose_screen = Hide(Kit.UI("LoseScreen", canvas, typeof(LooseScrin)));
        var dead = Kit.UI("DeadScreen", canvas, typeof(DeadScreen));
        dead.GetComponent<DeadScreen>().replatButton = Kit.Button("Revive", dead.transform);
        main.dead_screen = Hide(dead);

        // Cancels is an array that holds a single Cancel button.
        var quest = main.task_giver_windows = Kit.UI("TaskGiverWindow", canvas, typeof(TaskGiverWindows)).GetComponent<TaskGiverWindows>();
        quest.Description = Kit.Text("Description", quest.transform);
        quest.AcceptQuest = Kit.Button("Accept", quest.transform);
        quest.Cancels = new[] { Kit.Button("Cancel", quest.transform) };
        Hide(quest.gameObject);

        // The tutorial nests window, then popup, then message text. The clicker forwards clicks to
        // OnClick, and the whole tutorial starts hidden, with main keeping it as tutorialObj.
        var tutorial = Kit.UI("Tutorial", canvas, typeof(TutorialController)).GetComponent<TutorialController>();
        tutorial.clicker = Kit.Button("Clicker", tutorial.transform, tutorial.OnClick);
        tutorial.window = (RectTransform)Kit.UI("TutorialWindow", tutorial.transform).transform;
        tutorial.popup = (RectTransform)Kit.UI("TutorialPopup", tutorial.window).transform;
        tutorial.message = Kit.Text("Message", tutorial.popup);
        tutorial.arrow = (RectTransform)Kit.UI("TutorialArrow", tutorial.window, typeof(Image)).transform;
        tutorial.icons = Icons("TutorialIcon ", 1, tutorial.window);
        main.tutorialObj = Hide(tutorial.gameObject);
    }

    /// <summary>
    /// Each Find names an object that GameWorld.Build makes (Player, MonoPull, Spawner, Mission,
    /// Allies, Quests). Renaming one there means renaming it here as well.
    /// </summary>
    public static void Wire()
    {
        var player = main.player = Kit.Find<PlayerController>("Player");
        main.pull = Kit.Find<MonoPull>("MonoPull");
        main.spawn_controller = Kit.Find<BotController>("Spawner");
        main.task_controller = Kit.Find<TaskController>("Mission");
        main.ally_controller = Kit.Find<AllyController>("Allies");
        main.quest_controller = Kit.Find<TaskGiverController>("Quests");
        attack.onClick.AddListener(player.Attack);
        // Added after player.Attack, so one click runs the attack and then starts the cooldown
        // fill.
        attack.onClick.AddListener(attack.GetComponent<CD_Button>().StartCD);
        grab.onClick.AddListener(player.Grab);
        release.onClick.AddListener(player.Exempt);
        eat.onClick.AddListener(player.Eat);
        ally.onClick.AddListener(player.AddAlly);
    }

    /// <summary>
    /// Returns the same object so that callers can hide and assign in one expression.
    /// </summary>
    static GameObject Hide(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static Image Fill(string name, Transform parent)
    {
        var fill = Kit.UI(name, parent, typeof(Image)).GetComponent<Image>();
        // The Filled type lets the image show only a fraction of itself, set through its
        // fillAmount.
        fill.type = Image.Type.Filled;
        return fill;
    }

    static Animator Anim(GameObject go, RuntimeAnimatorController controller)
    {
        // Expects go to already carry an Animator; every caller creates its object with one. The
        // controller is put on that Animator.
        var anim = go.GetComponent<Animator>();
        anim.runtimeAnimatorController = controller;
        return anim;
    }

    // A stat bar: its backdrop and fill, and an animator that goes to Low while the script sets LOW (panic).
    static void Gauge(string name, Transform parent)
    {
        // The name is how GameWorld.Wire finds this Indicator (Health, Hunger, Water). Because
        // Screen filters by type, the animals' own Health objects do not collide with these.
        var go = Kit.UI(name, parent, typeof(Image), typeof(Indicator), typeof(Animator));
        var indicator = go.GetComponent<Indicator>();
        indicator.fill = Fill("Fill", go.transform);
        indicator.anim = Anim(go, new RuntimeAnimatorController().AddState("Normal").AddState("Low")
            .AddTransition("Normal", "Low", null, ("LOW", true)).AddTransition("Low", "Normal", null, ("LOW", false)));
    }

    static GameObject[] Icons(string name, int count, Transform parent)
    {
        var icons = new GameObject[count];
        // Icons are named name plus 1 up to count, so "Herd " with 5 gives Herd 1 to Herd 5, all
        // hidden. A count of 0 returns an empty array.
        for (int i = 0; i < count; i++) icons[i] = Hide(Kit.UI(name + (i + 1), parent, typeof(Image)));
        return icons;
    }

    // A win screen: its reward text, the double-reward and next buttons, and the animator whose
    // WinScreen state banks the reward at its end, on unscaled time as the game is paused meanwhile.
    static WinScreen Win(string name, Transform parent, string reward, string doubleReward, string next)
    {
        // Reads main.gold, so it runs only after the HUD is built. NextLevel is kept as a
        // GameObject, and each caller attaches its own listener to it.
        var go = Kit.UI(name, parent, typeof(Animator), typeof(WinScreen));
        var win = go.GetComponent<WinScreen>();
        win.money = Kit.Text(reward, go.transform, "0");
        win.mainGold = main.gold;
        win.anim = Anim(go, new RuntimeAnimatorController().AddState("WinScreen", 0.5f, null, "AE_ShowMoney"));
        win.anim.updateMode = AnimatorUpdateMode.UnscaledTime;
        win.DoubleReward = Kit.Button(doubleReward, go.transform);
        win.NextLevel = Kit.Button(next, go.transform).gameObject;
        Hide(go);
        return win;
    }
}
