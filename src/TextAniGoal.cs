/*
 * Spins the text in and bounces its letters in a staggered wave. It then either scatters the
 * letters outward while fading them out, or, with _loop set, repeats the bounce until the object
 * is disabled. Start caches each letter's four vertices from the first mesh that has vertices and
 * sets _setup. AnimateTextRoutine keeps the text at alpha 0 until then. Every letter move is
 * rebuilt from the cache each frame, so offsets never build up.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TextAniGoal : TextAniBase 
{
	public bool _loop;
	private int _textLength;
	private Dictionary<int, Vector3[]> _initVerts;
	private int _meshInfoIndex;
	private bool _setup;

	private IEnumerator Start()
	{
		yield return new WaitForEndOfFrame();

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

		yield return StartCoroutine(SpinIn(_duration * 0.25f));

		yield return StartCoroutine(LiftLetters(_duration * 0.35f));

		// A fixed pause in seconds, not scaled by _duration.
		yield return new WaitForSecondsUnpaused(0.275f);

		if (!_loop)
		{
			yield return StartCoroutine(DisperseLetters(_duration * 0.125f));
		}
		else
		{
			// Never exits, so on this path the SetActive below is not reached; only disabling the
			// object ends it.
			while (true)
			{
				yield return new WaitForSecondsUnpaused(_duration * 0.125f);

				yield return StartCoroutine(LiftLetters(_duration * 0.35f));
			}
		}

		gameObject.SetActive(false);
	}

	private IEnumerator SpinIn(float duration)
	{
		float timer = 0;
		while (timer < duration)
		{
			timer = Mathf.Min(timer + Time.deltaTime, duration);
			float amount = timer / duration;

			// The whole transform shrinks from 2 to 1 and makes one full turn, while every vertex
			// alpha in the mesh rises from 0 to 255.
			_text.transform.localScale = Mathf.Lerp(2, 1, amount) * Vector3.one;
			_text.transform.eulerAngles = new Vector3(0, 0, Mathf.Lerp(0, 360, amount));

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

	private IEnumerator LiftLetters(float duration)
	{
		float jumpDelay = 0.25f;
		// Sizes the wave so the last jump lands just as timer reaches duration. Each letter's
		// one-unit window starts jumpDelay after the previous one. With 4 letters that gives 4 ×
		// 0.25 + 0.75 = 1.75, and letter 3 runs from 0.75 to 1.75.
		float jumpsFittingInAni = _textLength * jumpDelay + (1 - jumpDelay);

		float timer = 0;
		while (timer < duration)
		{
			timer = Mathf.Min(timer + Time.deltaTime, duration);
			Vector3[] verts = _text.textInfo.meshInfo[_meshInfoIndex].vertices;

			for (int i = 0; i < _textLength; ++i)
			{
				// PingPong over 0.5, doubled, makes each letter rise to 100 units mid-window and
				// land at the window's end; letters outside their window rest at 0.
				float ani = MathHelper.SmoothLerpAmount(Mathf.PingPong(Mathf.Clamp01(timer / duration * jumpsFittingInAni - i * jumpDelay), 0.5f) * 2);

				for (int j = 0; j < 4; ++j)
				{
					verts[i * 4 + j] = _initVerts[i][j] + Vector3.up * Mathf.Lerp(0, 100, ani);
				}
			}

			_text.textInfo.meshInfo[_meshInfoIndex].vertices = verts;
			_text.UpdateVertexData();

			yield return new WaitWhilePaused();
		}
	}

	private IEnumerator DisperseLetters(float duration)
	{
		float timer = 0;
		while (timer < duration)
		{
			timer = Mathf.Min(timer + Time.deltaTime, duration);

			float amount = timer / duration;
			Vector3[] verts = _text.textInfo.meshInfo[_meshInfoIndex].vertices;
			Color32[] colors = _text.textInfo.meshInfo[_meshInfoIndex].colors32;

			for (int i = 0; i < _textLength; ++i)
			{
				// Spreads directions evenly from 180 to 0 degrees; a single letter goes at 180.
				Vector2 dir = MathHelper.DegreesToVector2(180 - 180f / Mathf.Max(_textLength - 1, 1) * i);
				for (int j = 0; j < 4; ++j)
				{
					// Each letter moves up to 200 units along its own direction: with 3 letters
					// the angles are 180, 90 and 0.
					verts[i * 4 + j] = _initVerts[i][j] + (Vector3)dir * Mathf.Lerp(0, 200, amount);
				}
			}

			// Fades every vertex in the mesh, not only those of counted letters.
			for (int i = 0; i < colors.Length; ++i)
			{
				colors[i] = new Color32(colors[i].r, colors[i].g, colors[i].b, (byte)((1 - amount) * 255));
			}

			_text.textInfo.meshInfo[_meshInfoIndex].vertices = verts;
			_text.textInfo.meshInfo[_meshInfoIndex].colors32 = colors;
			_text.UpdateVertexData();

			yield return new WaitWhilePaused();
		}
	}
}
