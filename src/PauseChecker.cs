/*
 * Every half second of real time, reports through OnCheckComplete whether the Steam overlay is
 * open and which controllers disconnected since the previous report. Disconnect events from
 * InputController collect in a list that each report drains, so every event appears in only one
 * report. Real time keeps the checks running while the time scale is zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

public class PauseCheckResult
{
    public bool _overlayActive;
    public int[] _disconnectedPlayers;
}

public class PauseChecker : MonoBehaviour
{
    public Action<PauseCheckResult> OnCheckComplete;

    private float _updateInterval = 0.5f;
    private bool _overlayActive;
    private List<int> _disconnectedControllers = new List<int>();

    private Callback<GameOverlayActivated_t> _onGameOverlayActivated;

    void OnEnable()
    {
        InputController.OnPlayerDisconnected += OnPlayerDisconnected;
    }

    void OnDisable()
    {
        InputController.OnPlayerDisconnected -= OnPlayerDisconnected;
    }

    void Start()
    {
        // The callback object is held in a field so the registration stays alive.
        _onGameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
        StartCoroutine(UpdateRoutine());
    }

    void Update()
    {
        if (DebugController.Enabled)
        {
            // With debugging enabled, F5 and F6 simulate disconnects of players 0 and 1.
            if (Input.GetKeyDown(KeyCode.F5))
            {
                OnPlayerDisconnected(0);
            }
            if (Input.GetKeyDown(KeyCode.F6))
            {
                OnPlayerDisconnected(1);
            }
        }
    }

    IEnumerator UpdateRoutine()
    {
        while (true)
        {
            PauseCheckResult result = new PauseCheckResult()
            {
                _overlayActive = _overlayActive,
                _disconnectedPlayers = GetDisconnectedPlayers()
            };
            OnCheckComplete?.Invoke(result);
            yield return new WaitForSecondsRealtime(_updateInterval);
        }
    }

    int[] GetDisconnectedPlayers()
    {
        // Copying before clearing hands the caller a snapshot. The same id disconnecting twice
        // between reports appears twice.
        int[] ids = _disconnectedControllers.ToArray();
        _disconnectedControllers.Clear();
        return ids;
    }

    void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
    {
        try
        {
            if (!SteamManager.Initialized)
            {
                return;
            }
            // m_bActive is 1 while the overlay is shown. Callbacks are ignored until Steam is
            // initialized.
            _overlayActive = pCallback.m_bActive == 1;
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    void OnPlayerDisconnected(int playerId)
    {
        _disconnectedControllers.Add(playerId);
    }
}
