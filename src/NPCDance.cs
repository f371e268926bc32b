/*
 * Steers this object toward target every physics step: turns its yaw part way toward the target
 * and moves forward at speed, never stopping, so it keeps circling or passing once it arrives;
 * target must be set.
 */
using UnityEngine;

public class NPCDance : MonoBehaviour
{

	public float speed;
	public float rotation_speed;
	Quaternion target_rotation;
	public string Key;

	public Transform target;
	Transform myTransform;

	public Transform MyTransform
	{
		get
		{
			if (myTransform == null)
			{
				myTransform = GetComponent<Transform>();
			}
			return myTransform;
		}
	}

	void Start()
	{

	}

	void FixedUpdate()
	{
		target_rotation = Quaternion.LookRotation(target.position - MyTransform.position);
		target_rotation = Quaternion.Euler(0, target_rotation.eulerAngles.y, 0);
		MyTransform.rotation = Quaternion.Slerp(MyTransform.rotation, target_rotation, Time.fixedDeltaTime * rotation_speed);
		MyTransform.rotation = Quaternion.Euler(0, MyTransform.eulerAngles.y, 0);
		float val = speed * Time.fixedDeltaTime;
		MyTransform.Translate(0, 0, val);
	}
}
