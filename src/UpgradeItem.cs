/*
 * Shows one stat row: the price, plus either the next increase with a buy button or "MAX" with the
 * button hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeItem : MonoBehaviour
{
    public Slider slider;
    public Text price_label;
    public GameObject button;
    public Text UpgradeText;

    public void SetValue(float percentage, int price, int value)
    {
        // This exact check works because level 10 divided by 10f is exactly 1.
        if (percentage == 1) {
            button.SetActive(false);
            UpgradeText.text = "MAX";

        } else {
            button.SetActive(true);
            UpgradeText.text = "+" + value;
        }

        price_label.text = price.ToString();
    }
}
