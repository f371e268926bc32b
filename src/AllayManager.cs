/*
 * Holds allies and a start point; the death coroutine waits 1.3 seconds, then moves every ally in
 * allys to StartPos.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AllayManager : MonoBehaviour
{
	GameObject[] allys;
	public Transform StartPos;
	public GameObject hChild;


	void Start()
	{

	}

	void Update()
	{

	}

	IEnumerator death()
	{
		yield return new WaitForSeconds(1.3f);
		foreach(GameObject i in allys)
		{
			i.transform.position = StartPos.position;
		}

	}
}
