/*
 * Ending screen that silences the music, unlocks antigravity and saves. The boxes bob vertically
 * until Confirm or Pause is pressed, which plays a sound and fades to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ending : MonoBehaviour
{
	public RectTransform _boxes;

	public float _floatSpeed;

	public float _floatExtents;

	private Vector2 _basePosition;

	private float _wave;

	private AudioSource _audioSource;

	private void Awake()
	{
		_basePosition = _boxes.anchoredPosition;
		MusicController.SetVolume(0f);
		_audioSource = GetComponent<AudioSource>();
		GameController._controller.GameData._unlockedAntigravity = true;
		GameController.SaveGameData();
	}

	private void Update()
	{
		// The Fading check stops repeated presses from restarting the sound and fade during a
		// running transition.
		if (!FadeController._controller.Fading && 
			(InputController.GetKeyPressed(InputKeyType.Confirm, PlayerIndex.Any) || InputController.GetKeyPressed(InputKeyType.Pause, PlayerIndex.Any)))
		{
			_audioSource.Play();
			FadeController._controller.FadeOut("Main Menu");
		}
		// The phase grows by 2π × _floatSpeed per second, so a _floatSpeed of 0.5 gives one full
		// bob every 2 seconds, moving ±_floatExtents around the start position.
		_wave += Time.deltaTime * Mathf.PI * 2f * _floatSpeed;
		_boxes.anchoredPosition = _basePosition + Vector2.up * Mathf.Sin(_wave) * _floatExtents;
	}
}
