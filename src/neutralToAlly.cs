/*
 * Clears the current selection and hides the get-ally button when a neutral, ally or quest-giver
 * collider leaves its trigger. A countdown keeps the sphere collider off while it runs.
 */
using UnityEngine;

public class neutralToAlly : MonoBehaviour
{
	public Sprite herd_sprite;
	public Sprite baby_sprite;
	public GameObject btnGetAlly;
	private GameObject ally;
	private GameObject allyLover;
	
	private float timer;
	private GameObject misObj;
	
	public GameObject plGm;
	
	public GameObject hChild; 
	public GameObject textLvl; 
	
	public Transform parent;
	public StatisticBox box;
	void Start () 
	{
	}

	void Update()
	{
		// While timer is positive the sphere trigger is disabled every frame; once it reaches zero
		// or below, the collider is switched back on.
		if (timer > 0)
		{
			timer -= Time.deltaTime;
			GetComponent<SphereCollider>().enabled = false;
		}
		else
		if (!GetComponent<SphereCollider>().enabled)
			GetComponent<SphereCollider>().enabled = true;
	}
	
	void OnTriggerEnter(Collider coll)
	{

	}
	
	void OnTriggerExit(Collider coll)
	{
		// All three tags get the same reset, so leaving any one of them clears all three
		// references.
		if (coll.CompareTag("neutral"))
		{
			ally = null;
			misObj = null;
			allyLover = null;
			btnGetAlly.SetActive(false);
		}
		if (coll.CompareTag("ally"))
		{
			ally = null;
			misObj = null;
			allyLover = null;
			btnGetAlly.SetActive(false);
		}
		if (coll.CompareTag("misGiver"))
		{
			ally = null;
			misObj = null;
			allyLover = null;
			btnGetAlly.SetActive(false);
		}
	}
	
	public void GetOverHere()
	{
	}
}
