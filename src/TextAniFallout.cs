/*
 * Pulses the text in and back out while it slides from a third of the canvas height above center
 * to the same distance below, stretched vertically where it is faint, then raises AniFinished and
 * disables itself.
 */
using System.Collections;
using UnityEngine;

public class TextAniFallout : TextAniBase
{
	private Vector3 _initPos;
	private RectTransform _canvasRect;

	protected override void Awake()
	{
		base.Awake();
		_canvasRect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
	}

	protected override IEnumerator AnimateTextRoutine()
	{
		float maxScale = 3.5f;
		float positionOffset = _canvasRect.sizeDelta.y / 3.0f;
		float timer = 0;

		while (timer < _duration)
		{
			timer = Mathf.Min(timer + Time.deltaTime, _duration);

			//Pulse out
			float amount = MathHelper.SmoothLerpAmount(Mathf.PingPong(timer / _duration, 0.5f) * 2);
			_text.alpha = amount;

			float scaleAmount = Mathf.Lerp(maxScale, 1, amount);
			_text.rectTransform.anchoredPosition = Vector3.up * positionOffset * (1 - MathHelper.InverseSmoothLerpAmount(timer / _duration) * 2);
			_text.transform.localScale = new Vector3(1, scaleAmount, 1);

			yield return new WaitWhilePaused();
		}

		AniFinished?.Invoke();

		gameObject.SetActive(false);
	}
}
