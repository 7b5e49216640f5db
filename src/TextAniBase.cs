using System.Collections;
using UnityEngine;
using TMPro;
using System;

/// <summary>
/// Base for one-shot text animations on a TextMeshProUGUI on the same object; subclasses supply the
/// routine and usually deactivate the object when it ends.
/// </summary>
public abstract class TextAniBase : MonoBehaviour
{
	public Action AniFinished;
	public float _duration;
	protected TextMeshProUGUI _text;

	protected virtual void Awake()
	{
		_text = GetComponent<TextMeshProUGUI>();
	}

	protected virtual void OnEnable()
	{
		// Subscribed on enable so only active banners react to a fade out; OnDisable removes it
		// again to avoid duplicate handlers.
		FadeController._controller.OnFadedOut += OnFadedOut;
	}

	protected virtual void OnDisable()
	{
		FadeController._controller.OnFadedOut -= OnFadedOut;
	}

	private void OnFadedOut(FadedArgs args)
	{
		//Hides the animation to avoid any overlap during scene transition, but skips the hiding if we're changing to an intermediary fade state
		//where another fade state would soon fade back in.
		if(args._fadeContainer == null)
		{
			gameObject.SetActive(false);
		}
	}

	public void AnimateText()
	{
		// Runs on this MonoBehaviour, so the routine stops if the object is deactivated.
		StartCoroutine(AnimateTextRoutine());
	}

	protected abstract IEnumerator AnimateTextRoutine();
}
