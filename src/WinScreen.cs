/*
 * Victory panel. Show pauses the game, stores the reward, plays the panel animation and may ask
 * for a rating. AE_ShowMoney counts the reward up on screen and then banks and saves it. While the
 * panel is enabled it listens for the rewarded-ad completion event, and each completion adds the
 * reward once more.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WinScreen : MonoBehaviour
{
    public Text money,mainGold;
    public Animator anim;
    public GameObject NextLevel;
    public Button DoubleReward;
    private int reward;
    private float money_anim_time = 1;

    [ContextMenu("Show")]
    public void Show(int reward)
    {
        MainConroller.Instance.Pause();
        // The next-level button appears only while missions remain below the maximum.
        NextLevel.SetActive(StaticData.MissionLevel < StaticData.MaxLevel);
        gameObject.SetActive(true);
        Sounder.Instance.Play("event");
        this.reward = reward;
        anim.Play("WinScreen");

        // Asks for a rating on odd missions from 5 upward: 5, 7, 9 and so on.
        if (StaticData.MissionLevel >= 5 && StaticData.MissionLevel % 2 != 0)
        {
            AppAdvisory.VSRATE.RateUsManager.ShowRateUsMessage();
        }
    }

    public void DoubleReaward()
    {
        // The count-up banks one reward and this adds another, so the label shows the doubled
        // total, for example 100 plus 100 shows 200.
        money.text = (reward * 2).ToString();
        StaticData.GoldCurrent += reward;
        StaticData.Save();
        mainGold.text = StaticData.GoldCurrent.ToString();
    }

    void Update()
    {
        // Polled every frame, so the button appears or hides as ad availability changes.
        DoubleReward.gameObject.SetActive(MIBEVO_Show.IncentivizedAvailable);
    }

    void OnEnable()
    {
        MIBEVO_Show.IncentivizedComplited += DoubleReaward;
        // Clearing first stops repeated enables from stacking listeners, which would request
        // several ads per click.
        DoubleReward.onClick.RemoveAllListeners();
        DoubleReward.onClick.AddListener(GetDoubleReward);
    }
    void OnDisable()
    {
        MIBEVO_Show.IncentivizedComplited -= DoubleReaward;
    }
    public void GetDoubleReward()
    {
        MIBEVO_Show.Instance.ShowIncentivized();
    }

    public void AE_ShowMoney()
    {
        StartCoroutine("cr_MoneyTick");
    }

    IEnumerator cr_MoneyTick()
    {
        float t = 0;
        int val_at_tick = 0;
        while(t < money_anim_time) {
            float percent = t / money_anim_time;
            // For example, a reward of 100 at t = 0.5 shows 50.
            val_at_tick = (int)(reward * percent);
            money.text = val_at_tick.ToString();
            // Unscaled time keeps the count running while Show has the game paused.
            t += Time.unscaledDeltaTime;
            yield return null;
        }
        // The final tick stays below the full amount, so the exact reward is written after the
        // loop.
        money.text = reward.ToString();
        StaticData.GoldCurrent += reward;
        StaticData.Save();
        mainGold.text = StaticData.GoldCurrent.ToString();
    }

}
