/*
 * Base for pop-up menus that slide and fade a box in on enable and out on cancel or confirm. Input
 * stays locked from Awake until the appear animation ends, and it locks again when the disappear
 * animation starts. Subclasses decide in OnBeforeDisappeared whether closing goes ahead and react
 * in OnAfterDisappeared. Tweens and waits run on unscaled time, so the menu animates while the
 * game is paused.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public abstract class PopUpMenu : Menu
{
	public Image _background;

	public RectTransform _box;

	public float _aniDuration = 0.5f;

	/// <summary>
	/// The box appears from its start position minus this offset and leaves toward its start
	/// position plus it. With (20, -50) it starts 20 left and 50 up, and ends 20 right and 50 down.
	/// </summary>
	public Vector3 _boxOffset = new Vector3(20f, -50f, 0f);

	protected Vector3 _boxInitPos;

	private CanvasGroup _boxCanvasGroup;

	protected bool _modifyBackground = true;

	protected bool _resetSelection = true;

	/// <summary>
	/// Only the disappear tweens are kept here, so that OnDisable can kill them.
	/// </summary>
	private List<Tweener> _tweeners = new List<Tweener>();

	protected abstract bool OnBeforeDisappeared(bool confirmed);

	protected abstract void OnAfterDisappeared(bool confirmed);

	protected override void Awake()
	{
		base.Awake();
		_locked = true;
		_boxInitPos = _box.anchoredPosition;
		_boxCanvasGroup = _box.GetComponent<CanvasGroup>();
	}

	protected virtual void OnEnable()
	{
		Cursor.lockState = CursorLockMode.None;
		StartCoroutine(AppearRoutine());
	}

	protected virtual void OnDisable()
	{
		_tweeners.ForEach(delegate(Tweener o)
		{
			o.Kill();
		});
	}

	protected virtual void Start()
	{
		ResetValues();
	}

	protected virtual void ResetValues()
	{
		if (_resetSelection)
		{
			Select(0, instant: true);
		}
		if (_background != null && _modifyBackground)
		{
			_background.color = Color.clear;
		}
		_box.anchoredPosition = _boxInitPos - _boxOffset;
		_boxCanvasGroup.alpha = 0f;
	}

	private IEnumerator AppearRoutine()
	{
		ResetValues();
		if (_background != null && _modifyBackground)
		{
			_background.DOFade(0.5f, _aniDuration).SetUpdate(isIndependentUpdate: true);
		}
		_box.DOAnchorPos(_boxInitPos, _aniDuration).SetUpdate(isIndependentUpdate: true);
		_boxCanvasGroup.DOFade(1f, _aniDuration).SetUpdate(isIndependentUpdate: true);
		yield return new WaitForSecondsRealtime(_aniDuration);
		if (_background != null && _modifyBackground)
		{
			// The end state is set explicitly after the wait rather than left to the tweens.
			_background.color = new Color(_background.color.r, _background.color.g, _background.color.b, 0.5f);
		}
		_box.anchoredPosition = _boxInitPos;
		_boxCanvasGroup.alpha = 1f;
		_locked = false;
	}

	private IEnumerator DisappearRoutine(bool confirmed)
	{
		if (!OnBeforeDisappeared(confirmed))
		{
			// A false return leaves the menu open, with input as it was.
			yield break;
		}
		_locked = true;
		_tweeners.Clear();
		if (_background != null && _modifyBackground)
		{
			_tweeners.Add(_background.DOFade(0f, _aniDuration).SetUpdate(isIndependentUpdate: true));
		}
		_tweeners.Add(_box.DOAnchorPos(_boxInitPos + _boxOffset, _aniDuration).SetUpdate(isIndependentUpdate: true));
		_tweeners.Add(_boxCanvasGroup.DOFade(0f, _aniDuration).SetUpdate(isIndependentUpdate: true));
		yield return new WaitForSecondsRealtime(_aniDuration);
		if (_background != null && _modifyBackground)
		{
			_background.color = new Color(_background.color.r, _background.color.g, _background.color.b, 0f);
		}
		_box.anchoredPosition = _boxInitPos + _boxOffset;
		_boxCanvasGroup.alpha = 0f;
		OnAfterDisappeared(confirmed);
	}

	protected override void Cancel()
	{
		StartCoroutine(DisappearRoutine(confirmed: false));
	}

	protected override void Confirm()
	{
		StartCoroutine(DisappearRoutine(confirmed: true));
	}
}
