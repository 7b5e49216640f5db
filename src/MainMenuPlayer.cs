/*
 * Scene singleton that, once Rise is called, turns on its particles and climbs with ever-growing
 * speed every frame.
 */
using UnityEngine;

public class MainMenuPlayer : MonoBehaviour
{
    public static MainMenuPlayer _player;

    public GameObject _particles;

    private bool _rise;
    private float _acceleration;

    private void Awake()
    {
        _player = this;
    }

    private void Update()
    {
        if (_rise)
        {
            // Speed grows by 100 units per second each second, so it is about 100 after one second
            // and the height rises quadratically.
            _acceleration += 100f * Time.deltaTime;
            transform.position += Vector3.up * _acceleration * Time.deltaTime;
        }
    }

    public void Rise()
    {
        _rise = true;
        _particles.SetActive(true);
    }
}
