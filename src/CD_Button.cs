/*
 * Greys out a button after use and shows a fill image that drains from full to empty over the time
 * given to Init, then enables the button again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CD_Button : MonoBehaviour
{
	public Button button;
	public Image fill;
	private float time;

	public void Init(float cd)
	{
		time = cd;
	}

	public void StartCD()
	{
		button.interactable = false;
		fill.enabled = true;
		fill.fillAmount = 1f;
		StartCoroutine("cr_Timer");
	}

	private IEnumerator cr_Timer()
	{
		var t = time;
		while(t > 0f)
		{
			yield return null;
			t -= Time.deltaTime;
			fill.fillAmount = t / time;
		}
		button.interactable = true;
		fill.enabled = false;
	}
}
