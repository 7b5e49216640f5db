/*
 * Drops the letters in one by one from above while fading them in, then squeezes their tops down
 * in a staggered wave, over and over until the object is disabled. Start caches each letter's four
 * vertices after the frame ends. AnimateTextRoutine waits for that cache and for the vertex array,
 * then hands that same array to every per-letter coroutine. Each coroutine writes its own letter's
 * slots and pushes the change with UpdateVertexData.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TextAniGameOver : TextAniBase 
{
	private int _textLength;
	private Dictionary<int, Vector3[]> _initVerts;
	private int _meshInfoIndex;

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
	}

	protected override IEnumerator AnimateTextRoutine()
	{
		_text.alpha = 0;
		// Started in the frame the object is enabled, it waits for Start's end-of-frame setup of
		// the letters.
		while (_initVerts == null)
			yield return null;
		Vector3[] verts = null;
		while (verts == null)
		{
			verts = _text.textInfo.meshInfo[_meshInfoIndex].vertices;
			yield return null;
		}

		// Not awaited, so the wait below runs alongside the drop; the first squeeze wave starts
		// 0.6 × _duration after the drop began.
		StartCoroutine(DropLetters(verts, _duration * 0.2f));

		yield return new WaitForSeconds(_duration * 0.6f);

		// This loop has no exit; it stops only when the object is disabled, such as by the base
		// class's fade handler.
		while (true)
		{
			yield return StartCoroutine(SqueezeLetters(verts, _duration * 0.2f));

			yield return new WaitForSeconds(_duration * 0.6f);
		}
	}

	private IEnumerator DropLetters(Vector3[] verts, float duration)
	{
		float dropDuration = duration * 0.5f;
		// Staggers starts so the last letter starts at the halfway point and lands exactly at
		// duration: duration 0.4 with 5 letters gives 0.2 per drop and 0.05 between starts, so the
		// last starts at 0.2 and ends at 0.4.
		float dropDelay = (duration - dropDuration) * (1.0f / (_textLength - 1));

		for (int i = 0; i < _textLength; ++i)
		{
			StartCoroutine(DropLetter(verts, i, dropDuration));

			yield return new WaitForSeconds(dropDelay);
		}
	}

	private IEnumerator SqueezeLetters(Vector3[] verts, float duration)
	{
		float squeezeDuration = duration * 0.5f;
		float squeezeDelay = (duration - squeezeDuration) * (1.0f / (_textLength - 1));

		for (int i = 0; i < _textLength; ++i)
		{
			StartCoroutine(SqueezeLetter(verts, i, squeezeDuration));

			yield return new WaitForSeconds(squeezeDelay);
		}
	}

	private IEnumerator DropLetter(Vector3[] verts, int index, float duration)
	{
		float timer = 0;
		while (timer < duration)
		{
			timer = Mathf.Min(timer + Time.deltaTime, duration);
			float ani = MathHelper.SmoothLerpStart(timer / duration);

			for(int i = 0; i < 4; ++i)
			{
				// Each letter starts 100 units above its cached spot and eases down, while its
				// vertex alpha rises from 0 to 255.
				verts[index * 4 + i] = _initVerts[index][i] + Vector3.up * Mathf.Lerp(100, 0, ani);
				int materialReferenceIndex = _text.textInfo.characterInfo[index].materialReferenceIndex;
				_text.textInfo.meshInfo[materialReferenceIndex].colors32[index * 4 + i].a = (byte)(ani * 255);
			}

			_text.UpdateVertexData();

			yield return null;
		}

		// After landing, each letter does one squeeze of the same length as its drop.
		StartCoroutine(SqueezeLetter(verts, index, duration));
	}

	private IEnumerator SqueezeLetter(Vector3[] verts, int index, float duration)
	{
		float timer = 0;
		while (timer < duration)
		{
			timer = Mathf.Min(timer + Time.deltaTime, duration);
			// Rises from 0 to 1 at the halfway point and falls back, so the top dips up to 50
			// units and returns.
			float amount = MathHelper.SmoothLerpAmount(Mathf.PingPong(timer / duration, 0.5f) * 2);

			// Only vertices 1 and 2, the top corners of the quad, move, so the base stays put and
			// the letter squashes.
			for (int i = 1; i < 3; ++i)
			{
				verts[index * 4 + i] = _initVerts[index][i] - Vector3.up * Mathf.Lerp(0, 50, amount);
			}

			_text.UpdateVertexData();

			yield return null;
		}
	}
}
