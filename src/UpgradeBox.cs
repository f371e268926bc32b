/*
 * Shop panel that spends gold on stat upgrades. It maps each upgradable stat to its row, then
 * redraws every row and both gold labels from StaticData. A buy button passes a stat index to
 * IncreaseStat, which charges the price, raises the level and notifies the player. It then saves
 * and redraws both this panel and the statistics panel, so they show the new balance and level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeBox : MonoBehaviour
{
    public UpgradeItem health, hunger, water, damage, armor, regenHp;
    [Space(5)]
    public Text gold, mainGold;
    public Image crit;
    [Space(5)]
    public Sprite crit_locked;
    public Sprite crit_unlocked;
    Dictionary<StatType, UpgradeItem> items;
    public StatisticBox statisticBox;

    void Awake()
    {
        Init();
    }

    public void Init()
    {
        items = new Dictionary<StatType, UpgradeItem>();
        items.Add(StatType.health, health);
        items.Add(StatType.hunger, hunger);
        items.Add(StatType.water, water);
        items.Add(StatType.damage, damage);
        items.Add(StatType.armor, armor);
        items.Add(StatType.regenHp, regenHp);
        Show();
    }

    public void Show()
    {
        gold.text = StaticData.GoldCurrent.ToString();
        mainGold.text = StaticData.GoldCurrent.ToString();

        foreach (KeyValuePair<StatType, UpgradeItem> item in items) {

            // Levels count in tenths: level 4 gives 0.4, and level 10 gives 1, which the row
            // treats as maxed.
            float percentage = StaticData.StatLevels[item.Key] / 10f;
            item.Value.SetValue(percentage, StaticData.GetUpgradePrice(item.Key), StaticData.GetStatValueNext(item.Key));
        }

        // The crit icon switches to unlocked from player level 21 upward.
        crit.sprite = StaticData.PlayerLevel >= 21 ? crit_unlocked : crit_locked;
    }

    public void IncreaseStat(int s_type)
    {
        // The index comes straight from the button, so it has to match the StatType enum's numeric
        // values.
        StatType type = (StatType)s_type;
        // Without enough gold nothing changes: no charge, no save and no redraw.
        if (StaticData.GoldCurrent < StaticData.GetUpgradePrice(type))
            return;
         
        StaticData.GoldCurrent -= StaticData.GetUpgradePrice(type);
        StaticData.StatLevels[type]++;
        PlayerController.Instance.StatIncreased(type);
        StaticData.Save();
        Show();
        statisticBox.Show();
    }
}
