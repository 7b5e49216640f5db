/*
 * Asset describing one language: its text file, two voice clip sets and fallback pairs of a bundle
 * name and a text asset path.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "New Localization", menuName = "Localization")]
public class Localization : ScriptableObject
{
	public Language _language;

	public string _name;

	[Header("Texts")]
	public TextAsset _texts;

	[Header("Voice Clips")]
	public VoiceSfx _voiceSfx;

	public VoiceSfx _brianVoiceSfx;

	[Header("DLC")]
	public Localization.DlcFallback[] _dlcFallbacks;

	[Serializable]
	public class DlcFallback
	{
		public string _bundleName;

		public string _textAssetPath;
	}
}
