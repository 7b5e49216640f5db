/*
 * Animates a TextMeshPro label along a looping path with a trail of fading copies that follow it
 * with a delay. Awake builds the copies, Start records the home position, and Update moves the
 * label and every copy each frame. SetText and Fade keep all copies in step with the original.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class FloatingText : MonoBehaviour
{
	public float _aniSpeed = 1f;

	public float _offsetDistance = 150f;

	public int _cloneCount = 10;

	public float _cloneDelay = 0.1f;

	public float _fadeDuration = 0.5f;

	private Vector3 _basePos;

	private float _timer;

	private TextMeshProUGUI _text;

	private List<TextMeshProUGUI> _clones = new List<TextMeshProUGUI>();

	private void Awake()
	{
		_text = GetComponent<TextMeshProUGUI>();
		// Instantiate runs Awake on each copy immediately, while it still carries this component,
		// so the "Clone" name check stops the copies from cloning again. The Destroy below only
		// removes the component later.
		if (base.gameObject.name.Contains("Clone")) { return; }
		for (int i = 0; i < _cloneCount; i++)
		{
			TextMeshProUGUI clone = Object.Instantiate(base.gameObject, base.transform.parent).GetComponent<TextMeshProUGUI>();
			Object.Destroy(clone.GetComponent<FloatingText>());
			// Copies are placed first among siblings so they draw behind the original.
			clone.transform.SetAsFirstSibling();
			// Copy alpha falls from 0.5 for i = 0 to 0.05 for i = 9 when _cloneCount is 10.
			clone.alpha = (1f - (float)i / _cloneCount) / 2f;
			_clones.Add(clone);
		}
	}

	private void Start()
	{
		_basePos = _text.rectTransform.anchoredPosition;
	}

	private void Update()
	{
		_timer += Time.deltaTime * Mathf.PI * 2f * _aniSpeed;
		// X follows sin at the full rate and Y follows cos at half rate, tracing a figure-eight
		// scaled by _offsetDistance.
		Vector2 offset = new Vector2(Mathf.Sin(_timer), Mathf.Cos(_timer * 0.5f));
		_text.rectTransform.anchoredPosition = _basePos + (Vector3)offset * _offsetDistance;
		for (int i = 0; i < _cloneCount; i++)
		{
			// Copy i uses the same path with its phase shifted back by i × _cloneDelay, which
			// forms the trail.
			_clones[i].rectTransform.anchoredPosition = _basePos + new Vector3(Mathf.Sin(_timer - i * _cloneDelay), Mathf.Cos(_timer * 0.5f - i * _cloneDelay)) * _offsetDistance;
		}
	}

	public void SetText(string text)
	{
		_text.text = text;
		foreach (TextMeshProUGUI clone in _clones)
		{
			clone.text = text;
		}
	}

	public void Fade(bool fadeIn)
	{
		StartCoroutine(FadeRoutine(fadeIn));
	}

	public IEnumerator FadeRoutine(bool fadeIn)
	{
		float timer = 0f;
		while (timer < _fadeDuration)
		{
			timer = Mathf.Min(timer + Time.deltaTime, _fadeDuration);
			float alpha = timer / _fadeDuration;
			if (!fadeIn)
			{
				alpha = 1f - alpha;
			}
			for (int i = 0; i < _cloneCount; i++)
			{
				// The trail keeps its per-copy falloff, scaled by the fade progress; the original
				// text fades between 0 and 1.
				_clones[i].alpha = alpha * (1f - (float)i / _cloneCount) / 2f;
			}
			_text.alpha = alpha;
			yield return null;
		}
	}
}
