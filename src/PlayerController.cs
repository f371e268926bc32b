/*
 * Drives the player character: joystick input moves and turns it, and nearby interactables
 * reported by inter_serch decide which eat and ally buttons are shown and what Attack, Grab, Eat
 * and AddAlly act on. PlayerStats holds health, hunger and water, and its change event refreshes
 * the UI indicators. Coroutines drain hunger and water and regenerate health. Init must run before
 * any other member, because it creates the linked list, the indicators and the stats that
 * everything else reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class PlayerController : MonoBehaviour
{
	private static PlayerController instance = null;

	/// <summary>
	/// Found lazily with FindObjectOfType and cached; if no PlayerController exists yet, this
	/// returns null and searches again on the next access.
	/// </summary>
	public static PlayerController Instance {

		get{ 
			if (instance == null) {
				instance = FindObjectOfType<PlayerController> ();
			}

			return instance;
		}
			
	}

	[Header ("Stats")]

	public float hunger_consume_time = 2f;
	/// <summary>
	/// Like hunger_consume_time, this is read only once, when its coroutine builds the
	/// WaitForSeconds in Init, so changing it later has no effect.
	/// </summary>
	public float water_consume_time = 2f;
	/// <summary>
	/// Health lost on each hunger or water tick while that stat sits at zero.
	/// </summary>
	public int out_of_food_damage= 1;
	public int damage = 5;
	public int regenHp = 5;
	/// <summary>
	/// Seconds the level-requirement popup stays suppressed after it is shown, since AllyFound runs
	/// on every trigger-stay step.
	/// </summary>
	public float ally_info_popup_delay = 15f;

	private float speed_multipler = 1f;

	private bool ally_info_popup_enable=true;
	
    [Header ("Motion")]

    public float base_speed;
	public float back_speed;
	public float rotation_speed;
    public float jump_speed;
    public float maxVelocityChange;
	public Transform head;
	private Transform startParent;

	public float inertiaCoefficient;
	public float inertiaRotationCoefficient;

	public HeightSlider playerHeight;

	public int armor;
	public float percentArmor;

	[Header("Aux Objects")]

    public Transform jump_target;

	public InterractableSercher inter_serch;
	public new Camera camera;
	public Animator anim;
	public DamagePopup damage_popup;
	public Transform GrapTarget;

    [Header("UI")]

	public Image btn_eat_image;
	public Image btn_ally_image;

	public Indicator hp_indicator;
	public Indicator hunger_indicator;
	public Indicator water_indicator;

	public Text UiLevelText;

	public Button attack;
	public CD_Button attack_button;

	public Sprite drink_spr;
	public Sprite eat_spr;
	public Sprite ally_spr;
	public Sprite baby_spr;

	[Header("Abilites")]

	public float attack_cd;


	[Header("Sounds")]

	public AudioSource step_snd;

	public AudioSource playerMotionAudioSource;
	public AudioSource playerAirMotionAudioSource;

	public AudioClip attack_snd;
	public AudioClip eat_snd;
	public AudioClip drink_snd;
	public AudioClip jump_snd;

	private bool grabing;

	public NPCBehaviour GrabEnemy;

	#region Motion
	public Vector2 joystic_value;

	private float motion_speed;

	private Transform _trans;

	public Transform trans {
		get {
			if (_trans == null) {
				_trans = GetComponent<Transform> ();
			}

			return _trans;
		}
	}

	private Rigidbody _rb;

	public Rigidbody rb {
		get {
			if (_rb == null) {
				_rb = GetComponent<Rigidbody> ();
			}

			return _rb;
		}
	}

	private bool jumping;

	private float motionSpeed;
	private Vector2 inertia;

	#endregion

	/// <summary>
	/// Interactables currently in range, kept free of duplicates by Interractable_Enter and pruned
	/// by Interractable_Exit; order matters, because Attack and Grab take the last enemy and Eat
	/// takes the first food.
	/// </summary>
	private List<IInterractable> linked_ojects;
	/// <summary>
	/// Only health, hunger and water get entries, so UpdateIndicator has to skip the other stat
	/// types.
	/// </summary>
	private Dictionary<StatType, Indicator> indicators;

	private PlayerStats stats;

	public event Action<NPCBehaviour> OnAttackEnemy;
	public event Action<NPCBehaviour> OnGrab;
	public event Action<NPCBehaviour> OnDrop;

	public void Init(){
		linked_ojects = new List<IInterractable> ();
		indicators = new Dictionary<StatType, Indicator>();

		indicators.Add (StatType.health, hp_indicator);
		indicators.Add (StatType.hunger, hunger_indicator);
		indicators.Add (StatType.water, water_indicator);

		// Every stat starts full, with its maximum and current value both taken from StaticData.
		stats = new PlayerStats (StaticData.GetStatValue (StatType.health), StaticData.GetStatValue (StatType.hunger), StaticData.GetStatValue (StatType.water), StaticData.GetStatValue(StatType.damage), StaticData.GetStatValue(StatType.armor), StaticData.GetStatValue(StatType.regenHp));
		stats.OnValueChanged += UpdateIndicator;

	

		// From here on, objects entering or leaving the search area are added to or removed from
		// linked_ojects.
		inter_serch.Init (Interractable_Enter, Interractable_Exit);

		// Coroutines are started by name, so renaming these methods would stop them without a
		// compile error.
		StartCoroutine ("cr_HungerConsume");
		StartCoroutine ("cr_WaterConsume");
		StartCoroutine ("cr_RegenHPConsume");

		attack_button.Init (attack_cd);

		// When a spawned NPC dies with an eatable corpse, the eat button is offered, but only if
		// that NPC is still linked and passes the Food checks in EatableFound.
		MainConroller.Instance.spawn_controller.OnDeath += delegate(NPCBehaviour obj) {
			if (obj.eatable_corpse) {
				EatableFound (obj);
			}
		};
		Gain ();
	}

	/// <summary>
	/// Scales the player by level on mission 0 only, using integer division: levels 1–6 give 0.5,
	/// 7–13 give 0.75, 14–20 give 1.0 and 21 gives 1.25; the level label is refreshed in every
	/// case.
	/// </summary>
	public void Gain()
	{
		if (StaticData.MissionLevel == 0 && StaticData.PlayerLevel > 0 && StaticData.PlayerLevel <= 21) 
		{
			trans.localScale = Vector3.one * (0.5f + 0.25f * (StaticData.PlayerLevel / 7));
		}

		UiLevelText.text = StaticData.PlayerLevel.ToString ();
	}

	/// <summary>
	/// Shows the eat button only for a linked Food whose enable_to_eat is set, using the eat sprite
	/// for solid food types and the drink sprite otherwise.
	/// </summary>
	private void EatableFound(IInterractable sender){
		if (!linked_ojects.Contains (sender))
			return;

		if (sender is Food) {
			if (!(sender as Food).enable_to_eat) {
				return;
			}

			FoodType type = (sender as Food).TypeOfFood;

			btn_eat_image.sprite = type == FoodType.FoodEndless || type == FoodType.FoodSingle ? eat_spr : drink_spr;
			btn_eat_image.gameObject.SetActive (true);
		}
	}

	public Vector3 position{
		get{ 
			return trans.position;
		}
	}

	public PlayerStats Stats{
		get{ 
			return stats;
		}
	}

	/// <summary>
	/// Runs on every physics step while a trigger overlaps and offers the first linked object that
	/// carries an Ally component; Unity's bool conversion makes a missing or destroyed ally false.
	/// </summary>
	void OnTriggerStay(Collider col){
		
		Ally ally = (Ally)linked_ojects.FirstOrDefault (x => x.GetMB ().GetComponent<Ally>() != null);

		if (ally) {
			AllyFound (ally);
			return;

		}
	}

	/// <summary>
	/// Targets the most recently linked enemy; the attack animation and sound play even when no
	/// enemy is in range.
	/// </summary>
	public void Attack(){
		NPCBehaviour enemy = (NPCBehaviour)linked_ojects.FindLast (x => x.interractale_type == InterractableType.Enemy);

		anim.SetTrigger ("Attack");

		Sounder.Instance.Play (attack_snd.name);

		if (enemy == null)
			return;

		// Damage is read from StaticData, not from stats or the damage field.
		int dmg = StaticData.GetStatValue (StatType.damage);

		Debug.Log (dmg);

		enemy.TakeDamage (dmg);

		if (OnAttackEnemy != null)
			OnAttackEnemy (enemy);
	}

	/// <summary>
	/// Toggle: the first call grabs the most recently linked enemy by freezing its physics,
	/// disabling its colliders, behaviour and animator and parenting it to GrapTarget; the next
	/// call undoes all of that. The enemy needs a Rigidbody, a BoxCollider and a CapsuleCollider,
	/// or GetComponent returns null and the call throws.
	/// </summary>
	public void Grab(){
		if (!grabing) {
			GrabEnemy = (NPCBehaviour)linked_ojects.FindLast (x => x.interractale_type == InterractableType.Enemy);
		if (GrabEnemy == null)
			return;

			grabing = true;
		GrabEnemy.TakeGrap ();

		GrabEnemy.gameObject.GetComponent<Rigidbody>().useGravity = false;
		GrabEnemy.gameObject.GetComponent<Rigidbody>().isKinematic = true;
		GrabEnemy.gameObject.GetComponent<BoxCollider> ().enabled = false;
		GrabEnemy.gameObject.GetComponent<CapsuleCollider> ().enabled = false;

		attack_button.button.interactable = false;
		attack_button.fill.enabled = true;

		GrabEnemy.anim.SetTrigger ("Idle");

			GrabEnemy. indicator.gameObject.SetActive (false);
			GrabEnemy.enabled = false;


		GrabEnemy.gameObject.transform.position = GrapTarget.gameObject.transform.position;
		GrabEnemy.gameObject.transform.parent = GrapTarget.gameObject.transform;

		grabing = true;
		GrabEnemy.anim.enabled = false;

		if (OnGrab != null)
			OnGrab (GrabEnemy);

		} else {
			// Release path, which also calls TakeAbsolve, re-enables the attack button and raises
			// OnDrop.
			if (GrabEnemy == null)
				return;

			GrabEnemy.gameObject.GetComponent<Rigidbody>().useGravity = true;
			GrabEnemy.gameObject.GetComponent<Rigidbody>().isKinematic = false;
			GrabEnemy.gameObject.GetComponent<BoxCollider> ().enabled = true;
			GrabEnemy.gameObject.GetComponent<CapsuleCollider> ().enabled = true;
			GrabEnemy.anim.enabled = true;
			GrabEnemy. indicator.gameObject.SetActive (true);
			GrabEnemy.enabled = true;
			GrabEnemy.gameObject.transform.parent = null;
			GrabEnemy.Stay = false;
			GrabEnemy.enabled = true;
			GrabEnemy.Stay = false;
			GrabEnemy.TakeAbsolve ();
			GrabEnemy.gameObject.transform.parent = null;
			grabing = false;
			attack_button.button.interactable = true;
			attack_button.fill.enabled = false;

			if (OnDrop != null)
				OnDrop (GrabEnemy);
		}
	}

	/// <summary>
	/// Same release as the second branch of Grab, but it does nothing unless an enemy is currently
	/// held.
	/// </summary>
	public void Exempt(){
		if (GrabEnemy == null || !grabing)
			return;
		GrabEnemy.gameObject.GetComponent<Rigidbody>().useGravity = true;
		GrabEnemy.gameObject.GetComponent<Rigidbody>().isKinematic = false;
		GrabEnemy.gameObject.GetComponent<BoxCollider> ().enabled = true;
		GrabEnemy.gameObject.GetComponent<CapsuleCollider> ().enabled = true;
		GrabEnemy.enabled = true;
		GrabEnemy.anim.enabled = true;
		GrabEnemy. indicator.gameObject.SetActive (true);
		GrabEnemy.gameObject.transform.parent = null;
		GrabEnemy.Stay = false;
		GrabEnemy.enabled = true;
		GrabEnemy.Stay = false;
		GrabEnemy.TakeAbsolve ();
		GrabEnemy.gameObject.transform.parent = null;
		grabing = false;
		attack_button.button.interactable = true;
		attack_button.fill.enabled = false;

		if (OnDrop != null)
			OnDrop (GrabEnemy);
	}

	/// <summary>
	/// Needs at least one linked Food, otherwise indexing the empty array throws. It applies every
	/// stat pair of the first food, then handles each type: single water and single food are
	/// consumed and unlinked, endless sources remain, and drinking endless water on mission 6
	/// completes the mission.
	/// </summary>
	public void Eat(){
		IInterractable[] interractable = linked_ojects.Where (x => x.interractale_type == InterractableType.Food).ToArray ();
		Food food = (Food)interractable [0];

		foreach (StatValuePair pair in food.values) {
			stats.AddValue (pair.type, pair.value);
		}

		switch (food.TypeOfFood) {
		case FoodType.WaterSingle:
			food.Drink ();
			food.GetComponent<water_barrel> ().Use ();
			linked_ojects.Remove (food);

			Sounder.Instance.Play (drink_snd.name);
			break;

		case FoodType.WaterEndless:
			Sounder.Instance.Play (drink_snd.name);
				if (StaticData.MissionLevel == 6) {
					MainConroller.Instance.task_controller.CompleteMission ();
				}
			break;

		case FoodType.FoodSingle:
			if (linked_ojects.Count == 1)
				btn_eat_image.gameObject.SetActive (false);

			food.Eated ();
			linked_ojects.Remove (food);

			Sounder.Instance.Play (eat_snd.name);
			break;

		case FoodType.FoodEndless:
			Sounder.Instance.Play (eat_snd.name);
			break;
		}


		anim.SetTrigger ("Event");

		// Visibility follows the food count taken before eating: the button is shown only if two
		// or more foods were linked, except for endless water, which always keeps it shown.
		btn_eat_image.gameObject.SetActive ((interractable.Length > 1));

		if (food.TypeOfFood == FoodType.WaterEndless) {
			btn_eat_image.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Offers recruitment for a non-ally and breeding for an ally that has no child yet, and does
	/// nothing for an ally already flagged as a child or parent. When the player's level is too
	/// low, a popup names the required level instead.
	/// </summary>
	private void AllyFound(Ally ally){
		if (ally.ally && ally.child_flag)
			return;

		if (!ally.ally) {
			if (StaticData.ally_info.AllyAllowed) {
				btn_ally_image.sprite = ally_spr;
				btn_ally_image.gameObject.SetActive (true);	
			} else if(ally_info_popup_enable) {
				
				// The timer coroutine clears ally_info_popup_enable for ally_info_popup_delay
				// seconds (15 by default), so per-step calls from OnTriggerStay do not repeat the
				// popup.
				MainConroller.Instance.popup.Show(String.Format("You must be at lest level {0} to get a new ally",StaticData.ally_info.NextAllyLevel));
				StartCoroutine ("cr_AllyPopupInfoTimer");
			}
		} else {
			if (StaticData.ally_info.ChildAllowed) {
				btn_ally_image.sprite = baby_spr;
				btn_ally_image.gameObject.SetActive (true);	
			}
			else if(ally_info_popup_enable) {

				// On mission 11 the breeding-level popup is never shown.
				if (StaticData.MissionLevel == 11)
					return;
				
				MainConroller.Instance.popup.Show(String.Format("You must be at lest level {0} to breed",StaticData.ally_info.NextChildLevel));
				StartCoroutine ("cr_AllyPopupInfoTimer");

			}
		}

	}

	/// <summary>
	/// Throws InvalidOperationException if no Ally is linked, because it uses First; a non-ally
	/// joins the herd, while an existing ally breeds.
	/// </summary>
	public void AddAlly(){
		Ally ally = (Ally)linked_ojects.First (x => x.interractale_type == InterractableType.Ally);

		if (!ally.ally) {
			ally.AddToHerd ();

			StaticData.ally_info.AllyCount++;

		} else {
			MakeBaby (ally);

			StaticData.ally_info.ChildCount++;

		}

		btn_ally_image.gameObject.SetActive (false);
	}

	/// <summary>
	/// Marks the parent as child_flag, so AllyFound stops offering it, then spawns the prefab 5
	/// units along world +x from the player, at half scale, under the parent's transform, and adds
	/// it to the herd as a child.
	/// </summary>
	public Ally MakeBaby(Ally ally){ 
		ally.child_flag = true;

		GameObject baby = GameObject.Instantiate (ally.prefab);

		baby.transform.position = position + Vector3.right * 5f;
		baby.transform.SetParent (ally.transform.parent);
		baby.transform.localScale = baby.transform.localScale * 0.5f;
		baby.name = "Child";

		Ally ch = baby.GetComponent<Ally> ();
		ch.AddToHerd ();
		ch.child_flag = true;
		return ch;
	}

	/// <summary>
	/// Forward speed is stick × base_speed × speed_multipler, and backward speed is stick ×
	/// back_speed, which stays negative; for example, a stick of 0.5 with base_speed 4 gives 2
	/// units per second.
	/// </summary>
	void FixedUpdate(){
		#region GroundMotion
		float x = joystic_value.y;

		motion_speed = 0f;

		if (x > 0) {
			motion_speed = x * base_speed * speed_multipler;
			inertia.y = motion_speed;
		} 

		if (x < 0) {
			motion_speed = x * back_speed;
			inertia.y = motion_speed;
		}
		#endregion

		// Inertia decays toward zero every physics step, even while there is input.
		inertia.y = CalculateMotionInertia (inertia.y, inertiaCoefficient);

        Motion ();
	}

	private void AirMotion(float motionSpeed){
		if (motionSpeed == 0f)
			motionSpeed = inertia.y;
		
		float jumpSpeed = playerHeight.Value * base_speed * Time.fixedDeltaTime * 20f;
	}

	/// <summary>
	/// The animator speed is the absolute ratio to base_speed, the audio pitch is clamped to
	/// 0.65–1, and the vertical shift scales with playerHeight.Value.
	/// </summary>
	private void GroundMotion(float motionSpeed){
		anim.SetBool ("IsGrounded", true);

		playerAirMotionAudioSource.mute = true;
		playerMotionAudioSource.mute = motionSpeed == 0f;

		anim.SetFloat ("Speed", Mathf.Abs(motionSpeed / base_speed));
		playerMotionAudioSource.pitch = Mathf.Clamp (motionSpeed / base_speed, 0.65f, 1.0f);

		trans.Translate (0f, playerHeight.Value * base_speed * Time.fixedDeltaTime * 20f, motionSpeed);
	}


	/// <summary>
	/// Moves the value toward zero by fixedDeltaTime × coefficient once its magnitude, rounded to
	/// two decimals, exceeds 0.1, and snaps it to zero otherwise; for example, 0.5 with dt 0.02 and
	/// coefficient 5 becomes 0.4.
	/// </summary>
	private float CalculateMotionInertia(float inertiaMotion, float coefficient){
		if (Math.Abs (System.Math.Round (inertiaMotion, 2)) > 0.1) {
			if (inertiaMotion > 0f) {
				inertiaMotion -= Time.fixedDeltaTime * coefficient;
			} else {
				inertiaMotion += Time.fixedDeltaTime * coefficient;
			}
		} else {
			inertiaMotion = 0f;
		}

		return inertiaMotion;
	}

	/// <summary>
	/// motion_speed is in units per second, so multiplying by fixedDeltaTime gives the distance for
	/// this physics step along the local forward axis.
	/// </summary>
	void Motion(){
		step_snd.mute = motion_speed == 0f;
		// A negative backward speed falls below the clamp and plays at pitch 0.1; a forward speed
		// equal to base_speed plays at 1.5.
		step_snd.pitch = Mathf.Clamp (motion_speed / base_speed * 1.5f, 0.1f, 2f);

		trans.Translate (0f, 0f, motion_speed * Time.fixedDeltaTime);

		anim.SetBool ("Moving", (joystic_value.x != 0 || joystic_value.y != 0));

		anim.SetFloat ("Speed", Mathf.Clamp ( motion_speed / base_speed * 1.2f, 0.3f, 2f));

		// While the Attack1 state plays, the animator speed is reset to 1 so movement does not
		// speed up or slow down the attack.
		if (anim.GetCurrentAnimatorStateInfo (0).IsName("Attack1")) {
			anim.SetFloat ("Speed", 1f);
		}

		SetSpeedOfAnimation ();
	}

	private void SetSpeedOfAnimation(){

	}

	/// <summary>
	/// Ignores a stick magnitude of 0.5 or less, then pulls the value 0.3 toward zero, so full
	/// deflection turns at 0.7 × rotation_speed degrees per second.
	/// </summary>
	void Rotation(){
		float x = joystic_value.x;

		if (x != 0f && Mathf.Abs(x) > 0.5) {

			if (x > 0f)
				x -= 0.3f;
			else
				x += 0.3f;
			
			trans.Rotate (0f, rotation_speed * x * Time.deltaTime, 0f);
		}
	}

	/// <summary>
	/// Input is sampled per frame here and consumed by FixedUpdate for movement.
	/// </summary>
	void Update(){

		joystic_value.Set (CrossPlatformInputManager.GetAxis ("Horizontal"), CrossPlatformInputManager.GetAxis ("Vertical"));

		Rotation ();
	}

	private bool isGrounded;

	public bool IsGrounded {
		get {
			return isGrounded;
		}
		set {
			isGrounded = value;
		}
	}

	/// <summary>
	/// Any collision clears the jumping flag.
	/// </summary>
	void OnCollisionEnter(Collision collision){
		if (!jumping)
			return;

		jumping = false;
	}

	/// <summary>
	/// Called by inter_serch when something enters range; food and allies immediately update their
	/// buttons.
	/// </summary>
	private void Interractable_Enter(IInterractable interractable){
		if (!linked_ojects.Contains (interractable))
			linked_ojects.Add (interractable);
		
		if (interractable.interractale_type == InterractableType.Food) {
			EatableFound (interractable);
		}

		if (interractable.interractale_type == InterractableType.Ally) {
			AllyFound ((Ally)interractable);
		}
	}

	/// <summary>
	/// Hides the eat or ally button only when no object of that type is left in range.
	/// </summary>
	private void Interractable_Exit(IInterractable interractable){
		if (linked_ojects.Contains(interractable))
			linked_ojects.Remove (interractable);
		
		if (interractable.interractale_type == InterractableType.Food)
		{
			if (linked_ojects.FindAll (x => x.interractale_type == InterractableType.Food).Count == 0) {
				btn_eat_image.gameObject.SetActive (false);	
			}
		}


		if (interractable.interractale_type == InterractableType.Ally)
		{
			if (linked_ojects.FindAll (x => x.interractale_type == InterractableType.Ally).Count == 0) {
				btn_ally_image.gameObject.SetActive (false);	
			}
		}
	}

	/// <summary>
	/// Started from AllyFound to mute the level popup for ally_info_popup_delay seconds.
	/// </summary>
	private IEnumerator cr_AllyPopupInfoTimer(){
		ally_info_popup_enable = false;

		yield return new WaitForSeconds (ally_info_popup_delay);

		ally_info_popup_enable = true;
	}

	/// <summary>
	/// Stat types without an indicator return early, because the dictionary would throw for them.
	/// </summary>
	private void UpdateIndicator(StatType type, int val)
	{
		if (type == StatType.armor || type == StatType.damage || type == StatType.regenHp)
			return;

		// The float cast avoids integer division; for example, 30 of 120 health sets the bar to
		// 0.25.
		indicators[type].Value = (float)val / stats.GetMaxValue (type);
	}

	/// <summary>
	/// Every second, adds the regenHp value from StaticData to health; AddValue caps the result at
	/// the maximum.
	/// </summary>
	private IEnumerator cr_RegenHPConsume(){
		WaitForSeconds wfs = new WaitForSeconds (1f);
		while (true) {
			yield return wfs;
			stats.AddValue (StatType.health, StaticData.GetStatValue(StatType.regenHp));
		}
	}

	/// <summary>
	/// On each tick, hunger drops by 1 while it is above zero; at zero, health drops instead and
	/// the indicator switches to panic until hunger is restored.
	/// </summary>
	private IEnumerator cr_HungerConsume(){
		WaitForSeconds wfs = new WaitForSeconds (hunger_consume_time);
		while (true) {
			yield return wfs;

			if (stats.GetCurrentValue (StatType.hunger) == 0) {
				stats.AddValue (StatType.health, -out_of_food_damage);
				indicators[StatType.hunger].Panic = true;
			} else {
				stats.Decriment (StatType.hunger);
			

				indicators[StatType.hunger].Panic = false;
			}
		}
	}

	/// <summary>
	/// Works the same way as the hunger loop, but for water.
	/// </summary>
	private IEnumerator cr_WaterConsume(){
		WaitForSeconds wfs = new WaitForSeconds (water_consume_time);
		while (true) {
			yield return wfs;
			if (stats.GetCurrentValue (StatType.water) == 0) {
				stats.AddValue (StatType.health, -out_of_food_damage);
				indicators[StatType.water].Panic = true;
			} else {
				stats.Decriment (StatType.water);


				indicators[StatType.water].Panic = false;
			}
		}
	}

	/// <summary>
	/// The maximum is set first so the indexer clamps against the raised limit, and the current
	/// value is then refilled to it.
	/// </summary>
	public void StatIncreased(StatType s_type)
	{
		stats.SetMaxValue (s_type, StaticData.GetStatValue(s_type));
		stats [s_type] = StaticData.GetStatValue(s_type);
	}

	/// <summary>
	/// Armor is read from StaticData.StatLevels, not from stats.
	/// </summary>
	public void TakeDamege(int dmg, NPCBehaviour sender = null)
	{
		int newArmor = StaticData.StatLevels [StatType.armor];

		// Reduction is p0 / (1 + p0) with p0 = armor × 0.06, rounded to a whole percent; for
		// example, armor 5 gives 0.3 / 1.3, which rounds to 23%.
		float k = 0.06f;
		float p0 = newArmor * k;
		float p1 = 1 + p0;
		float p2 = p0 / p1;
       
		float finalArmor = Mathf.Round(p2 * 100.0f);

		// For example, 10 damage at 23% gives 10 − 2.3 = 7.7, which rounds to 8; zero armor passes
		// damage through unchanged.
		int realmg = Convert.ToInt16(Mathf.Round(dmg - (dmg/100f *finalArmor)));

        // The indexer clamps health at 0, so the check below sees 0 at lowest.
        stats[StatType.health] -= realmg;

        if (stats[StatType.health] <= 0)
        {
            Death();
        }

        // Raises OnAttackEnemy with the attacker, the same event that Attack uses for the player's
        // target.
        if(sender != null && OnAttackEnemy != null) {
            OnAttackEnemy(sender);
        }
        
		damage_popup.Show();
	}

    /// <summary>
    /// Refills health to its maximum, restores the sounds and resumes play through MainConroller.
    /// </summary>
    public void Revival()
    {

        stats[StatType.health] = Stats.GetMaxValue(StatType.health);

		playerMotionAudioSource.mute = false;
		step_snd.mute = false;

        MainConroller.Instance.dead_screen.SetActive(false);
        MainConroller.Instance.Play(true);


    }

    /// <summary>
    /// Mutes the motion sounds, shows the dead screen, pauses through MainConroller and calls
    /// ShowNow on GMHZ_Show.Instance.
    /// </summary>
    public void Death()
    {

		playerMotionAudioSource.mute = true;
		step_snd.mute = true;

		MainConroller.Instance.dead_screen.SetActive(true);

		MainConroller.Instance.Pause();

		GMHZ_Show.Instance.ShowNow();

    }
}

/// <summary>
/// Keeps a current and a maximum value per stat type; reading or setting a type that was never
/// added throws KeyNotFoundException.
/// </summary>
public class PlayerStats{

	private Dictionary<StatType, int> current_values;
	private Dictionary<StatType, int> max_values;

	public event Action<StatType, int> OnValueChanged;

	/// <summary>
	/// Each of the six stats starts with its current value equal to its maximum.
	/// </summary>
	public PlayerStats(int max_hp, int max_hunger, int max_water, int max_damage, int max_armor, int max_regenHp){
		max_values = new Dictionary<StatType, int> ();
		current_values = new Dictionary<StatType, int> ();

		max_values.Add (StatType.health, max_hp);
		max_values.Add (StatType.hunger, max_hunger);
		max_values.Add (StatType.water, max_water);
		max_values.Add(StatType.damage, max_damage);
		max_values.Add(StatType.armor, max_armor);
		max_values.Add(StatType.regenHp, max_regenHp);
		current_values.Add (StatType.health, max_hp);
		current_values.Add (StatType.hunger, max_hunger);
		current_values.Add (StatType.water, max_water);
		current_values.Add(StatType.damage, max_damage);
		current_values.Add(StatType.armor, max_armor);
		current_values.Add(StatType.regenHp, max_regenHp);
	}

	/// <summary>
	/// Each given pair becomes both the maximum and the current value, so only the listed types
	/// exist.
	/// </summary>
	public PlayerStats(Dictionary<StatType, int> values){
		max_values = new Dictionary<StatType, int> ();
		current_values = new Dictionary<StatType, int> ();

		foreach (var pair in values) {
			current_values.Add(pair.Key, pair.Value);
			max_values.Add(pair.Key, pair.Value);
		}
	}

	public int this[StatType type]{
		get{ 
			return current_values [type];
		}

		set{ 
			// Values are clamped to 0..max; for example, setting health to −5 stores 0.
			int val = Mathf.Clamp (value, 0, max_values[type]);
			current_values [type] = val;

			if (OnValueChanged != null && type != StatType.damage)
				OnValueChanged (type, val);

			if (OnValueChanged != null && type != StatType.armor)
				OnValueChanged (type, val);

			if (OnValueChanged != null && type != StatType.regenHp)
				OnValueChanged (type, val);
		}
	}

	public int GetMaxValue(StatType type){
		return max_values [type];
	}

	public int GetCurrentValue(StatType type){
		return current_values [type];
	}

	/// <summary>
	/// The current value is left as it is, even if it is now above the new maximum.
	/// </summary>
	public void SetMaxValue(StatType type, int value){
		max_values[type] = value;
	}

	public void SetCurrentValue(StatType type, int value){
		value = Mathf.Clamp (value, 0, max_values[type]);
		current_values [type] = value;

		if (OnValueChanged != null)
			OnValueChanged (type, value);
	}

	/// <summary>
	/// The sum is clamped to 0..max; for example, 90 + 20 with a maximum of 100 stores 100, and the
	/// event reports 100.
	/// </summary>
	public void AddValue(StatType type, int value){
		value = Mathf.Clamp (current_values[type] + value , 0, max_values[type]);
		current_values [type] = value;

		if (OnValueChanged != null)
			OnValueChanged (type, value);
	}

	public void Incriment(StatType type){
		current_values [type] = Mathf.Clamp (current_values[type] + 1, 0, max_values[type]);

		if (OnValueChanged != null)
			OnValueChanged (type, current_values[type]);
	}

	/// <summary>
	/// Stops at 0, so repeated calls never go negative.
	/// </summary>
	public void Decriment(StatType type){
		current_values [type] = Mathf.Clamp (current_values[type] - 1, 0, max_values[type]);

		if (OnValueChanged != null)
			OnValueChanged (type, current_values[type]);
	}
}
