/*
 * Slides each letter of the TextMeshPro text in from the right while fading it in, one letter
 * after another, at a pace read from the parent Credits scroll speed. Start waits for the end of
 * the frame so the mesh exists, caches every letter's four vertices from the first mesh that has
 * vertices, zeroes their alpha and sets _setup. AnimateTextRoutine waits on that flag before
 * running AnimateLetters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class TextAniCredits : TextAniBase
{
	private int _textLength;
	private Dictionary<int, Vector3[]> _initVerts;
	private float _speed;
	private int _meshInfoIndex;
	private bool _setup;

	private IEnumerator Start()
	{
		yield return new WaitForEndOfFrame();

		// Spaces are removed so the count matches the letters that own a quad; vertex index i * 4
		// + j relies on that.
		_textLength = _text.text.Replace(" ", string.Empty).Length;
		_initVerts = new Dictionary<int, Vector3[]>();
		_meshInfoIndex = Array.IndexOf(_text.textInfo.meshInfo, _text.textInfo.meshInfo.First(o => o.vertexCount > 0));

		for (int i = 0; i < _textLength; ++i)
		{
			_initVerts[i] = new Vector3[4];
			int materialReferenceIndex = _text.textInfo.characterInfo[i].materialReferenceIndex;
			Color32[] vertexColors = _text.textInfo.meshInfo[materialReferenceIndex].colors32;

			for (int j = 0; j < 4; ++j)
			{
				_initVerts[i][j] = _text.textInfo.meshInfo[_meshInfoIndex].vertices[i * 4 + j];
				vertexColors[i * 4 + j].a = 0;
			}
		}

		_text.UpdateVertexData();

		_setup = true;
	}

	private void Update()
	{
		// Read every frame, so a change in scroll speed rescales the animation at once; a factor
		// of 0 holds it still.
		_speed = GetComponentInParent<Credits>().GetScrollSpeedFactor();
	}

	protected override IEnumerator AnimateTextRoutine()
	{
		while (!_setup)
		{
			yield return null;
		}
		// Total time grows with letter count: 10 letters with _duration 0.1 take 1 second at speed
		// factor 1.
		yield return StartCoroutine(AnimateLetters(_textLength * _duration));
	}

	private IEnumerator AnimateLetters(float duration)
	{
		float timer = 0;
		while (timer < duration)
		{
			timer = Mathf.Min(timer + Time.deltaTime * _speed, duration);
			Vector3[] verts = _text.textInfo.meshInfo[_meshInfoIndex].vertices;

			for (int i = 0; i < _textLength; ++i)
			{
				// Each letter gets a one-unit slice of progress: with 10 letters at 35% progress,
				// letter 3 is at 0.5, letters 0 to 2 are done and letters 4 and up are still at 0.
				float ani = Mathf.Clamp((timer / duration) * _textLength - i, 0, 1f);
				int materialReferenceIndex = _text.textInfo.characterInfo[i].materialReferenceIndex;
				Color32[] vertexColors = _text.textInfo.meshInfo[materialReferenceIndex].colors32;

				for (int j = 0; j < 4; ++j)
				{
					// Built from the cached position each frame so offsets never accumulate: 200
					// units right at ani 0, home at 1.
					verts[i * 4 + j] = _initVerts[i][j] + Vector3.right * Mathf.Lerp(200, 0, ani);
					vertexColors[i * 4 + j].a = (byte)(ani * 255);
				}
			}

			_text.textInfo.meshInfo[_meshInfoIndex].vertices = verts;
			_text.UpdateVertexData();

			yield return null;
		}
	}
}
