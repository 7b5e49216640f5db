/*
 * Grows a chain of _size nested copies of a base object, each parented to the one before with a
 * fixed offset and scale. Every frame it rotates each link by sine and cosine angles that grow
 * with its depth, plus a constant twist, so the chain sways.
 */
using UnityEngine;

public class Seaweed : MonoBehaviour {
    public int _size = 10;

    public Vector3 _scaleFactor = new Vector3(0.9f, 0.9f, 1.1f);
    public Vector3 _offset = Vector3.forward * 0.5f;

    public float _twistAmount = 45f;
    public float _rotExtents = 2.5f;

    public GameObject _baseObject;

    private float _timer;
    private Transform[] _children;

    private void Start() {
        // A random starting phase between 0 and π keeps several seaweeds from swaying in step.
        _timer = Random.value * Mathf.PI;

        var toCopy = _baseObject;
        _children = new Transform[_size];
        for (int i = 0; i < _size; ++i) {
            // Each copy becomes the child of the previous link, so scale compounds. With a factor
            // of 0.9 the third link is 0.9³ ≈ 0.729 of the base.
            var go = Instantiate(toCopy);
            go.transform.SetParent(toCopy.transform);
            go.transform.localPosition = _offset;
            go.transform.localScale = _scaleFactor;
            toCopy = go;

            _children[i] = toCopy.transform;
        }
    }

    private void Update() {
        _timer += Time.deltaTime;

        for (int i = 0; i < _size; ++i) {
            // The sway angle is i × _rotExtents × sin or cos, so the first link only twists.
            // Because rotations are local, the bends add up toward the tip.
            _children[i].localRotation = Quaternion.Euler(
                Mathf.Sin(_timer) * i * _rotExtents,
                Mathf.Cos(_timer) * i * _rotExtents,
                _twistAmount
                );
        }
    }
}
