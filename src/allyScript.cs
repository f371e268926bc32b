/*
 * Holds settings for an ally character and, while isAlly is set, tracks one nearby Animal-tagged
 * object as its enemy through its trigger. On start it records the player, its start position and
 * a random stance flag.
 */
using UnityEngine;

public class allyScript : MonoBehaviour 
{	
	public bool isAlly;
	public bool needFight;
	public int lvlNeed;
	public float turnSpeed;
	bool changeRot;
	
	bool changeStand;
	bool changeWalkRot;
	
	public Animation anim;
	private GameObject pl;
	private GameObject enemy;
	public float damage;
	private Vector3 startPos;
	
	public Texture[] horseTexture;
	
	public SkinnedMeshRenderer mat;
	
	public string[] stayAnims;
	public bool iFuckedWithYou;
	public bool iAmYourChild;
	
	public GameObject plane;
	
	void Start() 
	{	
		 pl = PlayerController.Instance.gameObject;
		 startPos = transform.position;
		// Integer Random.Range excludes the maximum, so this yields 0 or 1, giving changeStand an
		// even chance.
		int random = Random.Range(0,2);
		if (random == 0)
		changeStand = false;
		if (random == 1)
		changeStand = true;
		if (iAmYourChild == true)
		iFuckedWithYou = true;
	}


	void Update()
	{
	}

	void OnCollisionEnter(Collision coll)
	{
		// Bumping another ally pushes this body back with the reversed collision impulse.
		if (coll.gameObject.CompareTag("ally"))
		GetComponent<Rigidbody>().AddForce(coll.impulse * -1f);
	}

	void OnTriggerStay (Collider coll)
	{
		// The first Animal seen is kept as the enemy until an Animal leaves the trigger.
		if ((isAlly == true)
			&& (coll.CompareTag("Animal")))
		if (enemy == null)
		enemy = coll.gameObject;
	}
	
	void OnTriggerExit(Collider coll)
	{
		// Any Animal leaving clears the enemy, not only the one being tracked.
		if ((isAlly == true)
			&& (coll.CompareTag("Animal")))
		enemy = null;
	}
}
