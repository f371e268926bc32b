/*
 * Gold button backed by a rewarded ad. A click asks the ad service for an ad, and each completion
 * received while enabled adds 50 gold and refreshes the label. The button is interactable only
 * while an ad is reported available.
 */
using UnityEngine;
using UnityEngine.UI;

public class EarnButton : MonoBehaviour
{
    public Text moneyText;
    public Button earnButton;

    void Start()
    {
        
    }

    void ChangeMoneyText(int newVal)
    {
        // The argument is ignored; the label always shows the current gold.
        moneyText.text = StaticData.GoldCurrent.ToString();
    }

    void GiveReward()
    {
        Debug.Log("GiveReward");
        StaticData.GoldCurrent += 50;
        moneyText.text = StaticData.GoldCurrent.ToString();
    }

    void OnEnable()
    {
        // Clearing listeners before adding one keeps re-enables from registering the click handler
        // twice.
        earnButton.onClick.RemoveAllListeners();
        earnButton.onClick.AddListener(EarnButtonHandler);
        MIBEVO_Show.IncentivizedComplited += GiveReward;
        ChangeMoneyText(StaticData.GoldCurrent);
    }

    void OnDisable()
    {
        // Unsubscribing means a disabled button grants no gold when an ad completes.
        MIBEVO_Show.IncentivizedComplited -= GiveReward;
    }

    public void EarnButtonHandler()
    {
        MIBEVO_Show.Instance.ShowIncentivized();
    }

    void Update()
    {
       earnButton.interactable = MIBEVO_Show.IncentivizedAvailable;
    }
}
