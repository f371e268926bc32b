/*
 * Keeps a pool-backed population of NPCs around the player. A coroutine started by Init returns
 * distant NPCs to the MonoPull and adds one more while fewer than max_objects are out. Spawn picks
 * a point by raycasting down into a ring around the player. It takes the pool key from the
 * SpawnLocations entry for the layer it hits, falling back to SL's default-layer points. Each
 * pooled object is wired to NPC events once and then tracked across reuse, and those events are
 * relayed through this controller's own.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using System;

public class BotController : MonoBehaviour {

	[System.Serializable]
	public class NPCNode
	{
		public string name;

		public GameObject obj;
		public string pull_key;
		public bool inited;
		private NPCBehaviour npc;


		public NPCNode(GameObject obj, string pull_key)
		{
			this.obj = obj;
			this.pull_key = pull_key;
			npc = obj.GetComponent<NPCBehaviour>();
			name = npc.name;
		}

		public Vector3 position
		{
			get
			{
				return obj.transform.position;
			}
		}

		public NPCBehaviour NPC
		{
			get
			{
				return npc;
			}
		}
	}

	public static BotController instance;

	public string default_key = "Rat";
	public string key = "Wolf";

	public float max_spawn_radius;
	public float min_spawn_radius;

	public float destroy_radius_sqr;

	public int max_objects;
	public float respawn_cd;


	public LayerMask default_layer_mask;

	public GameObject obj_with_allowed_layer;

	public SpawnLocations SL;

	public string[] keys;

	public List<SpawnedLayers> Keys;

	public event Action<NPCBehaviour> OnInit;
	public event Action<NPCBehaviour> OnDeath;
	public event Action<NPCBehaviour> OnSpawn;
	public event Action<NPCBehaviour> OnEated;
	public event Action<NPCBehaviour> onDrop;
	public event Action<NPCBehaviour> onGrap;

	MonoPull pull;

	/// <summary>
	/// objects_spawned holds only the NPCs out in the world now, while all_inited_npc keeps every
	/// object ever wired up, including those back in the pool.
	/// </summary>
	public List<NPCNode> objects_spawned;
	public List<NPCNode> all_inited_npc;

	Transform player;

	public static BotController Instance
	{
		get
		{
			// Found with FindObjectOfType on first read if nothing has been assigned.
			if (instance == null)
				instance = FindObjectOfType<BotController>();
			return instance;
		}
	}

	private const float _aux_height = 200f;
	public void Init()
	{
		objects_spawned = new List<NPCNode>();
		all_inited_npc = new List<NPCNode>();
		pull = MonoPull.Instance;
		player = MainConroller.Instance.player.transform;
		StartCoroutine("cr_SpawnCD");
	}

	public void Update()
	{
		if (Input.GetKeyDown(KeyCode.T))
		{
			SpawnWithKey();
		}
	}

	private IEnumerator cr_SpawnCD()
	{
		while (true)
		{
			// The wait grows with the population. With max_objects 20, five spawned waits 0.25 s
			// and twenty waits 1 s, so spawning slows as the cap nears and runs every frame when
			// none are out.
			respawn_cd = (float)objects_spawned.Count / max_objects;
			var wfs = new WaitForSeconds(respawn_cd);
			yield return wfs;
			for (int i = objects_spawned.Count - 1; i >= 0; i--)
			{
				// destroy_radius_sqr is a squared distance, and NPCs flagged dontDestroy are never
				// culled however far away they are.
				if (Vector3.SqrMagnitude(objects_spawned[i].position - player.position) > destroy_radius_sqr && !objects_spawned[i].NPC.dontDestroy)
				{
					ReturnInPull(objects_spawned[i]);
				}
			}
			if (objects_spawned.Count < max_objects)
				Spawn();
		}
	}

	public List<NPCBehaviour> GetSpawnedObjects()
	{
		return objects_spawned.Select(i => i.NPC).ToList();
	}

	private void ReturnInPull(NPCNode node)
	{
			pull.Return(node.obj, node.pull_key);
			objects_spawned.Remove(node);
	}

	public NPCBehaviour Spawn(string key = "")
	{
		string k = string.Empty;
		Vector3 pos = GetRndSpawnPosition(out k);
		// A non-empty key only overrides the pool key; the position still comes from the random
		// ring search.
		k = key == string.Empty ? k : key;
		GameObject obj = pull.Pop(k);
		try
		{
			obj.transform.position = pos;
		}
		catch (Exception)
		{
			Debug.Log(k);
		}
		NPCBehaviour npc = obj.GetComponent<NPCBehaviour>();
		npc.y += npc.bounds.extents.y;
		// Pools reuse objects, so handlers are subscribed only the first time an object is seen.
		// Subscribing on every spawn would run each handler several times per event.
		var node = all_inited_npc.Find(x => x.obj == obj);
		if (node == null)
		{
			node = new NPCNode(obj, k);
			all_inited_npc.Add(node);
			npc.OnDestroy += OnNPCDestroy;
			npc.OnDeath += OnNPCDie;
			npc.OnEat += OnNPCEaten;
			node.inited = true;
			if (OnInit != null)
				OnInit(npc);
		}
		objects_spawned.Add(node);

		// Init runs on every spawn, fresh or reused, after the node is tracked again.
		npc.Init();
		if (OnSpawn != null)
			OnSpawn(npc);
		return npc;
	}

	private void OnDrawGizmos()
	{
	}

	/// <summary>
	/// Get all alive inited NPCBehaviour objects with needed key
	/// </summary>
	private List<NPCBehaviour> GetNPCWithNeededKey(string key)
	{
		var list = new List<NPCBehaviour>();

		foreach (var item in all_inited_npc)
		{
			if (item.pull_key == key)
			{
				if (!item.NPC.Dead)
					list.Add(item.NPC);
			}
		}
		return list;
	}

	/// <summary>
	/// Find the NPCBehaviour object with needed key nearest to the player,
	/// if none is found: spawn a new one from the pull
	/// </summary>
	public NPCBehaviour FindWithKey(string key)
	{
		var sortedList = GetNPCWithNeededKey(key);
		// Find keeps the first NPC whose distance equals the minimum, that is the one nearest the
		// player.
		var npc = sortedList.Find(x => isMinDistanceWithPlayer(x, key));
		if (npc == null)
		{
			npc = Spawn(key);
		}
		return npc;
	}

	private bool isMinDistanceWithPlayer(NPCBehaviour npc, string key)
	{
		var sorted_list = new List<float>();
		var list = GetNPCWithNeededKey(key);
		foreach (var item in list)
		{
			sorted_list.Add(Vector3.Distance(item.transform.position, player.position));
		}
		var min_dis = Mathf.Min(sorted_list.ToArray());

		return min_dis == Vector3.Distance(npc.transform.position, player.position);
	}

	public void OnNPCEaten(Food sender)
	{
		// Eaten events carry the Food component, so the node is matched by GameObject rather than
		// by NPC.
		var node = objects_spawned.Find(x => x.obj == sender.gameObject);
		if (node == null)
			return;
		ReturnInPull(node);
		if (OnEated != null)
			OnEated(node.NPC);
	}
	private void OnNPCDestroy(NPCBehaviour sender)
	{
		var node = objects_spawned.Find(x => x.NPC == sender);
		if (node == null)
			return;
		ReturnInPull(node);
	}

	public void OnNPCDie(NPCBehaviour sender)
	{
		if (OnDeath != null)
			OnDeath(sender);
	}

	private void Clear()
	{
		for (int i = 0; i < objects_spawned.Count; i++)
		{
			pull.Return(objects_spawned[i].obj, objects_spawned[i].pull_key);
		}
		objects_spawned.Clear();
	}

	private Vector3 GetRndSpawnPosition(out string key)
    {
		key = string.Empty;
		var circle_point = new Vector2();
        bool circle_raycasted = false;
		bool breaker = false;
        RaycastHit hit = new RaycastHit();
		// iter1 limits draws that land inside min_spawn_radius, and on running out the key is
		// picked at random from the default mask's list. iter2 limits raycasts that miss or hit a
		// layer SL does not contain, and on running out default_key is used. Both fall back to a
		// random default-layer position.
		int iter1 = 100;
		int iter2 = 100;
        while (!breaker)
        {
            while(!circle_raycasted)
            {
                circle_point = UnityEngine.Random.insideUnitCircle * max_spawn_radius;
                // Scaling insideUnitCircle by max_spawn_radius gives a point in the disc, and
                // points within min_spawn_radius are redrawn. With min 20 and max 50, a point 30
                // out is kept and one 10 out is redrawn.
                circle_raycasted = (circle_point.x * circle_point.x + circle_point.y * circle_point.y > min_spawn_radius * min_spawn_radius);
				iter1--;
				if(iter1 <= 0)
				{
					Debug.Log(default_layer_mask.ToString());
					var dict_keys = SL.DictKeys[default_layer_mask];
					int length = dict_keys.Count;
					var index = UnityEngine.Random.Range(0, length);
					key = dict_keys[index];
					return SL.GetRandomPosition(default_layer_mask);
				}
			}

            // The ray starts 200 above the player's height and reaches 2000 down, so ground down
            // to 1800 below the player can be hit.
            Vector3 aux_point = new Vector3(circle_point.x, _aux_height, circle_point.y) + player.position;

            Ray ray = new Ray(aux_point, -Vector3.up);
			Physics.Raycast(ray, out hit, 2000f);
            if (hit.collider == null)
            {
                iter2--;
				if(iter2 <= 0)
				{
					key = default_key;
					return SL.GetRandomPosition(default_layer_mask);
				}
            }
            else
            {
                int hit_layer_int = hit.collider.gameObject.layer;
                var contains_layer = SL.ContainsLayer(hit_layer_int);
                if (contains_layer)
                {
                    // DictKeys is indexed by layer mask, so the layer number becomes its bit:
                    // layer 8 becomes 256.
                    var length = SL.DictKeys[1 << hit_layer_int].Count;
                    var index = UnityEngine.Random.Range(0, length);
                    key = SL.DictKeys[1 << hit_layer_int][index];
                    // The spawn point is random inside the hit collider's bounds, not the ray's
                    // hit point.
                    return SL.GetRandomPositionInBounds(hit.collider.bounds);
                }

                breaker = ((hit.collider != null) && contains_layer);

                circle_raycasted = false;
				iter2--;
				if(iter2 <= 0)
				{
					key = default_key;
					return SL.GetRandomPosition(default_layer_mask);
				}
			}
        }
        return hit.point;
    }

    private Vector3 GetDefaultPosition()
    {
        return Vector3.zero;
    }

    private SpawnedLayers GetRndObject()
	{
		return SL.Keys[UnityEngine.Random.Range(0, Keys.Count)];
	}

	[ContextMenu("Spawn")]
	public void SpawnWithKey()
	{
		Spawn(key);
	}

}
