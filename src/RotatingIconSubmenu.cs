/*
 * Spins the selected icon's first child. Every other icon eases back toward a half-turn rest
 * angle. The axis comes from the rotation recorded in Initialize.
 */
using UnityEngine;

public abstract class RotatingIconSubmenu : MainMenuSubmenu
{
    private Quaternion _iconInitRot;

    public override void Initialize()
    {
        base.Initialize();

        _iconInitRot = _icons[_indexSelected].GetChild(0).rotation;
    }

    protected override void Update()
    {
        base.Update();

        // 90 degrees per second, turning in world space around the forward axis of the recorded
        // rotation.
        _icons[_indexSelected].GetChild(0).Rotate(_iconInitRot * Vector3.forward * 90f * Time.deltaTime, Space.World);

        foreach (RectTransform icon in _icons)
        {
            if (icon != _icons[_indexSelected])
            {
                var pivot = icon.GetChild(0);
                // The y euler angle is rounded to the nearest multiple of 180, so 100 settles
                // toward 180. The lerp factor of 2.5 * deltaTime eases the icon toward that target
                // over several frames.
                var targetRotation = _iconInitRot * Quaternion.Euler(Vector3.forward * (Mathf.Round(pivot.eulerAngles.y / 180f) * 180f));
                pivot.rotation = Quaternion.Lerp(pivot.rotation, targetRotation, 2.5f * Time.deltaTime);
            }
        }
    }
}
