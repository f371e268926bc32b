/*
 * Fills the statistics panel from PlayerController.Instance.Stats and StaticData: stat texts,
 * level, herd and breed icons, empty-state messages, and an experience line with slider. Show runs
 * once at Start and can be called again to refresh, so PlayerController.Instance and StaticData
 * must be ready by then.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatisticBox : MonoBehaviour {

    public Text level;
    public Text health;
    public Text hunger;
    public Text water;
    public Text attack;
    public Text armor;
    public Text regenHp;

    public GameObject[] herd;
    public GameObject[] breed;

    public RectTransform herd_parent;
    public Text message_herd;
    public Text message_breed;

    public Text InfoLevlText;
    public Slider ExpSlider;
    public float herd_width_base = 100;

    // Use this for initialization
    void Start () {

        Show();
    }

    public void Show()
    {
        level.text = StaticData.PlayerLevel.ToString();
        health.text = PlayerController.Instance.Stats[StatType.health].ToString();
        hunger.text = PlayerController.Instance.Stats[StatType.hunger].ToString();
        attack.text = PlayerController.Instance.Stats[StatType.damage].ToString();
        armor.text = PlayerController.Instance.Stats[StatType.armor].ToString();
        regenHp.text = PlayerController.Instance.Stats[StatType.regenHp].ToString();
        water.text = PlayerController.Instance.Stats[StatType.water].ToString();

        // Each message shows only while its count is zero.
        message_herd.gameObject.SetActive(StaticData.ally_info.AllyCount == 0);
        message_breed.gameObject.SetActive(StaticData.ally_info.ChildCount == 0);

        // Row width scales with ally count, e.g. 3 allies at base 100 give 300, keeping the
        // current height.
        herd_parent.sizeDelta = new Vector2(herd_width_base * StaticData.ally_info.AllyCount, herd_parent.sizeDelta.y);

        for (int i = 0; i < herd.Length; i++)
        {
            // The first AllyCount icons are shown; a count above the array length shows every
            // icon.
            herd[i].SetActive(i < StaticData.ally_info.AllyCount);
        }

        for (int i = 0; i < breed.Length; i++)
        {
            breed[i].SetActive(i < StaticData.ally_info.ChildCount);
        }

        // Required experience repeats the StaticData.ExpTotal formula inline, so both must change
        // together; e.g. level 2 with 10 experience shows "lvl: 2 EXP: 10/75".
        InfoLevlText.text = string.Format("lvl: {0} EXP: {1}/{2}", StaticData.PlayerLevel.ToString()
            , StaticData.ExpCurrent.ToString(), StaticData.ExpToLevel.Length >= StaticData.PlayerLevel ? StaticData.ExpToLevel[StaticData.PlayerLevel - 1].ToString() 
            : (StaticData.ExpToLevel[StaticData.ExpToLevel.Length - 1] + (StaticData.PlayerLevel - StaticData.ExpToLevel.Length + 1) * 50).ToString());

        // The slider gets the fraction of the requirement reached, e.g. 30 of 75 gives 0.4; the
        // float cast keeps it from truncating to 0.
        ExpSlider.value = (float)StaticData.ExpCurrent / (StaticData.ExpToLevel.Length >= StaticData.PlayerLevel ? StaticData.ExpToLevel[StaticData.PlayerLevel-1] 
            : StaticData.ExpToLevel[StaticData.ExpToLevel.Length - 1] + (StaticData.PlayerLevel - StaticData.ExpToLevel.Length + 1) * 50);
    }
}
