/*
 * Tints child meshes that use a given base material with a colour derived from fog. The fog colour
 * comes from the world if one is set, or is looked up in the main scene, and otherwise from the
 * scene's fog setting. That colour is blended toward white and brightened. For example, fog
 * (0,0,1) with saturation 0.5 and intensity 2 gives (1,1,2).
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FogColorSetter : MonoBehaviour {
    public World _world;

    public Material _baseMaterial;
    public string _colorName = "_Color";

    public float _saturation = 0.5f;
    public float _colorIntensity = 2f;

    public void Start() {
        if (_world == default) {
            // Only a scene named exactly "Main Scene" fills in the current world; elsewhere the
            // scene's own fog colour is used.
            if (SceneManager.GetActiveScene().name == "Main Scene")
                _world = StageController._controller.GetCurrentWorld();
        }

        var fog = RenderSettings.fogColor;
        if (_world != default)
            fog = _world._fog;

        var color = Color.Lerp(Color.white, fog, _saturation) * _colorIntensity;
        var material = new Material(_baseMaterial);
        material.SetColor(_colorName, color);

        foreach (var mr in GetComponentsInChildren<MeshRenderer>()) {
            // Only renderers whose shared material is exactly the base get the tint, and all of
            // them share this one new copy.
            if (mr.sharedMaterial == _baseMaterial) {
                mr.material = material;
            }
        }
    }
}
