// Stand-in for TextMesh Pro (TMPro): text components that hold their text and settings, with a per-character mesh of plain quads for the scripts that animate vertices.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro {
	[Flags]
	public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64 }

	public enum TextAlignmentOptions { TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516, BottomLeft = 1025, Bottom = 1026, BottomRight = 1028 }

	public abstract class TMP_Asset : ScriptableObject { }

	public class TMP_FontAsset : TMP_Asset { }

	public struct TMP_CharacterInfo {
		public char character;
		public int materialReferenceIndex;
	}

	public struct TMP_MeshInfo {
		public Vector3[] vertices;
		public Color32[] colors32;
		public int vertexCount;
	}

	public class TMP_TextInfo {
		public TMP_CharacterInfo[] characterInfo;
		public TMP_MeshInfo[] meshInfo;
	}

	/// <summary>textInfo is rebuilt when the text has changed since it was last read: one character entry per char of the text (rich-text tags and spaces included), one mesh whose quad i (vertices 4i to 4i+3) lies at i half font sizes along x, coloured with the text's colour. Vertices and colours written into it stay until the text changes; UpdateVertexData draws nothing.</summary>
	public abstract class TMP_Text : MaskableGraphic {
		private string _text = "";
		[NonSerialized] private TMP_TextInfo _textInfo;
		[NonSerialized] private string _textInfoText;

		public string text { get { return _text; } set { _text = value ?? ""; } }
		public float fontSize { get; set; } = 36f;
		public FontStyles fontStyle { get; set; }
		public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
		public TMP_FontAsset font { get; set; }
		public Material fontSharedMaterial { get; set; }
		public int maxVisibleCharacters { get; set; } = 99999;

		/// <summary>The colour's alpha.</summary>
		public float alpha {
			get { return color.a; }
			set {
				Color c = color;
				color = new Color(c.r, c.g, c.b, value);
			}
		}

		public void SetText(string sourceText) { text = sourceText; }

		public void UpdateVertexData() { }

		public TMP_TextInfo textInfo {
			get {
				if (_textInfo is null || _textInfoText != _text) BuildTextInfo();
				return _textInfo;
			}
		}

		private void BuildTextInfo() {
			int count = _text.Length;
			Color c = color;
			var color32 = new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
			float width = fontSize * 0.5f;
			var characters = new TMP_CharacterInfo[count];
			var mesh = new TMP_MeshInfo { vertices = new Vector3[count * 4], colors32 = new Color32[count * 4], vertexCount = count * 4 };
			for (int i = 0; i < count; i++) {
				characters[i] = new TMP_CharacterInfo { character = _text[i], materialReferenceIndex = 0 };
				float left = i * width;
				mesh.vertices[i * 4] = new Vector3(left, 0f, 0f);
				mesh.vertices[i * 4 + 1] = new Vector3(left, fontSize, 0f);
				mesh.vertices[i * 4 + 2] = new Vector3(left + width, fontSize, 0f);
				mesh.vertices[i * 4 + 3] = new Vector3(left + width, 0f, 0f);
				for (int j = 0; j < 4; j++) mesh.colors32[i * 4 + j] = color32;
			}
			_textInfo = new TMP_TextInfo { characterInfo = characters, meshInfo = new[] { mesh } };
			_textInfoText = _text;
		}

		private static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }
	}

	public class TextMeshProUGUI : TMP_Text { }

	/// <summary>A sub-mesh of a TextMeshProUGUI (extra fonts or sprites); only looked up.</summary>
	public class TMP_SubMeshUI : MaskableGraphic { }
}
