/*
 * Pop-up that lists one world's stages with thumbnails, best medals and best times, and starts the
 * chosen stage. Setup must be called with a world index first; it fills each grid child and then
 * selects the remembered index instantly. The selection lives in a static field across openings
 * and is reset to 0 only when the menu closes without confirming.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using Rewired;

public class WorldMenu : PopUpMenu
{
    /// <summary>
    /// Static, so the last highlighted stage survives the menu being closed and reopened.
    /// </summary>
    public static int _cachedSelectionIndex;
    
    public TextMeshProUGUI  _stageName;
    public RawImage         _worldIcon;

    [Header("Resources")]
    public Sprite           _platinumMedal;
    public Sprite           _goldMedal;
    public Sprite           _silverMedal;
    public Sprite           _bronzeMedal;
    
    private int _worldIndex;

    protected override void ResetValues()
    {
        // _resetSelection is false only for the duration of the base reset and is set back to true
        // afterwards.
        _resetSelection = false;
        base.ResetValues();
        _resetSelection = true;
    }

    protected override void Select(int index, bool instant = false)
    {
        _selectionIndex = index;
        _cachedSelectionIndex = _selectionIndex;
        
        Transform target = _gridLayoutGroup.transform.GetChild(index);
        if(instant)
        {
            _selectionBar.transform.position = target.position;
            _selectionBar.transform.rotation = target.rotation;
            _selectionBar.transform.localScale = target.localScale;
        }
        else
        {
            // SetUpdate(true) makes the 0.35 s tweens run on unscaled time, so the bar moves even
            // when the time scale is zero.
            _selectionBar.transform.DOMove(target.position, 0.35f).SetUpdate(true);
            _selectionBar.transform.DORotateQuaternion(target.rotation, 0.35f).SetUpdate(true);
            _selectionBar.transform.DOScale(target.localScale, 0.35f).SetUpdate(true);
        }
        // The heading shows the world number, a dash and the one-based stage, e.g. index 2 shows
        // as stage 3, followed by the stage name on a new line.
        _stageName.text = LocalizationController.LocalizeText("<size=64><loc>world</loc> " + StageHelper.GetWorldNumber(_worldIndex) + "-" + (index + 1) + "</size>\n" + StageHelper._helper._medalSets[_worldIndex]._stages[index]._name);

        // Instant selection, as used by Setup, plays no sound.
        if(!instant && _menuSfx != null)
        {
            _audioSource.clip = _menuSfx._sfxSelect;
            _audioSource.Play();
        }
    }

    protected override bool OnBeforeDisappeared(bool confirmed)
    {
        if(confirmed)
        {
            // Confirming stores the stage index on the game controller and fades to Main Scene.
            GameController._controller._stageIndex = _selectionIndex;
            FadeController._controller.FadeOut("Main Scene");
        }
        else
        {
            // World indices up to 13 return to _cocoWorldSubmenu, and higher ones to
            // _chrissyWorldSubmenu.
            if(_worldIndex <= 13)
                MainMenu._menu.SetSubmenu(MainMenu._menu._cocoWorldSubmenu, false);
            else
                MainMenu._menu.SetSubmenu(MainMenu._menu._chrissyWorldSubmenu, false);
        }

        return true;
    }

    protected override void OnAfterDisappeared(bool confirmed)
    {
        // Only a cancel forgets the cached stage; after a confirm, the same stage is highlighted
        // next time.
        if(!confirmed)
            _cachedSelectionIndex = 0;
        gameObject.SetActive(false);
    }

    public void Setup(int worldIndex)
    {
        _worldIndex = worldIndex;
        MedalSet medalSet = StageHelper._helper._medalSets[_worldIndex];
        _worldIcon.texture = medalSet._world._icon;

        for(int i = 0; i < _gridLayoutGroup.transform.childCount; i++)
        {
            // Stage Preview
            Transform stageTransform = _gridLayoutGroup.transform.GetChild(i);
            // Grid children and medalSet._stages are matched by position.
            stageTransform.GetComponent<Image>().sprite = medalSet._stages[i]._thumbnail;

            // Medal and time
            int currentStageIndex = _worldIndex * GameController.STAGES_PER_WORLD + i;

            // Save data uses a flat stage number, worldIndex * STAGES_PER_WORLD + i, so child i of
            // world 2 reads entry 2 * STAGES_PER_WORLD + i.
            Medal medal = GameController._controller.GameData._stageMedals[currentStageIndex];
            Transform medalTransform = stageTransform.GetChild(0);
            Image medalImage = medalTransform.GetComponent<Image>();
            if(medal != Medal.None)
            {
                medalImage.color = Color.white;
                switch(medal)
                {
                    case Medal.Platinum:
                        medalImage.sprite = _platinumMedal;
                        break;

                    case Medal.Gold:
                        medalImage.sprite = _goldMedal;
                        break;
                        
                    case Medal.Silver:
                        medalImage.sprite = _silverMedal;
                        break;

                    case Medal.Bronze:
                        medalImage.sprite = _bronzeMedal;
                        break;
                }
            }
            else
            {
                // With no medal, the platinum sprite is drawn as a half-transparent black
                // silhouette.
                medalImage.sprite = _platinumMedal;
                medalImage.color = new(0.0f, 0.0f, 0.0f, 0.5f);
            }

            float stageTime = GameController._controller.GameData._stageTimes[currentStageIndex];
            TextMeshProUGUI stageTimeText = medalImage.GetComponentInChildren<TextMeshProUGUI>();
            if(stageTime > 0.0f)
            {
                stageTimeText.text = StringHelper.FormatTime(stageTime);
                stageTimeText.color = Color.white;
            }
            else
            {
                // A stage with no recorded time (0 or less) hides the text by making it
                // transparent; the text itself is left unchanged.
                stageTimeText.color = Color.clear;
            }
        }

        // Runs after _worldIndex is set, since Select builds the stage name from it.
        Select(_cachedSelectionIndex, true);
    }
}
