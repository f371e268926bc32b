/*
 * Drives a creature that is also a Food item. After Init, a state timer switches it randomly
 * between Idle and Walk, a 0.6-second check calms it back to Idle once the player is far enough,
 * and FixedUpdate either wanders along a random heading or turns and dashes toward the player's
 * head. The mode is mirrored into animator bools, which also carry AttackRange back to movement.
 * TakeDamage lowers hp, shows a pooled popup and starts battle; at zero hp the creature dies,
 * raises OnDeath and can become edible.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;


///
/// NPC это расширенный объект, который наследуется от Food.
/// Во время инициалиции, его можно настраивать в том числе и на стадии тушки.
/// 
///     eatable_corpse - может ли быть съедвен после смерти. По умолчанию True
///     
///     waitingRange - Кол-во пропускаемых осей процессов передвижения и проверки дистации. По умалчанию 10.
/// 
public class NPCBehaviour : Food
{
	#region Fields

	//===============================
	#region "-"

	public bool eatable_corpse = true;
	public int waitingRange = 10;

	[Header("General")]
	public bool Stay;
	// просто стоит на месте (не бывает в боевом состояни и на пандане мобильности)
	public bool coward; // восприимчив к изменениям состояний (до достижения мин. отметки будет убегать в случае агрессивного состояния)
	public bool agressive; // может нападать 
	public float distanceAgressive; // расстояние, с какой дистанции будет начинать замечать игрока (в Т-вариации)
	public int reward; // размер получаемой награды за своё убийство
	public bool dontDestroy; // не будет вызывать 'DynamicSpawner.Bloodlust()' - таким образом является триггером окончания всостояния 'резни'
	public bool waiting;

	[Header("Idle")]
	[Range(0, 1)]
	public float mobility; // вероятность передвижения за текущий динамический отрезок (т.е. какова вероятность перейти в режим WALK в случае Idle)
	public float rotation_speed; // скорость с которой будет поворачивать
	public float walk_speed; // скорость ходьбы
	public float min_state_time; // минимальное время одного на одного состояния
	public float max_state_time; // максимальное время одного из состояний

	[Header("Battle")]
	public float dash_speed;
	public float attack_cd;
	public float attack_range;
	public float calm_down_distance;
	public float dead_timer;
	public int damage; // урон от каждого удара
	public int max_hp; // максимальное количество ХП

	[Header("Links")]
	public Animator anim; // аниматор
	public AnimationEventRef anim_ref; // ссылка на сторонний скрипт, который передаёт события анимации через свои методы
	public HealthIndicator indicator; // зелёная бутылка в голове
	public Transform head;

	[Header("Sounds")]
	public string attack_snd; // звук атаки
	public string hit_snd; // звук получения урона
	public string die_snd;

	public Rigidbody _rb;
	CapsuleCollider collider;
	PlayerController player;
	Transform target;

	/// <summary>
	/// Current mode; SetState keeps it in step with speed and the animator flags.
	/// </summary>
	[SerializeField]
	public States state;

	#endregion
	//===============================

	// 1) События
	#region "Events"

	/// <summary>
	/// Событие уничтожения объекта
	/// </summary>
	public event Action<NPCBehaviour> OnDeath;
	public event Action<NPCBehaviour> OnDestroy;

	public event Action<NPCBehaviour> OnGrap;
	public event Action<NPCBehaviour> OnAbsolve;
	#endregion

	// 2) Приватные данные
	#region "Private data"

	float speed;
	Vector3 direction = Vector3.zero;
	Quaternion target_rotation;
	float sqrMagnitudeToPlayer;
	Transform cTrans;
	int hp;

	#endregion

	// 3) Инициализация
	#region "Initialization"



	/// <summary>
	/// Modifed Rigidbody
	/// В основном нужен для рантайма, где расширять класс запрещено.
	/// </summary>
	public Rigidbody rb
	{
		get
		{ 
			// rb, bounds and trans fetch their component on first use and cache it.
			if (_rb == null)
			{
				_rb = GetComponent<Rigidbody>();
			}
			return _rb;
		}
	}

	/// <summary>
	/// Modifed CapsuleCollider
	/// В основном нужен для рантайма, где расширять класс запрещено.
	/// </summary>
	public Bounds bounds
	{ 
		get
		{ 
			if (collider == null)
			{
				collider = GetComponent<CapsuleCollider>();
			}
			return collider.bounds;
		}
	}

	/// <summary>
	/// Modifed Transform
	/// В основном нужен для рантайма, где расширять класс запрещено.
	/// </summary>
	public Transform trans
	{
		get
		{
			if (cTrans == null)
			{
				cTrans = GetComponent<Transform>();
			}
			return cTrans;
		}
	}

	/// <summary>
	/// Modifed Transform.position
	/// В основном нужен для рантайма, где расширять класс запрещено.
	/// </summary>
	public Vector3 position
	{
		get { return trans.position; }
		set { trans.position = value; }
	}
	public float x
	{
		get { return position.x; }
		// Each setter writes a whole new position, changing one axis.
		set { position = new Vector3(value, y, z); }
	}
	public float y
	{
		get { return position.y; }
		set { position = new Vector3(x, value, z); }
	}
	public float z
	{
		get { return position.z; }
		set { position = new Vector3(x, y, value); }
	}

	public int HP
	{
		get { return hp; }
		set { hp = value; }
	}

	[ContextMenu("Set Anim")]
	void SetAnim()
	{
		anim = GetComponentInChildren<Animator>();
		anim_ref = GetComponentInChildren<AnimationEventRef>();
		head = GetComponent<Transform>().GetComponentsInChildren<Transform>().FirstOrDefault((tr) => tr.name.Contains("Head"));
		indicator = GetComponent<Transform>().GetComponentsInChildren<HealthIndicator>().FirstOrDefault((tr) => tr.name.Contains("Health"));
	}

	// инициализация
	public void Init()
	{
		// hp is refilled on every Init, so a reused creature comes back at max_hp.
		hp = max_hp;
		player = PlayerController.Instance;
		// Objects already set up as food, or with no animation event ref, only get hp and the
		// player link; no coroutines start.
		if(obj_interractable_type == InterractableType.Eat)
		{
			return;
		}
		if (anim_ref == null)
		{
			return;
		}
		// Attack is handed to the animation event ref; nothing in this class calls Attack itself.
		anim_ref.Init(new Action[] { Attack });
		indicator.Init(); 
		indicator.value = 1;
		if(indicator.gameObject.activeInHierarchy)
		{
			indicator.Show();
		}
		// Stops timers left from a previous run before starting the state timer and the 0.6 s
		// range check.
		StopAllCoroutines();
		StartCoroutine("cr_StateTimer");
		StartCoroutine("cr_CheckRange");
		SetState(States.Idle);
		Idle = true;
		enable_to_eat = false;
		// enable_to_eat and isKinematic are reset, undoing what a death set.
		rb.isKinematic = false;
	}

	void SetRandomDirection()
	{
		// Random horizontal heading: the unit vector loses its y part and only the yaw of its look
		// rotation is kept.
		direction = UnityEngine.Random.onUnitSphere;
		direction.y = 0f;
		target_rotation = Quaternion.LookRotation(direction);
		target_rotation = Quaternion.Euler(0, target_rotation.eulerAngles.y, 0f);
	}

	void SimpleMove()
	{
		// Slerp by fixedDeltaTime * rotation_speed closes a share of the turn each step, e.g. 0.02
		// * 5 closes 10%; Translate moves along the current facing, so the path curves while
		// turning and an Idle creature (speed 0) only turns.
		transform.rotation = Quaternion.Slerp(transform.rotation, target_rotation, Time.fixedDeltaTime * rotation_speed);
		var val = speed * Time.fixedDeltaTime;
		trans.Translate(0, 0, val);
	}

	void BattleMove()
	{
		// Aims at the player's head, yaw only so the creature stays upright; it dashes forward
		// until the animator's AttackRange flag is set.
		target_rotation = Quaternion.LookRotation(target.position - transform.position);
		target_rotation = Quaternion.Euler(0, target_rotation.eulerAngles.y, 0);
		trans.rotation = Quaternion.Slerp(transform.rotation, target_rotation, Time.fixedDeltaTime * rotation_speed);
		trans.rotation = Quaternion.Euler(0, trans.eulerAngles.y, 0);
		var val = AttackRange ? 0 : dash_speed * Time.fixedDeltaTime;
		trans.Translate(0, 0, val);
	}

	void FixedUpdate()
	{
		if (Dead)
		{
			return;
		}
		// Squared distance, so distanceAgressive is a squared value: 100 notices the player at 10
		// units.
		sqrMagnitudeToPlayer = (transform.position - player.head.position).sqrMagnitude;
		// A fresh random value each step for the animator's Rnd parameter.
		anim.SetFloat("Rnd", UnityEngine.Random.value);
		if (agressive && distanceAgressive > sqrMagnitudeToPlayer)
		{
			ToBattleState();
		}
		if (state == States.Agressive)
		{
			Stay = false;
			BattleMove();
			return;
		}
		// Idle, Walk and Panic all use SimpleMove; Panic runs at dash_speed along the random
		// heading picked on entry.
		SimpleMove();
	}
	#endregion

	// 4) Работа со состояниями
	#region "State Manage"

	IEnumerator cr_StateTimer()
	{
		// Waits a random time in the state range, then picks Walk with chance mobility (0.3 gives
		// 30%); SetState starts the next timer, so the loop keeps going.
		yield return new WaitForSeconds(UnityEngine.Random.Range(min_state_time, max_state_time));
		SetState((UnityEngine.Random.value < mobility) ? States.Walk : States.Idle);
	}

	void SetState(States val)
	{
		// A dead creature is forced to Idle with no new timer.
		if (Dead)
		{
			Idle = true;
			Agrro = false;
			speed = 0;
			state = States.Idle;
			return;
		}
		state = val;
		switch (val)
		{
			case States.Idle:
				Idle = true;
				Agrro = false;
				speed = 0;
				StopCoroutine("cr_StateTimer");
				StartCoroutine("cr_StateTimer");
				break;
			case States.Walk:
				// Walk and Idle share the animator's Idle bool; Walk = true clears it.
				Walk = true;
				Agrro = false;
				speed = walk_speed;
				SetRandomDirection();
				StartCoroutine("cr_StateTimer");
				break;
			case States.Agressive:
				Agrro = true;
				speed = dash_speed;
				// Chasing targets the player's head and stops the random timer, so the mode lasts
				// until cr_CheckRange or ToSimpleState ends it.
				target = player.head.transform;
				StopCoroutine("cr_StateTimer");
				break;
			case States.Panic:
				Agrro = true;
				speed = dash_speed;
				SetRandomDirection();
				StopCoroutine("cr_StateTimer");
				break;
			default:
				break;
		}

	}

	public void ToBattleState()
	{
		// Already fighting or fleeing: no reset, so the chosen mode holds.
		if (state == States.Panic || state == States.Agressive)
		{
			return;
		}
		// Cowards flee instead of fighting.
		SetState(coward ? States.Panic : States.Agressive);
	}
	public void ToSimpleState()
	{
		// Only leaves battle modes; Idle or Walk stay as they are.
		if (state == States.Idle || state == States.Walk)
		{
			return;
		}
		SetState(States.Idle);
	}
	#endregion

	// 5) Работа с анимационными действями
	#region "Animation Controll"

	public void TakeGrap()
	{
		if (OnGrap != null)
		{
			OnGrap(this);
		}
	}
	public void TakeAbsolve()
	{
		ToSimpleState();
		if (OnAbsolve != null)
		{
			OnAbsolve(this);
		}
	}
	#endregion

	public void TakeDamage(int damage)
	{
		if(Dead)
		{
			return;
		}
		// Any hit makes the creature aggressive, so FixedUpdate pulls it back into battle while
		// the player is within distanceAgressive.
		agressive = true;
		// The upper bound is the current hp, so a negative damage cannot heal; hp 10 taking 15
		// ends at 0.
		hp = Mathf.Clamp(hp - damage, 0, hp);

		// A popup from the pool's Popup group shows the damage, moved by (2, 2, -2) in the head's
		// local axes.
		var go = MonoPull.Instance.Pop("Popup");

		InGamePopup popup = go.GetComponent<InGamePopup>();
		popup.Show(head.position, Color.red, "-" + damage.ToString(), 0f);
		popup.transform.Translate(2, 2, -2, head);

		// Death stops both coroutines, empties and hides the indicator, plays Death and freezes
		// physics; the corpse becomes edible only if eatable_corpse is set.
		if (Dead)
		{
			StopAllCoroutines();
			indicator.value = 0;
			anim.Play("Death");
			indicator.Hide();
			if(eatable_corpse)
			{
				enable_to_eat = true;
			}
			if (die_snd != string.Empty)
			{
				Sounder.Instance.Play(die_snd);
			}
			if (OnDeath != null)
			{
				OnDeath(this);
			}
			rb.isKinematic = true;
			return;
		}

		if (hit_snd != string.Empty)
		{
			Sounder.Instance.Play(hit_snd);
		}
		// e.g. hp 30 of max_hp 40 shows 0.75.
		indicator.value = (float)hp / max_hp;
		ToBattleState();
	}

	public void Attack()
	{
		// After attack_cd seconds the AttackEnable trigger is set again.
		StartCoroutine("cr_AttackCD");
		player.TakeDamege(damage, this);
		if (attack_snd != string.Empty)
		{
			Sounder.Instance.Play(attack_snd);
		}
	}

	public bool Dead
	{
		// Derived from hp alone, so any value at or below 0 counts as dead.
		get { return hp <= 0; }
	}

	IEnumerator cr_CheckRange()
	{
		var wfs = new WaitForSeconds(0.6f);
		while (true)
		{
			// Runs only in Agressive or Panic, which both set Agrro.
			if (Agrro)
			{
				var dist = DistanceToPlayer;
				if (state == States.Agressive)
				{
					// Sets the animator flag that halts BattleMove's dash once within
					// attack_range, a plain distance unlike distanceAgressive.
					AttackRange = dist < attack_range;
					agressive = true;
				}
				// Past calm_down_distance the creature calms to Idle and drops its aggression, so
				// FixedUpdate no longer sends it back into battle.
				if (dist > calm_down_distance)
				{
					SetState(States.Idle);
					agressive = false;
				}
				
			}
			
			yield return wfs;
		}
	}

	public float DistanceToPlayer
	{
		// Measured head to head, not from the body position.
		get { return Vector3.Distance(head.position, PlayerController.Instance.head.position); }
	}

	IEnumerator cr_AttackCD()
	{
		yield return new WaitForSeconds(attack_cd);
		ActivateAttackTrigger();
	}



	#region Animation Managing
	public enum States
	{
		Idle, Walk, Agressive, Panic
	}
	public bool Walk
	{ get { return !anim.GetBool("Idle"); } set { anim.SetBool("Idle", !value); } }
	public bool Idle
	{ get { return anim.GetBool("Idle"); } set { anim.SetBool("Idle", value); } }

	public bool Agrro
	{ get { return anim.GetBool("Agrro"); } set { anim.SetBool("Agrro", value); } }
	bool AttackRange
	{ get { return anim.GetBool("AttackRange"); } set { anim.SetBool("AttackRange", value); } }

	void ActivateAttackTrigger()
	{
		anim.SetTrigger("AttackEnable");
	}
	#endregion


	public override InterractableType interractale_type
	{
		get
		{
			// A corpse made edible reports Food; otherwise Enemy.
			return enable_to_eat ? InterractableType.Food : InterractableType.Enemy;
		}
	}

	#endregion
}
