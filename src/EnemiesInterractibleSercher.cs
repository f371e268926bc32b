/*
 * Narrows the base searcher to colliders tagged "Enemy"; all other colliders entering or leaving
 * the trigger are ignored.
 */
using UnityEngine;

public class EnemiesInterractibleSercher : InterractableSercher
{
	protected override void OnTriggerEnter(Collider trigger)
	{
		if (trigger.tag == "Enemy")
			base.OnTriggerEnter(trigger);
	}

	protected override void OnTriggerExit(Collider trigger)
	{
		if (trigger.tag == "Enemy")
			base.OnTriggerExit(trigger);
	}
}
