/*
 * Confirmation pop-up for deleting save data. Confirming option 1 deletes the data, clears the
 * main menu cache, locks the pop-up and plays an explosion animation before fading to the main
 * menu. Every other outcome returns to the options submenu.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DeleteFileMenu : PopUpMenu
{
	public Image _explosion;

	public AudioClip _sfxExplosion;

	protected override bool OnBeforeDisappeared(bool confirmed)
	{
		if (confirmed && base._selectionIndex == 1)
		{
			_locked = true;
			// Deletion and cache clearing happen at once. The animation and the fade to Main Menu
			// follow inside ExplodeRoutine.
			GameController.DeleteData();
			MainMenu._menu.ClearCache();
			StartCoroutine(ExplodeRoutine());
			return false;
		}
		MainMenu._menu.SetSubmenu(MainMenu._menu._optionsSubmenu);
		return true;
	}

	protected override void OnAfterDisappeared(bool confirmed)
	{
		base.gameObject.SetActive(false);
	}

	private IEnumerator ExplodeRoutine()
	{
		float explodeDuration = 1.5f;
		int shakeDuration = 1;
		float rotateDuration = 0.25f;
		_explosion.gameObject.SetActive(true);
		base._audioSource.clip = _sfxExplosion;
		base._audioSource.Play();
		_box.DOShakeAnchorPos(shakeDuration, 75f);
		_box.DORotate(Vector3.forward * 5f, rotateDuration);
		_selectionBar.DORotate(Vector3.forward * -5f, rotateDuration);
		_gridLayoutGroup.GetComponent<RectTransform>().DORotate(Vector3.forward * -5f, rotateDuration);
		float timer = 0f;
		while (timer < explodeDuration)
		{
			// Clamping the timer to explodeDuration makes the final frame land exactly on the end
			// of the sine wave.
			timer = Mathf.Min(timer + Time.deltaTime, explodeDuration);
			// timer/1.5 runs from 0 to 1, and multiplying by 4π gives two full sine cycles. t
			// therefore swings between 0 and 1 twice, scaling the explosion between 1x and 1.5x,
			// and starts and ends at 0.5 (scale 1.25).
			float t = 0.5f + Mathf.Sin(timer / explodeDuration * Mathf.PI * 4f) * 0.5f;
			_explosion.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.5f, t);
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
		FadeController._controller.FadeOut("Main Menu");
	}
}
