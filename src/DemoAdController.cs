/*
 * Cycles through demo ads, each with an image, title and description, while music plays, and
 * returns to the main menu on Confirm or Pause. The Start coroutine drifts the current image, then
 * clones it as an outgoing copy behind, swaps the real image to the next ad and slides it in from
 * the side with a random tilt while the texts fade over. Update only reads input when no fade is
 * running.
 */
using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DemoAdController : MonoBehaviour
{
	[Header("Ads")]
	public DemoAd[] _demoAds;

	[Header("Settings")]
	public float _showDuration = 5.0f;
	public float _aniDuration = 0.5f;
	public float _imageOffset = 200.0f;
	public float _imageScale = 0.5f;
	public float _maxImageAngle = 2.0f;

	[Header("UI Elements")]
	public Image _adImageBorder;
	public Image _adImage;
	public TextMeshProUGUI _adTitle;
	public TextMeshProUGUI _adDescription;

	public AudioClip _music;
	
	int _currentAdIndex;
	Vector2 _baseAnchorPos;
	AudioSource _audioSource;

	IEnumerator Start()
	{
		_baseAnchorPos = _adImageBorder.rectTransform.anchoredPosition;
		_audioSource = GetComponent<AudioSource>();

		var source = MusicController.GetAudioSource();
		source.clip = _music;
		source.Play();
		
		MusicController.SetVolume(1);
		
		// At least one ad is required; the first is shown at once without a transition.
		_adImage.sprite = _demoAds[0]._image;
		_adImageBorder.rectTransform.eulerAngles = Vector3.forward * UnityEngine.Random.Range(-_maxImageAngle, _maxImageAngle);
		_adTitle.text = _demoAds[0]._title;
		_adDescription.text = _demoAds[0]._description;

		while (true) {
			// Slow drift of 100 units left over the time between transitions, 5 − 2×0.5 = 4
			// seconds with the defaults.
			_adImageBorder.rectTransform.DOAnchorPos(_baseAnchorPos + Vector2.left * 100, _showDuration - _aniDuration * 2);
			// With the trailing wait of _aniDuration each cycle lasts _showDuration: 4.5 s showing
			// plus 0.5 s transition by default.
			yield return new WaitForSeconds(_showDuration - _aniDuration);

			// Index wraps, e.g. with 3 ads it runs 0, 1, 2, 0.
			_currentAdIndex = (_currentAdIndex + 1) % _demoAds.Length;
			// The clone is made before the sprite changes and put first among its siblings so it
			// draws behind, then shrinks and slides left.
			var newImage = Instantiate(_adImageBorder, _adImageBorder.transform.parent);
			newImage.transform.SetAsFirstSibling();

			newImage.rectTransform.DOAnchorPos(_baseAnchorPos + Vector2.left * _imageOffset, _aniDuration);
			newImage.rectTransform.DOScale(_imageScale, _aniDuration);

			// The real image jumps right by _imageOffset at reduced scale, then tweens back to the
			// base position and full size.
			_adImageBorder.rectTransform.anchoredPosition += Vector2.right * _imageOffset;
			_adImageBorder.rectTransform.localScale = Vector3.one * _imageScale;

			_adImage.sprite = _demoAds[_currentAdIndex]._image;
			_adImageBorder.rectTransform.eulerAngles = Vector3.forward * UnityEngine.Random.Range(-_maxImageAngle, _maxImageAngle);
			_adImageBorder.rectTransform.DOAnchorPos(_baseAnchorPos, _aniDuration);
			_adImageBorder.rectTransform.DOScale(1, _aniDuration);

			// Title and description fade in their own coroutines, so the loop does not wait on
			// them.
			StartCoroutine(ChangeAdText(_adTitle, _demoAds[_currentAdIndex]._title));
			StartCoroutine(ChangeAdText(_adDescription, _demoAds[_currentAdIndex]._description));

			yield return new WaitForSeconds(_aniDuration);
			// The clone is removed once its slide has had _aniDuration to finish.
			Destroy(newImage.gameObject);
		}
	}

	void Update()
	{
		// Ignoring input during a fade keeps another press from replaying the sound and starting a
		// second fade.
		if (FadeController._controller.Fading) {
			return;
		}

		if (InputController.GetKeyPressed(InputKeyType.Confirm, PlayerIndex.Any) ||
			InputController.GetKeyPressed(InputKeyType.Pause, PlayerIndex.Any)) {
			_audioSource.Play();

			FadeController._controller.FadeOut("Main Menu");
		}
	}

	IEnumerator ChangeAdText(TextMeshProUGUI text, string str)
	{
		// Fades out for half the time, swaps the string while invisible, then fades in for the
		// other half.
		float halfAniDuration = _aniDuration / 2;
		text.DOFade(0, halfAniDuration);
		yield return new WaitForSeconds(halfAniDuration);
		text.text = str;
		text.DOFade(1, halfAniDuration);
	}

	[Serializable]
	public class DemoAd
	{
		public Sprite _image;
		public string _title;
		public string _description;
	}
}
