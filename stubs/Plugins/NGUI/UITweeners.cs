// Stands in for the UI library's tweens (UITweener, TweenPosition, TweenColor, TweenAlpha, TweenScale, UIPlayTween).
using UnityEngine;
using AnimationOrTween;

// Runs on real time, so it moves while the game's time is frozen. At its end it disables itself
// and sends callWhenFinished to eventReceiver.
public abstract class UITweener : MonoBehaviour
{
	/// <summary>
	/// NGUI's Method enum also has EaseInOut and BounceIn, which this enum lacks, and every tween
	/// here plays once, with none of NGUI's Loop or PingPong styles.
	/// </summary>
	public enum Method { Linear, EaseIn, EaseOut, BounceOut }

	public Method method;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	internal int dir = 1;
	float _factor, _startFactor, _startTime;

	void OnEnable()
	{
		if (_factor == (dir > 0 ? 1f : 0f))
		{
			_factor = 1f - _factor;
		}
		Mark();
	}

	void Mark()
	{
		_startFactor = _factor;
		_startTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float end = dir > 0 ? 1f : 0f;
		bool done = duration <= 0f || now >= _startTime + duration * Mathf.Abs(end - _startFactor);
		_factor = done ? end : _startFactor + dir * (now - _startTime) / duration;
		Sample(Ease(_factor));
		if (!done)
		{
			return;
		}
		enabled = false;
		if (eventReceiver && !string.IsNullOrEmpty(callWhenFinished))
		{
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
	}

	float Ease(float f)
	{
		switch (method)
		{
			case Method.EaseIn: return 1f - Mathf.Cos(f * Mathf.PI * 0.5f);
			case Method.EaseOut: return Mathf.Sin(f * Mathf.PI * 0.5f);
			case Method.BounceOut:
				if (f < 1f / 2.75f) return 7.5625f * f * f;
				if (f < 2f / 2.75f) { f -= 1.5f / 2.75f; return 7.5625f * f * f + 0.75f; }
				if (f < 2.5f / 2.75f) { f -= 2.25f / 2.75f; return 7.5625f * f * f + 0.9375f; }
				f -= 2.625f / 2.75f;
				return 7.5625f * f * f + 0.984375f;
		}
		return f;
	}

	protected abstract void Sample(float f);

	// Plays from where it is towards its end (forward) or its start.
	public void Play(bool forward)
	{
		dir = forward ? 1 : -1;
		Mark();
		enabled = true;
	}

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tw = go.GetComponent<T>();
		if (!tw)
		{
			tw = go.AddComponent<T>();
		}
		tw.duration = duration;
		tw.method = Method.Linear;
		tw.eventReceiver = null;
		tw.callWhenFinished = null;
		tw._factor = 0f;
		tw.dir = 1;
		tw.Mark();
		tw.enabled = true;
		return tw;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void Sample(float f)
	{
		transform.localPosition = Vector3.Lerp(from, to, f);
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tw = Begin<TweenPosition>(go, duration);
		tw.from = go.transform.localPosition;
		tw.to = pos;
		return tw;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	protected override void Sample(float f)
	{
		transform.localScale = Vector3.Lerp(from, to, f);
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tw = Begin<TweenScale>(go, duration);
		tw.from = go.transform.localScale;
		tw.to = scale;
		return tw;
	}
}

// Tweens its widget's colour, or else its renderer's material colour.
public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;

	protected override void Sample(float f)
	{
		Color c = Color.Lerp(from, to, f);
		UIWidget w = GetComponent<UIWidget>();
		if (w)
		{
			w.color = c;
		}
		else if (renderer)
		{
			renderer.material.color = c;
		}
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor tw = Begin<TweenColor>(go, duration);
		UIWidget w = go.GetComponent<UIWidget>();
		tw.from = w ? w.color : go.renderer.material.color;
		tw.to = color;
		return tw;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	protected override void Sample(float f)
	{
		GetComponent<UIWidget>().alpha = Mathf.Lerp(from, to, f);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tw = Begin<TweenAlpha>(go, duration);
		tw.from = go.GetComponent<UIWidget>().alpha;
		tw.to = alpha;
		return tw;
	}
}

// Receives Play(bool): plays the tweens on tweenTarget (or its own object) and their children,
// forward or back as playDirection says (Toggle flips each).
public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public Direction playDirection = Direction.Forward;

	/// <summary>
	/// The children's tweens are always played here, whereas NGUI includes them only when
	/// includeChildren is set, and a click never triggers this component, as NGUI's default OnClick
	/// trigger would.
	/// </summary>
	public void Play(bool forward)
	{
		int d = forward ? (int)playDirection : -(int)playDirection;
		foreach (UITweener tw in (tweenTarget ? tweenTarget : gameObject).GetComponentsInChildren<UITweener>())
		{
			tw.Play(d == 0 ? tw.dir < 0 : d > 0);
		}
	}
}
