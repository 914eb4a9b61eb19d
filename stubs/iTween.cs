// Stand-in for the iTween tweening library: a small working replacement. Each tween is a component
// on its target that moves, scales or shakes the target's transform over its time and ends at its
// end value; a shake or punch ends where it began. It is in iTween.tweens while it runs.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public static readonly List<iTween> tweens = new List<iTween>();

	enum Kind
	{
		Move,
		Scale,
		ShakePosition,
		ShakeRotation,
		Punch
	}

	Kind kind;
	Vector3 from;
	Vector3 to;
	Quaternion startRotation;
	float time;
	float elapsed;

	static void Add(GameObject target, Kind kind, Vector3 from, Vector3 to, float time)
	{
		var tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.from = from;
		tween.to = to;
		tween.time = time;
		tween.startRotation = target.transform.localRotation;
		tweens.Add(tween);
		if (kind == Kind.Move) target.transform.position = from;
		if (kind == Kind.Scale) target.transform.localScale = from;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		Add(target, Kind.Move, target.transform.position, position, time);
	}

	public static void MoveFrom(GameObject target, Vector3 position, float time)
	{
		Add(target, Kind.Move, position, target.transform.position, time);
	}

	public static void ScaleFrom(GameObject target, Vector3 scale, float time)
	{
		Add(target, Kind.Scale, scale, target.transform.localScale, time);
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Add(target, Kind.ShakePosition, target.transform.position, amount, time);
	}

	public static void ShakeRotation(GameObject target, Vector3 amount, float time)
	{
		Add(target, Kind.ShakeRotation, target.transform.position, amount, time);
	}

	/// <summary>Takes "amount" (Vector3) and "time" (float); moves out along amount and back.</summary>
	public static void PunchPosition(GameObject target, Hashtable args)
	{
		Add(target, Kind.Punch, target.transform.position, (Vector3)args["amount"], (float)args["time"]);
	}

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>Stops every running tween where it is.</summary>
	public static void Stop()
	{
		foreach (var tween in tweens.ToList()) tween.Finish(false);
	}

	/// <summary>Stops the target's tweens where they are; n other than 0 stops its children's too.</summary>
	public static void Stop(GameObject target, int n)
	{
		foreach (var tween in tweens.Where(t => t.gameObject == target || (n != 0 && t.transform.parent == target.transform)).ToList())
		{
			tween.Finish(false);
		}
	}

	void Finish(bool complete)
	{
		if (complete) Apply(1);
		tweens.Remove(this);
		enabled = false;
		Destroy(this);
	}

	void Apply(float f)
	{
		Transform t = transform;
		float fade = 1 - f;
		switch (kind)
		{
			case Kind.Move:
				t.position = Vector3.Lerp(from, to, f);
				break;
			case Kind.Scale:
				t.localScale = Vector3.Lerp(from, to, f);
				break;
			case Kind.ShakePosition:
				t.position = from + fade * Jitter();
				break;
			case Kind.ShakeRotation:
				t.localRotation = Quaternion.Euler(fade * Jitter()) * startRotation;
				break;
			case Kind.Punch:
				t.position = from + to * (Mathf.Sin(f * System.MathF.PI) * fade);
				break;
		}
	}

	Vector3 Jitter()
	{
		return new Vector3(Random.Range(-to.x, to.x), Random.Range(-to.y, to.y), Random.Range(-to.z, to.z));
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed >= time) Finish(true); else Apply(elapsed / time);
	}

	void OnDestroy()
	{
		tweens.Remove(this);
	}
}
