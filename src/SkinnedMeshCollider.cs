/*
 * Each physics step, bakes the skinned renderer's current pose into the collider's mesh so
 * collisions follow the animated shape.
 */
using UnityEngine;

[RequireComponent(typeof(SkinnedMeshRenderer))]
[RequireComponent(typeof(MeshCollider))]
public class SkinnedMeshCollider : MonoBehaviour
{
    SkinnedMeshRenderer _meshRenderer;
    MeshCollider _collider;

    void Awake()
    {
        _meshRenderer = GetComponent<SkinnedMeshRenderer>();
        _collider = GetComponent<MeshCollider>();
        // Each instance gets its own new mesh, which is reused and cleared on every bake.
        _collider.sharedMesh = new Mesh();
    }

    void FixedUpdate()
    {
        Mesh mesh = _collider.sharedMesh;
        mesh.Clear();
        _meshRenderer.BakeMesh(mesh);
        _collider.sharedMesh = mesh;
    }
}
