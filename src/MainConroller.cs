using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.UI;
using AppAdvisory.VSRATE;

public class MainConroller : MonoBehaviour
{
    public int PlayerLevel = 0;
    public int Experience = 5;

    public PlayerController player;
    [Header("Controllers")]
    public MonoPull pull;
    public BotController spawn_controller;
    public TaskController task_controller;
    public AllyController ally_controller;
    public TaskGiverController quest_controller;
    [Header("GUI")]
    public Radar radar;
    public PopupInfo popup;
    public Text gold;
    public GameObject tutorialObj;
    public WinScreen win_screen;
    public WinScreen win_screen_quest;
    public GameObject lose_screen;
    public GameObject dead_screen;
    public Button next;
    public TaskGiverWindows task_giver_windows;

    private static MainConroller cInstance = null;

    public static MainConroller Instance {
        get {
            if (cInstance == null)
                cInstance = FindObjectOfType<MainConroller>();

            return cInstance;
        }
    }

    private void Awake()
    {
#if !UNITY_EDITOR
        Profiler.maxNumberOfSamplesPerFrame = -1;
#endif
        StaticData.Init();

        pull.Init();
        spawn_controller.Init();
        spawn_controller.OnDeath += RewardForKill;
        player.Init();
        ally_controller.Init();
        task_controller.Init();
        if (StaticData.MissionLevel == StaticData.MaxLevel) next.interactable = false;
        task_controller.SetTask(StaticData.MissionLevel);
        task_controller.OnComplete += () => {
            if (StaticData.MissionLevel == StaticData.HigestLevel && StaticData.MissionLevel < StaticData.MaxLevel) StaticData.HigestLevel++;
            Debug.Log("WIN");
            Invoke("InvokeWinShow", 1.5f);
            StaticData.Save();
        };

        quest_controller.Init();
        quest_controller.OnCompleteQuest += (QuestControll obj) =>  {
            WinShowQuest(obj.CurrentQuest.reward);
            StaticData.Save();
        };

        gold.text = StaticData.GoldCurrent.ToString();
        Debug.Log(StaticData.GoldCurrent);
    }

    void WinShowQuest(int Reward)
    {
        MIBEVO_Show.Instance.ShowNow();
        win_screen_quest.Show(Reward);
    }

    void InvokeWinShow()
    {
        MIBEVO_Show.Instance.ShowNow();
        win_screen.Show(task_controller.Current_task.reward);
    }

    private void Start()
    {
        MIBEVO_Show.Instance.show_on_timer = StaticData.MissionLevel == 0;
    }

    public void Rate()
    {
        RateUsManager.ShowRateUsMessage();
    }

    void RewardForKill(NPCBehaviour sender)
    {
        var level = StaticData.PlayerLevel;
        StaticData.AddExp(sender.reward);
        StaticData.AddGold(sender.reward);

        if (StaticData.PlayerLevel > level) {
            popup.Show("Level UP!");
            if (StaticData.MissionLevel == 0)
            {
                MIBEVO_Show.Instance.ShowNow();
            }
            PlayerController.Instance.Gain();
        }
        Sounder.Instance.Play("event");
        gold.text = StaticData.GoldCurrent.ToString();

        InGamePopup rewardPopup = pull.Pop("Popup").GetComponent<InGamePopup>();
        rewardPopup.Show(player.transform.position, Color.yellow, "+" + sender.reward, 0f);
        rewardPopup.transform.Translate(0, 4, 8, player.transform);
    }

    [ContextMenu("Set Player Level")]
    public void SetPlayerLevel()
    {
        StaticData.PlayerLevel = PlayerLevel;
        StaticData.Save();
    }

    public void Pause()
    {
        FindObjectOfType<UnityStandardAssets.CrossPlatformInput.MobileControlRig>().ShowStick(false);
        player.playerAirMotionAudioSource.mute = true;
        Time.timeScale = 0;
    }


    public void Play(bool showStick = true)
    {
        if (showStick)
            FindObjectOfType<UnityStandardAssets.CrossPlatformInput.MobileControlRig>().ShowStick(true);
        Time.timeScale = 1;
        player.playerAirMotionAudioSource.mute = false;

    }
    

    public void Restart()
    {
        pull.PrintHash();
        Play(false);
        Loading.LoadLevel("game");
    }
    public void Menu()
    {
        Play(false);
        Loading.LoadLevel("menu");
    }
    public void NextLevel()
    {
        Play(false);
        StaticData.MissionLevel++;
        StaticData.Save();
        Loading.LoadLevel("game");
    }

    [ContextMenu("LoadHigest")]
    public void LoadLast()
    {
        StaticData.MissionLevel = StaticData.HigestLevel;
        Loading.LoadLevel("game");
    }

    [ContextMenu("DeletAll")]
    public void DeletAll()
    {
        PlayerPrefs.DeleteAll();
    }

    [ContextMenu("Add Expirience")]
    void AddExpirience()
    {
        StaticData.AddExp(Experience);
    }
}
