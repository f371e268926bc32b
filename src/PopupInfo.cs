/*
 * Shows a text message fully opaque for show_time seconds, fades its alpha to zero over
 * flash_time, then hides itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PopupInfo : MonoBehaviour {

	public Text label;
	public float show_time;
	public float flash_time;

	public void Show(string text){
		gameObject.SetActive (true);

		// Stops a running fade so that each new message restarts the timing.
		StopAllCoroutines();

		label.text = text;

		StartCoroutine ("cr_Show");
	}

	private IEnumerator cr_Show(){
		Color col = Color.white;
		float t = flash_time;

		label.color = col;

		yield return new WaitForSeconds (show_time);

		while (t > 0) {
			yield return null;
			t -= Time.deltaTime;
			col.a = t / flash_time;
			label.color = col;
		}

		gameObject.SetActive (false);
	}
}
