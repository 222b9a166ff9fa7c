// Replacement for the iTween tweening plugin (not included in the project), written from its callers: Hash,
// ValueTo, MoveTo and Stop. Each tween is an iTween component on the target that runs on Time.deltaTime:
// "delay", "time" (default 1), "easetype"/"easeType" (linear, easeInQuad, easeOutQuad, easeInOutQuad,
// easeInOutSine, easeOutBounce = the default), "looptype" (none, pingpong, loop), ValueTo "from"/"to" (any number),
// MoveTo "position" (Vector3 or Transform) with "islocal". "onupdate" (ValueTo passes the current float, MoveTo
// passes nothing) and "oncomplete" are sent by name to the target with SendMessage. Keys are case-insensitive.
// A new MoveTo replaces the MoveTos running on the same object (so a move can be turned round mid-way);
// ValueTos run side by side. Stop(go) removes all tweens on go.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	enum Kind { Value, Move }

	Kind m_kind;
	bool m_configured, m_stopped, m_begun;
	float m_delay, m_time = 1f, m_elapsed;
	string m_ease, m_loop, m_onUpdate, m_onComplete;
	float m_from, m_to;
	Vector3 m_fromPos, m_toPos;
	bool m_local;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }

	public static void MoveTo(GameObject target, Hashtable args)
	{
		foreach (iTween t in target.GetComponents<iTween>()) if (t.m_kind == Kind.Move) t.Kill();
		Launch(target, args, Kind.Move);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.Kill();
	}

	void Kill()
	{
		m_stopped = true;
		Destroy(this);
	}

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		Dictionary<string, object> a = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry e in args) a[e.Key.ToString()] = e.Value;
		iTween t = target.AddComponent<iTween>();
		t.m_kind = kind;
		t.m_configured = true;
		t.m_delay = Number(a, "delay", 0f);
		t.m_time = Number(a, "time", 1f);
		t.m_ease = a.TryGetValue("easetype", out object ease) && ease != null ? ease.ToString() : "easeOutBounce";
		t.m_loop = a.TryGetValue("looptype", out object loop) && loop != null ? loop.ToString() : "none";
		t.m_onUpdate = a.TryGetValue("onupdate", out object up) ? up as string : null;
		t.m_onComplete = a.TryGetValue("oncomplete", out object done) ? done as string : null;
		t.m_local = a.TryGetValue("islocal", out object local) && local is bool b && b;
		if (kind == Kind.Value)
		{
			t.m_from = Number(a, "from", 0f);
			t.m_to = Number(a, "to", 0f);
		}
		else
		{
			a.TryGetValue("position", out object pos);
			t.m_toPos = pos is Transform tr ? (t.m_local ? tr.localPosition : tr.position) : pos is Vector3 v ? v : Vector3.zero;
		}
	}

	static float Number(Dictionary<string, object> a, string key, float def)
	{
		return a.TryGetValue(key, out object v) && v != null ? Convert.ToSingle(v) : def;
	}

	void Update()
	{
		if (m_stopped) return;
		if (!m_configured) { Kill(); return; }
		float dt = Time.deltaTime;
		if (m_delay > 0f)
		{
			m_delay -= dt;
			if (m_delay > 0f) return;
			dt = -m_delay;
			m_delay = 0f;
		}
		if (!m_begun)
		{
			m_begun = true;
			if (m_kind == Kind.Move) m_fromPos = m_local ? transform.localPosition : transform.position;
		}
		m_elapsed += dt;
		float p = m_time > 0f ? m_elapsed / m_time : 1f;
		if (m_loop == "pingpong" || m_loop == "loop")
		{
			int cycle = (int)Math.Floor(p);
			float f = p - cycle;
			Apply(m_loop == "pingpong" && cycle % 2 == 1 ? 1f - f : f);
			return;
		}
		if (p >= 1f)
		{
			Apply(1f);
			m_stopped = true;
			if (m_onComplete != null) gameObject.SendMessage(m_onComplete, null, SendMessageOptions.DontRequireReceiver);
			Destroy(this);
			return;
		}
		Apply(p);
	}

	void Apply(float t)
	{
		float e = Ease(m_ease, t);
		if (m_kind == Kind.Value)
		{
			float v = m_from + (m_to - m_from) * e;
			if (m_onUpdate != null) gameObject.SendMessage(m_onUpdate, v, SendMessageOptions.DontRequireReceiver);
			return;
		}
		Vector3 p = Vector3.LerpUnclamped(m_fromPos, m_toPos, e);
		if (m_local) transform.localPosition = p;
		else transform.position = p;
		if (m_onUpdate != null) gameObject.SendMessage(m_onUpdate, null, SendMessageOptions.DontRequireReceiver);
	}

	static float Ease(string name, float t)
	{
		switch (name)
		{
			case "linear": return t;
			case "easeInQuad": return t * t;
			case "easeOutQuad": return t * (2f - t);
			case "easeInOutQuad": return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
			case "easeInOutSine": return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
			default: return Bounce(t);
		}
	}

	static float Bounce(float t)
	{
		const float k = 7.5625f, d = 2.75f;
		if (t < 1f / d) return k * t * t;
		if (t < 2f / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
		t -= 2.625f / d;
		return k * t * t + 0.984375f;
	}
}
