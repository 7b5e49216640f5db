using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A class that handles when invisible paths should be semi-visible as per their material.
/// </summary>
public class InvisiblePathAnimator : StageMechanic {

    /// <summary>
    /// The materials that will be animated.
    /// </summary>
    public Material[] _invisibleMaterials;
    /// <summary>
    /// Maximum amount this will become visible.
    /// </summary>
    public float _maxVisibility = 0.5f;
    /// <summary>
    /// Animation duration.
    /// </summary>
    public float _aniDuration;

    /// <summary>
    /// Materials that will be instantiated on awake. Calling Material instead of sharedMaterial every frame can be slow.
    /// </summary>
    private Material[] _instantiatedMaterials;
    /// <summary>
    /// Current visibility timer.
    /// </summary>
    private float _visibilityTimer;
    /// <summary>
    /// Toggle visibility. Set to true at start and prevent fading out before the game is ready (until stage is started).
    /// </summary>
    private bool _fade;
    /// <summary>
    /// Parent instantiated stage.
    /// </summary>
    private InstantiatedStage _instantiatedStage;

    /// <summary>
    /// Instantiate the materials in awake, since awake is called before onworldloaded is called, and the reference will be lost
    /// if we instantiate in Start.
    /// </summary>
    private void Awake() {
        // Per-instance copies keep the fade from changing the shared asset used elsewhere.
        _instantiatedMaterials = new Material[_invisibleMaterials.Length];
        for (int i = 0; i < _invisibleMaterials.Length; ++i) {
            _instantiatedMaterials[i] = Instantiate(_invisibleMaterials[i]);
            // The copies start fully hidden outside the player area until fading begins.
            _instantiatedMaterials[i].SetFloat("_OutsideAlphaFac", 0);
            _instantiatedMaterials[i].SetVector("_PlayerPosition", Vector3.zero);
        }
    }

    /// <summary>
    /// OnEnable.
    /// </summary>
    private void OnEnable() {
        // Subscribed only while enabled, so a disabled object does not rebind materials.
        WorldLoader.OnMaterialsApplied += OnWorldLoaded;
    }

    /// <summary>
    /// OnDisable.
    /// </summary>
    private void OnDisable() {
        WorldLoader.OnMaterialsApplied -= OnWorldLoaded;
    }

    /// <summary>
    /// Start.
    /// </summary>
    private IEnumerator Start() {
        _instantiatedStage = GetComponentInParent<InstantiatedStage>();
        PlayerIndex playerIndex = _instantiatedStage._playerIndex;
        yield return new WaitForStageStart(playerIndex);

        // The fade begins only after stage start.
        _fade = true;
    }

    /// <summary>
    /// Copies WorldAssets' Platform material's texture to the shared material's texture name.
    /// </summary>
    /// <param name="assets">WorldAssets holding textures to copy from.</param>
    private void OnWorldLoaded(WorldAssets assets) {
        // Only the first material receives the world's platform texture.
        _instantiatedMaterials[0].SetTexture("_MainTex", assets._platform.GetTexture("_MainTex"));

        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers) {
            // Any shared material matching an original is swapped for its copy. Assigning
            // renderer.materials repeats once per slot, using the array built in that pass.
            for (int i = 0; i < renderer.sharedMaterials.Length; ++i) {
                Material[] materials = renderer.sharedMaterials;
                for (int matId = 0; matId < _invisibleMaterials.Length; ++matId) {
                    if (renderer.sharedMaterials[i] == _invisibleMaterials[matId]) {
                        materials[i] = _instantiatedMaterials[matId];
                    }
                }
                renderer.materials = materials;
            }
        }
    }

    private void Update() {
        if (!_fade || _paused) {
            return;
        }
        _visibilityTimer += Time.deltaTime / _aniDuration;
        // Visibility ping-pongs between 0 and _maxVisibility, with one rise or fall per
        // _aniDuration.
        float visibility = Mathf.PingPong(_visibilityTimer, 1) * _maxVisibility;
        foreach (Material mat in _instantiatedMaterials) {
            mat.SetFloat("_OutsideAlphaFac", visibility);
            // The player position is passed to the shader each frame, presumably so that the area
            // around the player is shown differently.
            mat.SetVector("_PlayerPosition", Player.GetPlayer(_instantiatedStage._playerIndex).transform.position);
        }
    }

    protected override void PauseImplementation() { }
    protected override void ResumeImplementation() { }
}
