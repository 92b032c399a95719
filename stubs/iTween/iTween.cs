// Stand-in for the iTween library: a component added to the moved object. MoveTo moves it from where it is to
// the position over the time, ends exactly there and then sends `oncomplete`; PointOnPath walks a smooth curve.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	Vector3 from, to;
	float duration, elapsed;
	bool local, running;
	string oncomplete;
	object oncompleteparams;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
		tween.local = args["islocal"] is bool l && l;
		tween.to = (Vector3)args["position"];
		tween.from = tween.local ? target.transform.localPosition : target.transform.position;
		tween.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1;
		tween.oncomplete = args["oncomplete"] as string;
		tween.oncompleteparams = args["oncompleteparams"];
		tween.elapsed = 0;
		tween.running = true;
	}

	public static void Stop(GameObject target)
	{
		iTween tween = target.GetComponent<iTween>();
		if (tween != null) tween.running = false;
	}

	void Update()
	{
		if (!running) return;
		elapsed += Time.deltaTime;
		float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
		Vector3 p = t < 1 ? Vector3.Lerp(from, to, t * t * (3 - 2 * t)) : to;
		if (local) transform.localPosition = p;
		else transform.position = p;
		if (t < 1) return;
		running = false;
		if (oncomplete != null) SendMessage(oncomplete, oncompleteparams);
	}

	// A Catmull-Rom curve through the path's points; percent 0 is the first point, 1 the last.
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		int segments = path.Length - 1;
		if (segments < 1 || float.IsNaN(percent)) return path[0];
		float t = Math.Clamp(percent, 0, 1) * segments;
		int i = Math.Min((int)t, segments - 1);
		float u = t - i;
		Vector3 p0 = path[Math.Max(i - 1, 0)], p1 = path[i], p2 = path[i + 1], p3 = path[Math.Min(i + 2, segments)];
		return 0.5f * (2 * p1 + (p2 - p0) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (u * u) + (3 * p1 - p0 - 3 * p2 + p3) * (u * u * u));
	}
}
