///
/// MonoPull:
/// Класс для дефолтного инстанцирования.
/// Состоит из списков объектов, указанных в инспекторе.
/// Удобен для инстанцирования партиклов, снарядов и прочего.
/// 
/// 
/// v 1.3.10
///

using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// MonoPull:
/// Класс для дефолтного инстанцирования.
/// Состоит из списков объектов, указанных в инспекторе.
/// Удобен для инстанцирования партиклов, снарядов и прочего.
/// 
/// 
/// v 1.3.10
///
/// </summary>
public class MonoPull : MonoBehaviour
{
	/// <summary>
	/// Set by Init. Callers such as NPCBehaviour.TakeDamage reach the pool through it, so Init must
	/// run before any Pop.
	/// </summary>
	public static MonoPull Instance;
	/// <summary>
	/// Per key, every instance made for that group; active marks nodes handed out by Pop and not
	/// yet returned.
	/// </summary>
	Dictionary<string, List<PullNode>> hash;
	/// <summary>
	/// Per key, the template object (first child of the group) that Extend clones and Get returns.
	/// </summary>
	Dictionary<string, GameObject> aux;

	class PullNode
	{
		public GameObject obj;
		public bool active;
	}

	public string key;
	public Transform Here;

	/// <summary>
	/// Editor helper: copies the template under key and parents the copy to Here; it only needs
	/// aux, so it builds that alone.
	/// </summary>
	[ContextMenu("Instatuate Here")]
	public void InstatuateHere()
	{
		if (string.IsNullOrEmpty(key))
		{
			return;
		}
		InitForEditor();
		Instantiate(Get(key)).transform.SetParent(Here);
	}

	/// <summary>
	/// Each direct child is one group named by its key: child 0 is the template, children 1..n are
	/// pre-made instances, all starting as not active. Two groups with the same name make Add
	/// throw.
	/// </summary>
	public void Init()
	{
		Instance = this;
		hash = new Dictionary<string, List<PullNode>>();
		aux = new Dictionary<string, GameObject>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			hash.Add(t.name, new List<PullNode>());
			aux.Add(t.name, t.GetChild(0).gameObject);
			for (int j = 1; j < t.childCount; j++)
			{
				hash[t.name].Add(new PullNode() { obj = t.GetChild(j).gameObject });
			}
		}

		PrintHash();
	}

	public void InitForEditor()
	{
		aux = new Dictionary<string, GameObject>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			aux.Add(t.name, t.GetChild(0).gameObject);
		}
	}

	public GameObject Get(string key)
	{
		return aux[key];
	}

	public GameObject Pop(string key)
	{
		// Reuses the first node not handed out; a node whose object was destroyed also leads to a
		// new clone.
		PullNode item = hash[key].Find((x) => !x.active);
		if (item == null || item.obj == null)
		{
			item = Extend(key);
		}
		item.active = true;
		item.obj.SetActive(true);
		if (item.obj == null)
		{
			Debug.Log(aux[key]);
		}
		return item.obj;
	}

	PullNode Extend(string key)
	{
		// The clone sits beside the template under the same group and gets a unique name "key id",
		// so a group that started with 3 instances holds a fourth after four Pops without a
		// Return.
		GameObject go = Instantiate(aux[key]);
		go.transform.SetParent(aux[key].transform.parent);
		go.name = string.Format("{0} {1}", key, go.transform.GetInstanceID());
		PullNode node = new PullNode() { obj = go };
		hash[key].Add(node);
		return node;
	}

	[ContextMenu("PrintHash")]
	public void PrintHash()
	{
		string str = string.Empty;
		foreach (var item in hash)
		{
			str += string.Format("Key \"{0}\" :\n", item.Key);
			foreach (var val in item.Value)
			{
				str += string.Format("\t - {0}\n", val.obj == null ? "Null" : val.obj.ToString());
			}
		}
		Debug.Log(str);
	}

	/// <summary>
	/// The object must be in the group under key; the node is marked free and deactivated so a
	/// later Pop can hand it out again.
	/// </summary>
	public void Return(GameObject obj, string key)
	{
		PullNode node = hash[key].Find((x) => x.obj == obj);
		node.active = false;
		node.obj.SetActive(false);
	}

	public void Return(GameObject obj)
	{
		// Searches every group; First throws if the object belongs to none.
		string key = hash.First((x) => x.Value.Find((y) => y.obj == obj) != null).Key;
		Return(obj, key);
	}

	[ContextMenu("SetKeyNPC")]
	public void SetKeyNPC()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			NPCBehaviour npcb = t.GetComponentInChildren<NPCBehaviour>(true);
			if (npcb)
			{
			}
		}
	}

	[ContextMenu("SetHealthHungred")]
	void SetHealthHungred()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			NPCBehaviour npcb = t.GetComponentInChildren<NPCBehaviour>(true);
			if (npcb)
			{
				// Integer division: max_hp 10 gives health 5 and hunger 3.
				npcb.values.FirstOrDefault((x) => x.type == StatType.health).value = npcb.max_hp / 2;
				npcb.values.FirstOrDefault((x) => x.type == StatType.hunger).value = npcb.max_hp / 3;
			}
		}
	}
}
