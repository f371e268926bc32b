/*
 * Restores and places the player's allies when a level starts. It tames allies from the
 * comma-separated list saved in PlayerPrefs, and tames the first three as well on certain mission
 * levels. It then creates the saved number of babies through the player. Tamed allies are lined up
 * behind the player and the babies further back. Every ally's OnTame event rewrites the saved
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AllyController : MonoBehaviour
{
	public List<Ally> allies;

	private readonly char[] separator = new char[] { ',' };


	public void Init()
	{
		var pos_index = 0;
		var ids = GetTamedAlliesID();
		var player = MainConroller.Instance.player;
		var player_transform = player.transform;
		if (StaticData.MissionLevel == 11 ||  StaticData.MissionLevel == 20 || StaticData.MissionLevel == 22 || StaticData.MissionLevel == 25 || StaticData.MissionLevel == 30)
		{
			for (int i = 0; i < 3; i++)
			{
				allies[i].AddToHerd();
			}
			
		}
		if(ids != null)
		{
			for (int i = 0; i < ids.Length; i++)
			{
				allies[ids[i]].AddToHerd();
			}
		}
		var childs = new List<Ally>();
		for (int i = 0; i < StaticData.ally_info.ChildCount; i++)
		{
			childs.Add(player.MakeBaby(allies[i]));
		}
		foreach (var item in allies)
		{
			item.OnTame += (Ally obj) => { SaveTamedAlliedID(); };
			if (item.ally)
			{
				// pos_index runs 1 to 5, giving sideways offsets -2 to +2 m, so five tamed allies
				// stand in a row 2 m behind the player and 1 m up.
				item.transform.position = player_transform.position + player_transform.forward * -2f + player_transform.right * ((++pos_index) - 3) * 1f + Vector3.up;
			}
		}
		pos_index = 0;
		foreach (var item in childs)
		{
			// Children go 50 m behind the player at sideways offsets 0, 10 and 20 m.
			item.transform.position = player_transform.position + player_transform.forward * -50f + player_transform.right * ((++pos_index) - 1) * 10f;
		}
	}



	/// <summary>
	/// Get all tamed allies on last gameplay
	/// </summary>
	private int[] GetTamedAlliesID()
	{
		var saved = PlayerPrefs.GetString("TamedAllies", string.Empty);
		// An empty save means nothing was tamed, and null makes Init skip the restore loop.
		if(saved == string.Empty)
			return null;
		// int.Parse throws if any entry between commas is not a whole number.
		return saved.Split(separator).Select(int.Parse).ToArray();
	}
	private void SaveTamedAlliedID()
	{
		var sb = new System.Text.StringBuilder();
		for (int i = 0; i < allies.Count; i++)
		{
			if(allies[i].ally)
			{
				sb.Append(i.ToString());
				sb.Append(separator);
			}
		}
		// Every index was followed by a comma, so the last one is cut to give a form such as
		// "0,2,3".
		sb.Remove(sb.Length - 1,1);
		PlayerPrefs.SetString("TamedAllies", sb.ToString());
	}

	[ContextMenu("ClearAllyData")]
	public void ClearAllyData()
	{
		PlayerPrefs.SetString("TamedAllies", string.Empty);
		PlayerPrefs.SetInt("ChildCount", 0);
		PlayerPrefs.SetInt("AllyCount", 0);
	}

	[ContextMenu("MaxAllies")]
	public void MaxAllies()
	{
		PlayerPrefs.SetString("TamedAllies", "0,1,2,3,4");
		PlayerPrefs.SetInt("ChildCount", 3);
		PlayerPrefs.SetInt("AllyCount", 5);
	}

}
