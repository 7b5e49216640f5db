/*
 * Grows the text into place from a wide, flat shape while fading it in, holds it, then drops the
 * letters one after another. Each letter falls 100 units, tilts 45 degrees and fades out, and then
 * the object raises AniFinished and disables itself. Start caches vertices after the frame and
 * sets _setup, which AnimateTextRoutine waits on with alpha at 0. _duration is split 25/25/50.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TextAniTimeOver : TextAniBase
{
	private int _textLength;
	private Dictionary<int, Vector3[]> _initVerts;
	private int _meshInfoIndex;

	private bool _setup;

	private IEnumerator Start()
	{
		yield return new WaitForEndOfFrame(); //Wait for viewport update

		_textLength = _text.text.Replace(" ", string.Empty).Length;
		_initVerts = new Dictionary<int, Vector3[]>();

		_meshInfoIndex = System.Array.IndexOf(_text.textInfo.meshInfo, _text.textInfo.meshInfo.First(o => o.vertexCount > 0));
		for (int i = 0; i < _textLength; ++i)
		{
			_initVerts[i] = new Vector3[4];
			for (int j = 0; j < 4; ++j)
			{
				_initVerts[i][j] = _text.textInfo.meshInfo[_meshInfoIndex].vertices[i * 4 + j];
			}
		}

		_setup = true;
	}

	protected override IEnumerator AnimateTextRoutine()
	{
		_text.alpha = 0;

		while (!_setup)
		{
			yield return null;
		}

		yield return StartCoroutine(FadeIn(_duration * 0.25f));

		yield return new WaitForSecondsUnpaused(_duration * 0.25f);

		yield return StartCoroutine(DropLetters(_duration * 0.5f));

		AniFinished?.Invoke();

		gameObject.SetActive(false);
	}

	private IEnumerator FadeIn(float duration)
	{
		float timer = 0;
		while (timer < duration)
		{
			timer = Mathf.Min(timer + Time.deltaTime, duration);
			float amount = timer / duration;

			// Width goes from 2 to 1 and height from 0.5 to 1, while every vertex alpha in the
			// mesh rises to 255.
			_text.transform.localScale = new Vector3(Mathf.Lerp(2, 1, amount), Mathf.Lerp(0.5f, 1, amount), 1);

			Color32[] vertexColors = _text.textInfo.meshInfo[_meshInfoIndex].colors32;
			for (int i = 0; i < vertexColors.Length; ++i)
			{
				vertexColors[i] = new Color32(vertexColors[i].r, vertexColors[i].g, vertexColors[i].b, (byte)(amount * 255));
			}
			_text.textInfo.meshInfo[_meshInfoIndex].colors32 = vertexColors;
			_text.UpdateVertexData();

			yield return new WaitWhilePaused();
		}
	}

	private IEnumerator DropLetters(float duration)
	{
		float dropDelay = 0.25f;
		// Fits the stagger so the last fall ends at duration. With 4 letters: 4 × 0.25 + 0.75 =
		// 1.75 units, and letter i falls across the slice from i × 0.25 to i × 0.25 + 1.
		float dropsFittingInAni = _textLength * (dropDelay) + (1 - dropDelay);

		float timer = 0;
		while (timer < duration)
		{
			timer = Mathf.Min(timer + Time.deltaTime, duration);
			Vector3[] verts = _text.textInfo.meshInfo[_meshInfoIndex].vertices;

			for (int i = 0; i < _textLength; ++i)
			{
				float ani = MathHelper.SmoothLerpStart(Mathf.Clamp01(timer / duration * dropsFittingInAni - i * dropDelay));
				// The mean of the four moved vertices is the letter's center, so the tilt turns it
				// in place rather than around the text origin.
				Vector3 pivot = Vector3.zero;
				for (int j = 0; j < 4; ++j)
				{
					verts[i * 4 + j] = _initVerts[i][j] + Vector3.up * Mathf.Lerp(0, -100, ani);
					pivot += verts[i * 4 + j];
				}
				pivot /= 4.0f;
				float angle = Mathf.Lerp(0, 45, ani);
				int materialReferenceIndex = _text.textInfo.characterInfo[i].materialReferenceIndex;
				Color32[] vertexColors = _text.textInfo.meshInfo[materialReferenceIndex].colors32;

				for (int j = 0; j < 4; ++j)
				{
					// Rotation comes after the drop so the pivot matches the moved quad; alpha
					// falls from 255 to 0 in the mesh of the letter's material.
					verts[i * 4 + j] = verts[i * 4 + j].RotatePointAroundPivot(pivot, Vector3.forward * angle);
					vertexColors[i * 4 + j].a = (byte)((1 - ani) * 255);
				}
			}

			_text.textInfo.meshInfo[_meshInfoIndex].vertices = verts;
			_text.UpdateVertexData();

			yield return new WaitWhilePaused();
		}
	}
}
