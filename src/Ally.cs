/*
 * Tamed companion behaviour that does nothing until AddToHerd sets ally. After that, the player's
 * OnAttackEnemy event picks an enemy and starts an aggro timer. Each frame the ally turns toward
 * its target and moves forward while out of range. A coroutine re-checks the distance every 0.1 s
 * and sets the Animator's AttackRange flag. The attack animation calls AE_Attack through
 * AnimationEventRef, which deals damage and restarts the cooldown. When aggro expires, the target
 * falls back to the player.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ally : MonoBehaviour, IInterractable
{
	public bool ally;
	public bool child_flag;
	public float move_speed;
	public int damage;
	public float attack_range_sqr;
	public float follow_range_sqr;
	public float agrro_time;
	public float attack_cd;

	public Animator anim;
	public AnimationEventRef anim_event;

	public GameObject prefab;

	private float current_attack_cd;
	private float current_agrro_time;

	private NPCBehaviour enemy;
	private PlayerController player;

	private Transform target;

	public float rotation_speed = 1f;

	public event Action<Ally> OnTame;

	private bool out_of_range;

	private Quaternion target_rotation;

	public bool AttackingEnemy { get { return enemy != null; } }

	public void AddToHerd()
	{
		ally = true;
		player = PlayerController.Instance;
		// While an enemy is set, later attacks by the player keep that enemy and only refresh the
		// aggro timer and animator flag.
		player.OnAttackEnemy += (NPCBehaviour obj) => 
		{
			if (enemy == null)
				enemy = obj;
			target = enemy.transform;
			anim.SetBool("Agrro", true);
			current_agrro_time = agrro_time;
		};
		if (OnTame != null)
			OnTame(this);
		// AE_Attack takes slot 0, so the attack clip's event must call Method1.
		anim_event.Init(AE_Attack);
		StartCoroutine("cr_CheckRange");
	}

	public void MakeBaby()
	{
		child_flag = true;
	}

	void Update()
	{
		if (!ally)
			return;
		CheckAgrroTimer();
		CheckAttackTimer();
		target_rotation = Quaternion.LookRotation(target.position - transform.position);
		// Only the yaw is kept, so the ally turns on the spot and never tilts toward a target
		// above or below it.
		target_rotation = Quaternion.Euler(0f, target_rotation.eulerAngles.y, 0f);
		transform.rotation = Quaternion.Slerp(transform.rotation, target_rotation, Time.deltaTime * rotation_speed);
		transform.rotation = Quaternion.Euler(0f, transform.eulerAngles.y, 0f);

		
	}

	private void CheckAgrroTimer()
	{
		if (current_agrro_time > 0f)
			current_agrro_time -= Time.deltaTime;
		else
		{
			enemy = null;
			target = player.transform;
			anim.SetBool("Agrro", false);
		}
	}

	private void CheckAttackTimer()
	{
		if (current_attack_cd > 0f)
			current_attack_cd -= Time.deltaTime;
		else
		{
			anim.SetTrigger("AttackEnable");
		}
	}

	/// <summary>
	/// Damage lands only from the animation event. Restarting the cooldown here stops
	/// CheckAttackTimer from re-setting AttackEnable until it counts down again.
	/// </summary>
	private void AE_Attack()
	{
		if (!AttackingEnemy)
			return;
		enemy.TakeDamage(damage);
		current_attack_cd = attack_cd;
	}

	private IEnumerator cr_CheckRange()
	{
		var wfs = new WaitForSeconds(0.1f);
		while (true)
		{
			yield return wfs;
			if (!ally)
				continue;
			// Both limits are squared distances: a follow distance of 4 needs follow_range_sqr 16.
			out_of_range = Vector3.SqrMagnitude(target.position - transform.position) > (AttackingEnemy ? attack_range_sqr : follow_range_sqr);
			anim.SetBool("AttackRange", !out_of_range);
		}
	}

	private void FixedUpdate()
	{
		if (target == null)
			return;
		if (out_of_range)
		{
			// Translate moves along local forward, so the ally only heads toward its target
			// because Update has already turned it that way.
			transform.Translate(0f, 0f, move_speed * Time.fixedDeltaTime);
		}
	}

    public MonoBehaviour GetMB()
    {
        return this;
    }

    public InterractableType interractale_type
    {
        get
        {
            return InterractableType.Ally;
        }
    }
}
