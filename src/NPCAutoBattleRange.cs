/*
 * Once a second, compares the squared distance between this object and the player with
 * agrro_range_sqr, putting the linked NPCBehaviour into battle inside it and back to Idle outside.
 */
using System.Collections;
using UnityEngine;

///
///
/// Вешать на объекты NPC к которым нужно прикрепить правило 'автоматического перевода в боевой режим при сближении с игроком'
/// 
[RequireComponent(typeof(NPCBehaviour))]
public class NPCAutoBattleRange : MonoBehaviour
{
	/// <summary>
	/// Squared distance: a 5-unit range is entered as 25.
	/// </summary>
	public float agrro_range_sqr;

	NPCBehaviour linked_npc;
	PlayerController player;

	IEnumerator Start()
	{
		var wfs = new WaitForSeconds(1);
		linked_npc = GetComponent<NPCBehaviour>();
		player = PlayerController.Instance;
		while (true)
		{
			yield return wfs;
			if(Vector3.SqrMagnitude(player.position - transform.position) < agrro_range_sqr)
			{
				linked_npc.ToBattleState();
				continue;
			}
			linked_npc.ToSimpleState();
		}
	}
}
