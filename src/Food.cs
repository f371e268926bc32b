/*
 * Holds the stat amounts a food item gives. When it is drunk or eaten, it shows a pooled floating
 * popup of the water, or the health and hunger amounts, above itself. It then raises OnEat with
 * itself so listeners can react. Amounts are only read from the values array, not applied here.
 */
using UnityEngine;

public class Food : MonoBehaviour, IInterractable {

    [SerializeField] protected InterractableType obj_interractable_type;
    public virtual InterractableType interractale_type { get { return obj_interractable_type; } }
    public MonoBehaviour GetMB() { return this; }

    [SerializeField] private FoodType type_of_food;
    public FoodType TypeOfFood { get { return type_of_food; } }

    public event System.Action<Food> OnEat;
    [Header("Food info")]
    public StatValuePair[] values;
    public string[] task_key;

    public bool enable_to_eat = true;

    public virtual void Drink()
    {
        int amount_water = 0;

        // If several entries have the water type, the last one wins; with none, the popup shows 0.
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i].type == StatType.water)
            {
                amount_water = values[i].value;
            }
        }
        InGamePopup popup = MonoPull.Instance.Pop("Popup").GetComponent<InGamePopup>();
        popup.Show(transform.position + Vector3.up * 3, Color.white, string.Format("Water +{0} \n ", amount_water), 1f);

        if (OnEat != null) OnEat(this);
    }

    public virtual void Eated()
    {
        int amount_health = 0;
        int amount_food = 0;

        // Health and hunger are picked independently, each keeping its last matching entry or 0.
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i].type == StatType.health)
            {
                amount_health = values[i].value;
            }
            if (values[i].type == StatType.hunger)
            {
                amount_food= values[i].value;
            }
        }
        InGamePopup popup = MonoPull.Instance.Pop("Popup").GetComponent<InGamePopup>();
        popup.Show(transform.position + Vector3.up * 3, Color.white, string.Format("Health +{0} \n Food +{1}", amount_health, amount_food), 1f);

        if (OnEat != null) OnEat(this);
    }
}

/// <summary>
/// Serializable so stat-and-amount pairs can be filled in the inspector.
/// </summary>
[System.Serializable]
public class StatValuePair
{
    public StatType type;
    public int value;
}
