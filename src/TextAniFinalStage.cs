/*
 * Reveals letters one at a time, each starting distorted and easing into its cached shape, then
 * fades the whole text and disables the object. Start caches four vertices per letter after the
 * end of the frame. AnimateTextRoutine splits _duration 10/70/20 between a hidden wait,
 * StretchLetters and FadeOut. Both timed phases advance by deltaTime times _aniSpeedFactor.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class TextAniFinalStage : TextAniBase 
{
	/// <summary>
	/// Must be set above zero by other code before animating; at 0 the timers in StretchLetters and
	/// FadeOut never advance.
	/// </summary>
	[HideInInspector]
	public float _aniSpeedFactor;
	private int _textLength;
	private Dictionary<int, Vector3[]> _initVerts;
	private int _meshInfoIndex;

	private IEnumerator Start()
	{
		yield return new WaitForEndOfFrame(); //Wait for viewport update

		// Rich text tags and spaces are stripped so the count matches the letters with quads:
		// "<b>A B</b>" counts 2.
		_textLength = Regex.Replace(_text.text, "<.*?>", string.Empty).Replace(" ", string.Empty).Length;
		_initVerts = new Dictionary<int, Vector3[]>();

		_meshInfoIndex = System.Array.IndexOf(_text.textInfo.meshInfo, _text.textInfo.meshInfo.First(o => o.vertexCount > 0));
		for (int i = 0; i < _textLength; ++ i)
		{
			_initVerts[i] = new Vector3[4];
			for (int j = 0; j < 4; ++j)
			{
				_initVerts[i][j] = _text.textInfo.meshInfo[_meshInfoIndex].vertices[i * 4 + j];
			}
		}
	}

	protected override IEnumerator AnimateTextRoutine()
	{
		_text.alpha = 0;

		yield return new WaitForSeconds(_duration * 0.1f);

		_text.alpha = 1;

		yield return StartCoroutine(StretchLetters(_duration * 0.7f));
		yield return StartCoroutine(FadeOut(_duration * 0.2f));

		gameObject.SetActive(false);
	}

	private IEnumerator StretchLetters(float duration)
	{
		int prevChar = 0;
		int cachedVisibleChars = _text.maxVisibleCharacters;
		_text.maxVisibleCharacters = 0;
		float timer = 0;

		while (timer < duration)
		{
			timer = Mathf.Min(timer + Time.deltaTime * _aniSpeedFactor, duration);
			// Progress within the current letter's slot: duration 0.7 with 7 letters gives 0.1 per
			// letter, so timer 0.25 gives 2.5, which wraps to 0.5.
			float charTimer = (timer / (duration / _textLength)) % 1;
			Vector3[] verts = _text.textInfo.meshInfo[_meshInfoIndex].vertices;
			// In the same example this is letter 2; at timer == duration it equals _textLength, so
			// the distortion below is skipped on the last frame.
			int currentChar = (int)((timer / duration) * _textLength);

			if (currentChar < _textLength)
			{
				// Even letters start with zero width and their left and right edges stretched 250
				// units down and up. Odd letters start with zero height and their edges stretched
				// 250 units left and right. Both ease out as charTimer goes from 0 to 1. This uses
				// TMP's quad order: 0 bottom-left, 1 top-left, 2 top-right, 3 bottom-right.
				if (currentChar % 2 == 0)
				{
					Vector3 stretchDiffX = Vector3.right * (_initVerts[currentChar][0].x - _initVerts[currentChar][2].x) * (1 - charTimer) * 0.5f;
					Vector3 liftOffset = Vector3.up * 250 * (1 - charTimer);

					verts[currentChar * 4] = _initVerts[currentChar][0] - stretchDiffX - liftOffset;
					verts[currentChar * 4 + 1] = _initVerts[currentChar][1] - stretchDiffX + liftOffset;
					verts[currentChar * 4 + 2] = _initVerts[currentChar][2] + stretchDiffX + liftOffset;
					verts[currentChar * 4 + 3] = _initVerts[currentChar][3] + stretchDiffX - liftOffset;
				}
				else
				{
					Vector3 stretchDiffY = Vector3.up * (_initVerts[currentChar][0].y - _initVerts[currentChar][2].y) * (1 - charTimer) * 0.5f;
					Vector3 shiftOffset = Vector3.right * 250 * (1 - charTimer);

					verts[currentChar * 4] = _initVerts[currentChar][0] - shiftOffset - stretchDiffY;
					verts[currentChar * 4 + 1] = _initVerts[currentChar][1] - shiftOffset + stretchDiffY;
					verts[currentChar * 4 + 2] = _initVerts[currentChar][2] + shiftOffset + stretchDiffY;
					verts[currentChar * 4 + 3] = _initVerts[currentChar][3] + shiftOffset - stretchDiffY;
				}
			}

			// When the slot moves on, the previous letter snaps to its cached shape, since its
			// last frame may have stopped short of charTimer 1. One more character is made
			// visible, and a following space is included too, because spaces have no slot.
			if (currentChar != prevChar)
			{
				for (int j = 0; j < 4; ++j)
				{
					verts[prevChar * 4 + j] = _initVerts[prevChar][j];
				}

				_text.maxVisibleCharacters++;
				if (_text.textInfo.characterInfo[_text.maxVisibleCharacters].character == ' ')
				{
					_text.maxVisibleCharacters++;
				}
			}
			prevChar = currentChar;

			_text.textInfo.meshInfo[_meshInfoIndex].vertices = verts;
			_text.UpdateVertexData();

			yield return null;
		}

		// Puts back the visible count from before the animation.
		_text.maxVisibleCharacters = cachedVisibleChars;
	}

	private IEnumerator FadeOut(float duration)
	{
		float timer = 0;

		while (timer < duration)
		{
			timer = Mathf.Min(timer + Time.deltaTime * _aniSpeedFactor, duration);
			float amount = timer / duration;

			_text.alpha = 1 - amount;

			yield return null;
		}
	}
}
