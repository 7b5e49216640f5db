/*
 * Hides the death counter and, on stage clear, only opens the medal menu; start and fall events do
 * nothing here.
 */
using UnityEngine;

public class SpeedrunModeController : MonoBehaviour, IGameModeController
{
    public PlayerIndex PlayerIndex { get; set; }

    private void Start()
    {
        var playerHud = StageController._controller._hud.GetPlayerHUD(PlayerIndex);

        playerHud._deathCount.gameObject.SetActive(false);
        playerHud._deathCountIcon.gameObject.SetActive(false);
    }

    public virtual void OnStageStarted()
    {
    }

    public void OnStageCleared(bool skipped)
    {
        StageController._controller._hud._getMedalMenu.gameObject.SetActive(true);
    }

    public void OnFallout()
    {
    }
}
