/*
 * Widens the text from zero to full width in place, holds it, then slides it 100 units down while
 * fading it out and disables the object. _duration is split 25/50/25 across the three phases.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class TextAniReady : TextAniBase
{
	protected override IEnumerator AnimateTextRoutine()
	{
		// Disappear leaves the text 100 units down at alpha 0, so both are reset here for a replay
		// to start from the same state.
		_text.rectTransform.anchoredPosition = Vector3.zero;
		_text.alpha = 1;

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

			_text.transform.localScale = new Vector3(amount, 1, 1);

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

			_text.rectTransform.anchoredPosition = Vector3.down * 100 * amount;
			_text.alpha = 1 - amount;

			yield return new WaitWhilePaused();
		}
	}
}
