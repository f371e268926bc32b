/*
 * Hands this camera the per-layer culling distances once at start, so objects on each layer stop
 * drawing beyond their distance.
 */
using UnityEngine;

public class CullDistances : MonoBehaviour
{
	public float[] distances;

	void Start ()
	{
		var cam = GetComponent<Camera>();
		cam.layerCullDistances = distances;
	}
}
