// Stand-in for the iTween plug-in, not its maker's code. A tween is a component on its target that moves or
// scales the target's transform over game time; at the end it sends oncomplete by name to the target.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum LoopType { pingPong }
	public enum EaseType { linear }

	bool scale, pingPong;
	Vector3 from, to;
	float time, elapsed;
	string oncomplete;

	public static Hashtable Hash (params object[] args)
	{
		Hashtable hash = new Hashtable ();
		for (int i = 0; i < args.Length; i += 2)
			hash [args [i]] = args [i + 1];
		return hash;
	}

	public static void ScaleTo (GameObject target, Hashtable args) { Launch (target, args, true, (Vector3)args ["scale"]); }
	public static void MoveTo (GameObject target, Hashtable args) { Launch (target, args, false, (Vector3)args ["position"]); }
	public static void MoveBy (GameObject target, Hashtable args) { Launch (target, args, false, target.transform.position + new Vector3 (0, Convert.ToSingle (args ["y"]), 0)); }

	static void Launch (GameObject target, Hashtable args, bool scale, Vector3 to)
	{
		iTween tween = target.AddComponent<iTween> ();
		tween.scale = scale;
		tween.from = scale ? target.transform.localScale : target.transform.position;
		tween.to = to;
		tween.time = Convert.ToSingle (args ["time"]);
		tween.elapsed = -Convert.ToSingle (args ["delay"]);
		tween.pingPong = Equals (args ["looptype"], LoopType.pingPong);
		tween.oncomplete = args ["oncomplete"] as string;
	}

	// Linear: the only ease type the scripts ask for.
	void Update ()
	{
		elapsed += Time.deltaTime;
		if (pingPong && elapsed >= time) {
			elapsed -= time;
			Vector3 back = from;
			from = to;
			to = back;
		}
		Vector3 value = from + (to - from) * Math.Clamp (elapsed / time, 0f, 1f);
		if (scale)
			transform.localScale = value;
		else
			transform.position = value;
		if (!pingPong && elapsed >= time) {
			Destroy (this);
			if (oncomplete != null)
				gameObject.Send (oncomplete);
		}
	}
}
