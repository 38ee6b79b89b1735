// Stand-in for NGUI (UI plug-in): tweens. A tween runs while enabled, advancing by
// Time.deltaTime / duration each Update; at the end it disables itself and sends callWhenFinished
// to eventReceiver with itself as argument. A duration of 0 lands at once in PlayForward.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	/// <summary>Progress from 0 (start) to 1 (end).</summary>
	public float tweenFactor;

	/// <summary>Puts the tween back at its start and applies it.</summary>
	public void ResetToBeginning()
	{
		tweenFactor = 0f;
		Sample(0f);
	}

	/// <summary>Plays from the current factor towards the end.</summary>
	public void PlayForward()
	{
		enabled = true;
		if (duration <= 0f) Advance(1f);
	}

	protected void Update()
	{
		Advance(duration > 0f ? Time.deltaTime / duration : 1f);
	}

	void Advance(float step)
	{
		tweenFactor = Mathf.Clamp01(tweenFactor + step);
		Sample(tweenFactor);
		if (tweenFactor < 1f) return;
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}

	protected abstract void Sample(float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	/// <summary>Moves the local position from `from` to `to`.</summary>
	protected override void Sample(float factor)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}
