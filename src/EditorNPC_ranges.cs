/*
 * Editor-mode visualiser that draws an NPC's ranges as diamonds one unit above this object. Red
 * shows attack_range, green shows calm_down_distance and yellow shows the battle range's aggro
 * distance. Debug.DrawLine lines last a single frame and appear only in the Scene view, so a draw
 * method must run every frame to keep its shape visible.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EditorNPC_ranges : MonoBehaviour {
	public NPCBehaviour npc_behaviour;

	public NPCAutoBattleRange battle_range;

	void Update ()
	{
		DrawAttack();
		DrawCalmDown();
		DrawBattleSerch();
	}

	private void DrawAttack()
	{
		// The four lines join the points one range out along left, forward, right and back. The
		// corners touch the range circle and the edges cut inside it, so a range of 3 gives
		// corners 3 units out.
		Debug.DrawLine(Vector3.up + transform.position + Vector3.left * npc_behaviour.attack_range, Vector3.up + transform.position + Vector3.forward * npc_behaviour.attack_range, Color.red);
		Debug.DrawLine(Vector3.up + transform.position + Vector3.right * npc_behaviour.attack_range, Vector3.up + transform.position + Vector3.back * npc_behaviour.attack_range, Color.red);
		Debug.DrawLine(Vector3.up + transform.position + Vector3.forward * npc_behaviour.attack_range, Vector3.up + transform.position + Vector3.right * npc_behaviour.attack_range, Color.red);
		Debug.DrawLine(Vector3.up + transform.position + Vector3.back * npc_behaviour.attack_range, Vector3.up + transform.position + Vector3.left * npc_behaviour.attack_range, Color.red);
	}

	private void DrawCalmDown()
	{
		// calm_down_distance is used as a plain distance, unlike the battle range, which is stored
		// squared.
		Debug.DrawLine(Vector3.up + transform.position + Vector3.left * npc_behaviour.calm_down_distance, Vector3.up + transform.position + Vector3.forward * npc_behaviour.calm_down_distance, Color.green);
		Debug.DrawLine(Vector3.up + transform.position + Vector3.right * npc_behaviour.calm_down_distance, Vector3.up + transform.position + Vector3.back * npc_behaviour.calm_down_distance, Color.green);
		Debug.DrawLine(Vector3.up + transform.position + Vector3.forward * npc_behaviour.calm_down_distance, Vector3.up + transform.position + Vector3.right * npc_behaviour.calm_down_distance, Color.green);
		Debug.DrawLine(Vector3.up + transform.position + Vector3.back * npc_behaviour.calm_down_distance, Vector3.up + transform.position + Vector3.left * npc_behaviour.calm_down_distance, Color.green);
	}

	private void DrawBattleSerch()
	{
		// agrro_range_sqr is squared, so its root is the radius: 25 draws a diamond whose corners
		// are 5 units out.
		float range = Mathf.Sqrt(battle_range.agrro_range_sqr);
		Debug.DrawLine(Vector3.up + transform.position + Vector3.left * range, Vector3.up + transform.position + Vector3.forward * range, Color.yellow);
		Debug.DrawLine(Vector3.up + transform.position + Vector3.right * range, Vector3.up + transform.position + Vector3.back * range, Color.yellow);
		Debug.DrawLine(Vector3.up + transform.position + Vector3.forward * range, Vector3.up + transform.position + Vector3.right * range, Color.yellow);
		Debug.DrawLine(Vector3.up + transform.position + Vector3.back * range, Vector3.up + transform.position + Vector3.left * range, Color.yellow);
	}
}
