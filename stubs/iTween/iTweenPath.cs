// Stand-in for iTween's iTweenPath: a named list of points, listed in a shared table while enabled.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	public static Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();

	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	void OnEnable() { paths[pathName] = this; }

	public static Vector3[] GetPath(string requestedName)
	{
		if (requestedName != null && paths.TryGetValue(requestedName, out iTweenPath p)) return p.nodes.ToArray();
		Debug.LogWarning("iTweenPath: no path named " + requestedName);
		return null;
	}
}
