/*
 * Editor helper run from the context menu. It walks every GameObject Unity has loaded, including
 * inactive objects and assets. It groups each object's hierarchy path under its layer name, then
 * logs the paths on the layer named in NeedLayer, or logs an error when no object uses that layer.
 */
using UnityEngine;
using System.Collections.Generic;

public class LayerFinder : MonoBehaviour
{

	private Dictionary<string,List<string>> ObjOnLayer;

	public string NeedLayer;

	[ContextMenu("Find")]
	private void Find()
	{
		ObjOnLayer = new Dictionary<string, List<string>>();
		GameObject[] GO_All =  FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
		string[] nameArray = new string[GO_All.Length];
		int index = 0;
		foreach (GameObject gameObject in GO_All)
		{
			Transform current = gameObject.transform;
			string key = LayerMask.LayerToName(gameObject.layer);
			while(current != null)
			{
				// The path is built child first while climbing parents, so an object Leg under
				// Body is logged as "Leg/Body/" with a trailing slash.
				nameArray[index] += string.Format("{0}/", current.name);
				current = current.parent;
			}
			if (!ObjOnLayer.ContainsKey(key))
			{
				ObjOnLayer[key] = new List<string>();
			}
			// Objects on layers without a name are grouped under the empty layer name.
			ObjOnLayer[key].Add(nameArray[index]);
			index++;
		}
		if (ObjOnLayer.ContainsKey(NeedLayer))
		{
			string info = string.Join("\n", ObjOnLayer[NeedLayer].ToArray());
			Debug.Log(info);
		} else
			Debug.LogErrorFormat(" Key \"{0}\" Not Found in Objects", NeedLayer);
	}
}
