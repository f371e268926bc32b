using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// While this screen is active, its button asks GMHZ_Show for an incentivized ad, and completion of
/// that ad revives the player.
/// </summary>
public class DeadScreen : MonoBehaviour
{
	public Button replatButton;

	void OnEnable()
	{
		// Clearing first stops each re-enable from adding another click handler.
		replatButton.onClick.RemoveAllListeners();
		replatButton.onClick.AddListener(ButtonHandler);
		GMHZ_Show.IncentivizedComplited += GiveReward;
	}

	void OnDisable()
	{
		// Unsubscribing when hidden keeps a later ad completion from reviving the player through
		// this screen.
		GMHZ_Show.IncentivizedComplited -= GiveReward;
	}

    public void ButtonHandler()
	{
		GMHZ_Show.Instance.ShowIncentivized();
	}

	[ContextMenu("Revival")]
	private void GiveReward()
	{
		MainConroller.Instance.player.Revival();
	}
}
