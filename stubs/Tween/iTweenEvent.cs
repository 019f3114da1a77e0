// Stands in for iTween's visual-editor events and paths: a named move of its object, to a position or along a named path.
using System.Collections.Generic;
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
	public string tweenName = "";
	public string pathName = "";        // move along this iTweenPath when set
	public Vector3 position;            // else move here
	public float time = 1f;
	public float delay;

	public static iTweenEvent GetEvent(GameObject obj, string name)
	{
		foreach (iTweenEvent e in obj.GetComponents<iTweenEvent>())
			if (e.tweenName == name) return e;
		throw new System.ArgumentException("No iTweenEvent named " + name + " on " + obj.name);
	}

	public void Play()
	{
		Vector3[] path = null;
		if (!string.IsNullOrEmpty(pathName)) path = iTweenPath.GetPath(pathName);
		if (path == null) path = new Vector3[] { transform.position, position };
		iTween.MoveAlong(gameObject, path, time, delay);
	}
}

public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	/// <summary>The nodes of the active path with that name, or null.</summary>
	public static Vector3[] GetPath(string requestedName)
	{
		foreach (iTweenPath p in FindObjectsOfType<iTweenPath>())
			if (p.pathName == requestedName) return p.nodes.ToArray();
		return null;
	}
}

public abstract class AbstractGoTween
{
}
