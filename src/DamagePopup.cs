using UnityEngine;

/// <summary>
/// Shows a flash by activating and playing "Flash"; an event in that clip calls AE_Hide to
/// deactivate it.
/// </summary>
public class DamagePopup : MonoBehaviour
{
	public Animator anim;

	public void Show()
	{
		gameObject.SetActive(true);
		anim.Play("Flash");
	}

	public void AE_Hide()
	{
		gameObject.SetActive(false);
	}
}
