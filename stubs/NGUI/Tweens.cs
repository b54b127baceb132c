// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale, TweenAlpha), TypewriterEffect and UISpriteAnimation: they run over the engine's frames.
using System.Collections.Generic;
using UnityEngine;

// moves a factor from 0 to 1 (or back) over duration seconds after delay, applying it each frame; runs onFinished at the end
public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float factor;
	float direction = 1f;
	float waitLeft;
	bool begun;

	// the delay counts again each time the tween is switched on
	void OnEnable() { begun = false; }

	void Update()
	{
		float dt = Time.deltaTime;
		if (!begun) { begun = true; waitLeft = delay; }
		if (waitLeft > 0f) { waitLeft -= dt; return; }
		factor += (duration > 0f ? dt / duration : 1f) * direction;
		if (style == Style.Loop && (factor > 1f || factor < 0f)) factor -= Mathf.Floor(factor);
		else if (style == Style.PingPong && (factor > 1f || factor < 0f))
		{
			factor = factor > 1f ? 2f - factor : -factor;
			direction = -direction;
		}
		else if (style == Style.Once && (factor >= 1f || factor <= 0f))
		{
			factor = Mathf.Clamp01(factor);
			OnUpdate(factor);
			enabled = false;
			EventDelegate.Execute(onFinished);
			return;
		}
		OnUpdate(factor);
	}

	public void Play(bool forward = true)
	{
		direction = forward ? 1f : -1f;
		enabled = true;
	}

	public void PlayReverse() { Play(false); }

	// back to the start of the current direction, applied at once
	public void ResetToBeginning()
	{
		begun = false;
		factor = direction < 0f ? 1f : 0f;
		OnUpdate(factor);
	}

	protected abstract void OnUpdate(float f);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float f) { transform.localPosition = from + (to - from) * f; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float f) { transform.localScale = from + (to - from) * f; }
}

// fades the widget or panel on its object
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float f)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = from + (to - from) * f;
	}
}

// shows its label's text charsPerSecond characters at a time, from the text the label holds when it starts
public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;

	UILabel label;
	string fullText = "";
	float shown;
	bool restart = true;
	bool typing;

	void OnEnable() { restart = true; }

	// starts over; a reveal under way first puts its whole text back
	public void ResetToBeginning()
	{
		if (typing && label != null) label.text = fullText;
		typing = false;
		restart = true;
	}

	void Update()
	{
		if (restart)
		{
			restart = false;
			label = GetComponent<UILabel>();
			if (label == null) return;
			fullText = label.text;
			shown = 0f;
			typing = true;
		}
		if (!typing) return;
		shown += charsPerSecond * Time.deltaTime;
		int n = Mathf.Min(fullText.Length, (int)shown);
		label.text = fullText.Substring(0, n);
		if (n >= fullText.Length) typing = false;
	}
}

// steps its sprite through the animation's frames (sprite names of an atlas; the art is missing, so the list is
// empty until filled) at framesPerSecond, once or in a loop
public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public bool loop = true;
	public List<string> frames = new List<string>();

	int index;
	float elapsed;

	public bool isPlaying { get; private set; } = true;

	public void Play() { isPlaying = true; }

	void Update()
	{
		if (!isPlaying || frames.Count == 0 || framesPerSecond <= 0) return;
		elapsed += Time.deltaTime;
		float step = 1f / framesPerSecond;
		while (elapsed >= step && isPlaying)
		{
			elapsed -= step;
			if (++index >= frames.Count)
			{
				index = loop ? 0 : frames.Count - 1;
				isPlaying = loop;
			}
		}
		UISprite sprite = GetComponent<UISprite>();
		if (sprite != null) sprite.spriteName = frames[index];
	}
}
