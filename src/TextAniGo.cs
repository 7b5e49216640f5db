/*
 * Slides the text 100 units down into place while fading it in, holds it, then grows it to 1.5
 * times its size while fading it out and disables the object. _duration is split 25/50/25 across
 * the three phases.
 */
using System.Collections;
using UnityEngine;

public class TextAniGo : TextAniBase
{
	protected override IEnumerator AnimateTextRoutine()
	{
		// Disappear leaves the scale at 1.5, so it is reset here for a replay to start at normal
		// size.
		_text.transform.localScale = Vector3.one;

		yield return StartCoroutine(Appear(_duration * 0.25f));

		yield return new WaitForSecondsUnpaused(_duration * 0.5f);

		yield return StartCoroutine(Disappear(_duration * 0.25f));

		gameObject.SetActive(false);
	}

	private IEnumerator Appear(float duration)
	{
		float timer = 0;
		while (timer < duration)
		{
			timer = Mathf.Min(timer + Time.deltaTime, duration);
			float amount = timer / duration;

			_text.rectTransform.anchoredPosition = Vector3.up * 100 * (1 - amount);
			_text.alpha = amount;

			yield return new WaitWhilePaused();
		}
	}

	private IEnumerator Disappear(float duration)
	{
		float timer = 0;
		while (timer < duration)
		{
			timer = Mathf.Min(timer + Time.deltaTime, duration);
			float amount = timer / duration;

			_text.transform.localScale = Vector3.one * Mathf.Lerp(1, 1.5f, amount);
			_text.alpha = 1 - amount;

			yield return new WaitWhilePaused();
		}
	}
}
