/*
 * One card in a deck-building list. Toggle marks it in or out of the master deck and tints it
 * white or gray, using tweens that ignore time scale. Flip turns it face down, flies it into the
 * master deck and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShuffleDeckEntry : MonoBehaviour
{
	public StageSet _stageSet;
	public Image _image;
	public bool _inMasterDeck;
	public RectTransform _masterDeck;
	public Sprite _backSprite;

	private Image _deckImage;
	private AudioSource _audioSource;

	private void Awake()
	{
		// The Image on the parent of _image. Flip scales and moves it.
		_deckImage = _image.transform.parent.GetComponent<Image>();
		_audioSource = GetComponent<AudioSource>();
	}

	public void SetStageSet(StageSet stageSet)
	{
		_stageSet = stageSet;
		_image.sprite = _stageSet._cardIcon;
	}

	public void Toggle()
	{
		_inMasterDeck = !_inMasterDeck;

		Color desiredColor = _inMasterDeck ? Color.white : Color.gray;
		_image.DOColor(desiredColor, 0.5f).SetUpdate(true);
		_deckImage.DOColor(desiredColor, 0.5f).SetUpdate(true);
	}

	public void Flip()
	{
		StartCoroutine(FlipRoutine());
	}

	private IEnumerator FlipRoutine()
	{
		_deckImage.rectTransform.DOScaleX(0f, 0.25f);
		_audioSource.Play();
		yield return new WaitForSeconds(0.25f);
		_image.sprite = _backSprite;
		_deckImage.rectTransform.DOScaleX(1f, 0.25f);
		yield return new WaitForSeconds(1f);

		// An invisible Image takes this entry's sibling index in the old parent before the entry
		// is moved out, so the slot stays filled.
		GameObject placeholder = new GameObject();
		placeholder.transform.SetParent(transform.parent);
		placeholder.transform.SetSiblingIndex(transform.GetSiblingIndex());
		placeholder.AddComponent<Image>().color = Color.clear;
		transform.SetParent(_masterDeck.transform.parent);

		_deckImage.transform.DOMove(_masterDeck.transform.position, 0.5f);
		_deckImage.rectTransform.DOSizeDelta(_masterDeck.sizeDelta, 0.5f);
		yield return new WaitForSeconds(0.75f);

		Destroy(gameObject);
	}
}
