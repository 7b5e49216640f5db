/*
 * Asset holding four menu sound clips: select, confirm, cancel and denied.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Menu SFX", menuName = "Audio/Menu SFX")]
public class MenuSfx : ScriptableObject
{
	public AudioClip _sfxSelect;

	public AudioClip _sfxConfirm;

	public AudioClip _sfxCancel;

	public AudioClip _sfxDenied;
}
