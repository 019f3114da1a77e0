// Stands in for the iTween library: a tween component moving its object along a path over time.
using UnityEngine;

public class iTween : MonoBehaviour
{
	public Vector3[] path;          // points passed through at even speed
	public float time = 1f;
	public float delay;
	public bool isPaused;
	float elapsed;

	/// <summary>Adds a tween that moves target through path (starting at path[0]) in time seconds after delay.</summary>
	public static iTween MoveAlong(GameObject target, Vector3[] path, float time, float delay)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.path = path;
		tween.time = time;
		tween.delay = delay;
		return tween;
	}

	public static void Pause(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
			tween.isPaused = true;
	}

	void Update()
	{
		if (isPaused || path == null || path.Length == 0) return;
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
		transform.position = PointAt(t);
		if (t >= 1f) Destroy(this);
	}

	Vector3 PointAt(float t)
	{
		float total = 0f;
		for (int i = 1; i < path.Length; i++) total += Vector3.Distance(path[i - 1], path[i]);
		float left = t * total;
		for (int i = 1; i < path.Length; i++) {
			float segment = Vector3.Distance(path[i - 1], path[i]);
			if (left <= segment && segment > 0f) return Vector3.Lerp(path[i - 1], path[i], left / segment);
			left -= segment;
		}
		return path[path.Length - 1];
	}
}
