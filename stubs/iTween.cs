// Stands in for the tween library: ValueTo, MoveTo (world x) and ScaleTo (local x scale) on the frame loop.
using System;
using System.Collections;
using UnityEngine;

public class iTween : Component
{
	public enum EaseType { linear, easeOutQuint, easeOutExpo };

	private Hashtable args;
	private Action<float> apply;
	private float from;
	private float to;
	private float elapsed;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		for(int i = 0; i < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Add(target, args, Convert.ToSingle(args["from"]), Convert.ToSingle(args["to"]), v => target.SendMessage((string)args["onupdate"], v));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		var t = target.transform;
		Add(target, args, t.position.x, Convert.ToSingle(args["x"]), v => t.position = t.position with { x = v });
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		var t = target.transform;
		Add(target, args, t.localScale.x, Convert.ToSingle(args["x"]), v => t.localScale = t.localScale with { x = v });
	}

	private static void Add(GameObject target, Hashtable args, float from, float to, Action<float> apply)
	{
		var tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.from = from;
		tween.to = to;
		tween.apply = apply;
	}

	private void Update()
	{
		elapsed += Time.deltaTime;
		// A missing time ends the tween on its first frame and a missing easetype throws, whereas
		// iTween falls back to its defaults; other keys are ignored.
		float time = Convert.ToSingle(args["time"]);
		float p = Math.Min(1, elapsed / time);
		var ease = (EaseType)args["easetype"];
		if(ease == EaseType.easeOutQuint) p = 1 + (float)Math.Pow(p - 1, 5);
		if(ease == EaseType.easeOutExpo) p = 1 - (float)Math.Pow(2, -10 * p);
		if(elapsed < time)
		{
			apply(from + (to - from) * p);
			return;
		}
		apply(to);
		gameObject.parts.Remove(this);
		if(args["oncomplete"] is string done) gameObject.SendMessage(done, null);
	}
}
