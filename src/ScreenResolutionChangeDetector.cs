/*
 * Keeps one persistent instance that compares the screen size each frame with the last recorded
 * size. On a change it waits until the end of the frame, then stores the new size and raises
 * OnResolutionChanged.
 */
using System;
using System.Collections;
using UnityEngine;

public class ScreenResolutionChangeDetector : MonoBehaviour {
    public static ScreenResolutionChangeDetector _detector;
    public Action OnResolutionChanged;

    private int _width;
    private int _height;
    /// <summary>
    /// Set while the coroutine waits, so no second one starts; since the stored size starts at 0 by
    /// 0, the first Update also raises the event once.
    /// </summary>
    private bool _settingResolution;

    private void Awake() {
        if (_detector == null) {
            _detector = this;
            DontDestroyOnLoad(this);
        } else {
            Destroy(gameObject);
        }
    }

    private void Update() {
        if (_width != Screen.width || _height != Screen.height) {
            if (!_settingResolution) {
                StartCoroutine(SetResolution());
            }
        }
    }

    private IEnumerator SetResolution() {
        _settingResolution = true;
        yield return new WaitForEndOfFrame();
        _width = Screen.width;
        _height = Screen.height;
        if (OnResolutionChanged != null) {
            OnResolutionChanged();
        }
        _settingResolution = false;
    }
}
