/*
 * Destroys its own GameObject on Start unless the current mission level equals levelNumber.
 */
using UnityEngine;

public class DestroyIfLevelDoesntMatch : MonoBehaviour {
	public int levelNumber;

	void Start(){
		if (StaticData.MissionLevel != levelNumber) {
			Destroy (gameObject);
		}
	}
}
