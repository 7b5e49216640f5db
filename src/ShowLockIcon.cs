/*
 * Puts a lock sprite next to this object and shows it when the matching stage set or world is
 * locked for the current game mode. Locked items also have their own renderers tinted dark gray.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowLockIcon : MonoBehaviour
{
    public Sprite _icon;
    public float _scale = 0.4f;
    public Vector3 _offset;
    public int _index;

    private GameObject _lock;

    void Awake()
    {
        _lock = new GameObject("Lock Icon");
        // The icon goes under this object's parent, as a sibling, and is placed by _offset.
        _lock.transform.SetParent(transform.parent, false);

        var image = _lock.AddComponent<Image>();
        image.sprite = _icon;
        image.transform.localScale = Vector3.one * _scale;
        image.SetNativeSize();

        _lock.GetComponent<RectTransform>().anchoredPosition3D = _offset;
    }

    void OnEnable()
    {
        bool locked = false;
        switch (GameController._controller._gameMode)
        {
            // By default the lock follows the stage set unlock flag at _index. Shuffle never
            // locks, and Speedrun uses the world unlock check instead.
            default: locked = !GameController._controller.GameData._unlockedStageSet[_index]; break;
            case GameMode.Shuffle: locked = false; break;
            case GameMode.Speedrun: locked = !GameModeHelper.WorldIsUnlocked(_index, out _); break;
        }

        _lock.gameObject.SetActive(locked);

        if (locked)
        {
            // Make parent icon gray to match lock
            foreach (var renderer in GetComponentsInChildren<Renderer>())
            {
                // Reading renderer.materials gives this renderer its own material instances, so
                // the gray tint does not change shared materials.
                foreach (var material in renderer.materials)
                    material.color = new Color(0.25f, 0.25f, 0.25f, 1f);
            }
        }
    }
}
