/*
 * Darkens the owning player's HUD with a full-screen black overlay and dims this object's emission
 * in step with it, cycling back and forth. Start builds the overlay Image under the player's HUD
 * and caches this renderer's material and its starting emission color. It then holds `_paused`
 * true until the stage-start wait completes. Update advances `_timer`, ping-pongs it into a 0..1
 * value, and drives both the overlay alpha and the emission from that one value. OnDestroy removes
 * the overlay, because it lives under the HUD rather than under this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Lightbulb : StageMechanic
{
    //===========================================================================
    //  Public fields
    //===========================================================================

    public float _aniSpeed = 0.75f;

    //===========================================================================
    //  Private fields
    //===========================================================================

    private Image _image;
    private float _timer;

    private Material _material;
    private Color    _baseColor;

    //===========================================================================
    //  Monobehaviour methods
    //===========================================================================

    #region Others -------------------------------------------------------------

    private System.Collections.IEnumerator Start()
    {
        _paused = true;
        PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;
        PlayerHUD playerHUD = StageController._controller._hud.GetPlayerHUD(playerIndex);

        GameObject imageGameObject = new GameObject();
        imageGameObject.transform.SetParent(playerHUD.transform);
        // The first sibling is drawn first in the UI, so every other HUD element draws over the
        // overlay.
        imageGameObject.transform.SetAsFirstSibling();
        _image = imageGameObject.AddComponent<Image>();
        _image.color = Color.clear;

        RectTransform rectTransform = _image.GetComponent<RectTransform>();
        rectTransform.localPosition = Vector3.zero;
        // Anchors spanning 0..1 with zero offsets stretch the overlay over the whole HUD rect.
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;        
        rectTransform.offsetMin = Vector2.zero;
        rectTransform.offsetMax = Vector2.zero;

        // Renderer.material returns a per-renderer instance, so the dimming only changes this
        // object.
        _material = GetComponent<MeshRenderer>().material;
        // The emission is read once and every frame scales from it, so the dimming never compounds
        // from frame to frame.
        _baseColor = _material.GetColor("_EmissionColor");

        yield return new WaitForStageStart(playerIndex);
        _paused = false;
    }

    private void Update()
    {
        if (_paused) return;

		_timer += Time.deltaTime * _aniSpeed;

        // PingPong folds the timer back and forth: a timer of 1.3 gives 0.7, which means overlay
        // alpha 0.56 and emission scaled from 0.3. With `_aniSpeed` 0.75, a full dark-light cycle
        // takes about 2.67 s.
        float value = Mathf.PingPong(_timer, 1f);
        _image.color = new Color(0f, 0f, 0f, value * 0.8f);
        _material.SetColor("_EmissionColor", _baseColor * MathHelper.SmoothLerpStart(1f - value));
    }

	private void OnDestroy()
	{
		// The overlay is parented to the HUD, so destroying this object would not remove it.
		Destroy(_image.gameObject);
	}

	#endregion

	#region Stage Mechanic -----------------------------------------------------

	protected override void PauseImplementation()
    {
        
    }

    protected override void ResumeImplementation()
    {
        
    }

    #endregion
}
