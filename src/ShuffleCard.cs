/*
 * Animates one card reveal for a shuffle stage. The card rises in faded out, showing its back,
 * then flips by squashing its X scale to zero. It swaps to the stage set's icon and stage number,
 * unsquashes, then rises and fades away before hiding. PlayCardAnimation activates the card and
 * starts the routine, which runs on scaled time.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShuffleCard : MonoBehaviour
{
	[Header("Settings")]
	public float _moveDuration = .5f;
	public float _waitDuration = .5f;
	public float _spinDuration = .25f;
	public float _cardOffset = 500;
	public Image _card;
	public Sprite _backImage;
	public TextMeshProUGUI _topNumber;
	public TextMeshProUGUI _bottomNumber;

	/// <summary>
	/// These are captured in Awake so that each play restarts from the same layout.
	/// </summary>
	private float _baseScale;
	private Vector2 _cardInitPosition;
	private AudioSource _audioSource;

	private void Awake()
	{
		_baseScale = _card.transform.localScale.x;
		_cardInitPosition = _card.rectTransform.anchoredPosition;
		_audioSource = GetComponent<AudioSource>();
	}

	public void PlayCardAnimation(int stageIndex)
	{
		_card.gameObject.SetActive(true);
		StartCoroutine(PlayCardAnimationRoutine(stageIndex));
	}

	private IEnumerator PlayCardAnimationRoutine(int stageIndex)
	{
		_card.sprite = _backImage;
		_card.color = new Color(1f, 1f, 1f, 0f);
		_topNumber.text = string.Empty;
		_bottomNumber.text = string.Empty;

		_card.rectTransform.anchoredPosition = _cardInitPosition + Vector2.down * _cardOffset;
		_card.rectTransform.DOAnchorPos(_cardInitPosition, _moveDuration);
		_card.DOFade(1f, _moveDuration);

		yield return new WaitForSeconds(_moveDuration + _waitDuration);

		float timer = 0f;
		float halfSpinDuration = _spinDuration * 0.5f;
		//First half spin
		while(timer < halfSpinDuration)
		{
			timer = Mathf.Min(timer + Time.deltaTime, halfSpinDuration);
			// Scale X goes from 1 to 0 here and from 0 to 1 after the reveal, so the sprite swap
			// happens while the card is edge-on.
			_card.rectTransform.localScale = _baseScale * new Vector3(1f - timer / halfSpinDuration, 1f, 1f);
			yield return null;
		}

		//Reveal the card
		_audioSource.Play();

		CardIndexPair cardPair = GetCardIndexPair(stageIndex);
		_card.sprite = cardPair._sprite;
		string number = (cardPair._index + 1).ToString();

		_topNumber.text = number;
		_bottomNumber.text = number;

		_topNumber.color = Color.white;
		_bottomNumber.color = Color.white;

		//Second half spin
		timer = 0f;
		while(timer < halfSpinDuration)
		{
			timer = Mathf.Min(timer + Time.deltaTime, halfSpinDuration);
			_card.rectTransform.localScale = _baseScale * new Vector3(timer / halfSpinDuration, 1f, 1f);
			yield return null;
		}

		yield return new WaitForSeconds(_waitDuration);

		_card.rectTransform.DOAnchorPos(_cardInitPosition + Vector2.up * _cardOffset,
			_moveDuration);
		_card.DOFade(0f, _moveDuration);
		_topNumber.DOFade(0f, _moveDuration);
		_bottomNumber.DOFade(0f, _moveDuration);

		yield return new WaitForSeconds(_moveDuration + 1f);

		_card.gameObject.SetActive(false);
	}

	/// <summary>
	/// Turns a flat stage index across all shuffle sets into a set and a local index. With sets of
	/// 10 and 8 stages, index 13 skips the first set, leaving set 1 and local index 3, which is
	/// shown as "4".
	/// </summary>
	private CardIndexPair GetCardIndexPair(int stageIndex)
	{
		int stageSetIndex = 0;
		while(stageIndex >= GameController._controller._shuffleModeSets[stageSetIndex]._stages.Length)
		{
			//If the stage index is larger than the number of stages in a stage set, subtract
			stageIndex -= GameController._controller._shuffleModeSets[stageSetIndex]._stages.Length;
			stageSetIndex++;
		}

		return new CardIndexPair()
		{
			_sprite = GameController._controller._shuffleModeSets[stageSetIndex]._cardIcon,
			_index = stageIndex
		};
	}

	private struct CardIndexPair
	{
		public Sprite _sprite;
		public int _index;
	}
}
