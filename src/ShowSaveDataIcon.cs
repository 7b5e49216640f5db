/*
 * Shows a spinning star next to this object when save data exists for its difficulty in the
 * current mode. Versus needs every slot filled, regular modes need run data for any player, and
 * any other mode hides the star.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowSaveDataIcon : MonoBehaviour
{
    public Sprite _icon;
    public float _scale = 0.4f;
    public Vector3 _offset;
    public int _difficultyIndex;

    private GameObject _star;

    void Awake()
    {
        _star = new GameObject("Star Icon");
        _star.transform.SetParent(transform.parent, false);

        var image = _star.AddComponent<Image>();
        image.sprite = _icon;
        image.transform.localScale = Vector3.one * _scale;
        image.SetNativeSize();

        // The star gets a RotateUI with an angle of 30.
        _star.AddComponent<RotateUI>()._angle = 30f;
        _star.GetComponent<RectTransform>().anchoredPosition3D = _offset;
    }

    void OnEnable()
    {
        bool isComplete = false;
        if (GameController._controller._gameMode == GameMode.Versus)
        {
            isComplete = true;
            // Versus counts as complete only if every entry in this difficulty's row of the
            // two-dimensional array is non-null.
            for (int i = 0; i < GameController._controller.GameData._versusRunData.GetLength(1); ++i)
            {
                if (GameController._controller.GameData._versusRunData[_difficultyIndex, i] == null)
                    isComplete = false;
            }
        }
        else if (GameModeHelper.IsRegularMode())
            isComplete = GameModeHelper.GetRunData(_difficultyIndex, PlayerIndex.Any) != null;

        // This is checked again each time the object is enabled, so the star follows the save data
        // at that moment.
        _star.gameObject.SetActive(isComplete);
    }
}
