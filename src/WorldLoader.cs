/*
 * Sets up a world's look. SetWorld stores the world's assets, applies sky and fog, and destroys
 * decorations created for the previous world. CreateDecorations instantiates the stored
 * decorations, plus any chosen through SetExternalDeco, at an offset, and ApplyMaterials swaps the
 * reference floor and platform materials on a stage for the current world's. SetWorld must be
 * called first, because the other two read the stored assets and SetWorld clears any external
 * decoration choice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldLoader : MonoBehaviour {
    public static Action<WorldAssets> OnMaterialsApplied;

    public Material _referenceFloor;
    public Material _referencePlatform;
    
    private WorldAssets _currentAssets;
    private WorldAssets _externalDecoAssets;
    private int[] _externalDecoIndices;
    private List<GameObject> _decorations = new List<GameObject>();
    
    public void SetWorld(World world, WorldAssets assets) {
        _currentAssets = assets;
        _externalDecoAssets = null;
        _externalDecoIndices = null;
        // A world without a sky keeps the skybox of the one before.
        if (assets._sky != null) {
            RenderSettings.skybox = assets._sky;
        }
        RenderSettings.fogColor = world._fog;
        RenderSettings.fogDensity = world._fogDensity;
        foreach (var decoration in _decorations) {
            Destroy(decoration);
        }
        _decorations.Clear();
    }

    public List<GameObject> CreateDecorations(Vector3 position) {
        var decorations = new List<GameObject>();
        for (int i = 0; i < _currentAssets._decorations.Length; i++) {
            var decoration = Instantiate(_currentAssets._decorations[i]);
            // The prefab's own position is shifted, not replaced: a prefab at (0, 1, 0) with
            // position (10, 0, 0) lands at (10, 1, 0).
            decoration.transform.position += position;
            decorations.Add(decoration);
        }

        if (_externalDecoAssets != null && _externalDecoIndices != null) {
            for (int i = 0; i < _externalDecoIndices.Length; i++) {
                // Each index picks one decoration from the external assets, so an index given
                // twice creates two copies.
                var decoration = Instantiate(_externalDecoAssets._decorations[_externalDecoIndices[i]]);
                decoration.transform.position += position;
                decorations.Add(decoration);
            }
        }

        _decorations.AddRange(decorations); 
        
        return decorations;
    }

    public void ApplyMaterials(GameObject stage) {
        // Use sharedMaterials to not instantiate materials
        foreach (var rend in stage.GetComponentsInChildren<Renderer>()) {
            Material[] newMaterials = new Material[rend.sharedMaterials.Length];
            for (int j = 0; j < rend.sharedMaterials.Length; j++) {
                if (rend.sharedMaterials[j] == null) {
                    newMaterials[j] = null;
                } else if (rend.sharedMaterials[j].name == _referenceFloor.name) {
                    newMaterials[j] = _currentAssets._floor;
                } else if (rend.sharedMaterials[j].name == _referencePlatform.name) {
                    newMaterials[j] = _currentAssets._platform;
                } else {
                    newMaterials[j] = rend.sharedMaterials[j];
                }
            }
            // The edited array has to be assigned back, because the array read from
            // sharedMaterials is a copy.
            rend.sharedMaterials = newMaterials;
        }

        if (OnMaterialsApplied != null) {
            OnMaterialsApplied(_currentAssets);
        }
    }

    public void ApplySky(WorldAssets assets) {
        if (assets._sky != null) {
            RenderSettings.skybox = assets._sky;
        }
    }

    public void SetExternalDeco(WorldAssets assets, int[] indices) {
        _externalDecoAssets = assets;
        _externalDecoIndices = indices;
    }
}
