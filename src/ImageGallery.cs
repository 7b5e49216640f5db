/*
 * Full-screen image viewer. On enable it mutes the music, fades in a dark backdrop and shows image
 * 0. Left and right step through _images without wrapping. Confirm, Pause or Cancel each close it
 * with a matching sound, restore the music volume and return to the options submenu. A change runs
 * as a coroutine, and input is ignored until it finishes.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using UnityEngine;

public class ImageGallery : MonoBehaviour
{
	/// <summary>
	/// The basic step time is one third of a second; the backdrop and caption fades take three
	/// steps, or 1 s.
	/// </summary>
	private float _aniDuration = 1f / 3f;

	[Header("Settings")]
	public Image _background;

	public RectTransform _border;

	public Image _image;

	public TextMeshProUGUI _text;

	public MenuSfx _menuSfx;

	[Header("Images")]
	public Sprite[] _images;

	private bool _interactable;

	private int _imageIndex;

	private AudioSource _audioSource;

	private float _cachedVolume;

	private void OnEnable()
	{
		// The current music volume is cached so CloseRoutine can restore it.
		_cachedVolume = MusicController.GetVolume();
		MusicController.SetVolume(0f);
		_background.DOFade(0.5f, _aniDuration * 3f);
		_text.DOFade(1f, _aniDuration * 3f);
		_border.sizeDelta = Vector2.zero;
		_audioSource = GetComponent<AudioSource>();
		SelectImage(0);
	}

	private void Update()
	{
		if (_interactable)
		{
			if (InputController.GetAxisPressed(InputAxisType.X, false, PlayerIndex.Any) && _imageIndex > 0)
			{
				SelectImage(_imageIndex - 1);
			}
			if (InputController.GetAxisPressed(InputAxisType.X, true, PlayerIndex.Any) && _imageIndex < _images.Length - 1)
			{
				SelectImage(_imageIndex + 1);
			}
			if (InputController.GetKeyPressed(InputKeyType.Confirm, PlayerIndex.Any) || InputController.GetKeyPressed(InputKeyType.Pause, PlayerIndex.Any))
			{
				_audioSource.clip = _menuSfx._sfxConfirm;
				_audioSource.Play();
				Close();
			}
			if (InputController.GetKeyPressed(InputKeyType.Cancel, PlayerIndex.Any))
			{
				_audioSource.clip = _menuSfx._sfxCancel;
				_audioSource.Play();
				Close();
			}
		}
	}

	public bool IsInteractable()
	{
		return _interactable;
	}

	public int GetImageIndex()
	{
		return _imageIndex;
	}

	public void ShowImage(Sprite sprite)
	{
		_audioSource.clip = _menuSfx._sfxSelect;
		_audioSource.Play();
		StartCoroutine(ChangeImage(sprite));
	}

	private void SelectImage(int index)
	{
		_imageIndex = index;
		// The caption is 1-based, so index 1 of 5 reads "< 2 / 5 >".
		_text.text = string.Format("< {0} / {1} >", (index + 1).ToString(), _images.Length);
		ShowImage(_images[index]);
	}

	private IEnumerator ChangeImage(Sprite sprite)
	{
		_interactable = false;
		_image.DOFade(0f, _aniDuration);
		// Realtime waits keep the gallery animating even if the time scale is zero.
		yield return new WaitForSecondsRealtime(_aniDuration);
		float sizeX = sprite.rect.width;
		float sizeY = sprite.rect.height;
		// Images taller than 900 are scaled down while keeping their aspect ratio: 1800×1200
		// becomes 1350×900.
		int maxImageSize = 900;
		if (sizeY > maxImageSize)
		{
			float factor = maxImageSize / sizeY;
			sizeX *= factor;
			sizeY *= factor;
		}
		int borderSize = 10;
		// The border adds 10 on every side, so a 1350×900 image gets a 1370×920 frame.
		_border.DOSizeDelta(new Vector2(sizeX + borderSize * 2, sizeY + borderSize * 2), _aniDuration, false);
		yield return new WaitForSecondsRealtime(_aniDuration);
		_image.sprite = sprite;
		_image.DOFade(1f, _aniDuration);
		_interactable = true;
	}

	private void Close()
	{
		StartCoroutine(CloseRoutine());
		// Both routines start together, so the options submenu returns after max(0, 1 − 0.5) = 0.5
		// s, while the backdrop is still fading.
		StartCoroutine(ShowOptionsRoutine());
	}

	private IEnumerator CloseRoutine()
	{
		MusicController.SetVolume(_cachedVolume);
		_interactable = false;
		_background.DOFade(0f, _aniDuration * 3f);
		_text.DOFade(0f, _aniDuration * 3f);
		_image.DOFade(0f, _aniDuration);
		yield return new WaitForSecondsRealtime(_aniDuration);
		_border.DOSizeDelta(Vector2.zero, _aniDuration, false);
	}

	private IEnumerator ShowOptionsRoutine()
	{
		yield return new WaitForSecondsRealtime(Mathf.Max(0f, _aniDuration * 3f - 0.5f));
		MainMenu._menu.SetSubmenu(MainMenu._menu._optionsSubmenu, false);
	}
}
