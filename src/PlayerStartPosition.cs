/*
 * On Start, moves the object named Player onto startPosition's position and rotation for one
 * matching mission level.
 */
using UnityEngine;

public class PlayerStartPosition : MonoBehaviour {
    public Transform startPosition;
    public int levelNumber;
    GameObject player;

    void Start () {
	    // For any other level, the player keeps its current placement.
	    if (StaticData.MissionLevel == levelNumber) {
	        player = GameObject.Find("Player");
            player.transform.position = startPosition.position;
            player.transform.rotation = startPosition.rotation;
        }
	}
	
	
}
