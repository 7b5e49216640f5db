/*
 * Tracks how far the object moved in each physics step, and treats it as launching when that step
 * distance reaches the threshold. Its sound plays on the step where launching begins. While it is
 * launching and touching the player, it pushes the player with a fixed impulse. The push also
 * needs a ray from the player's center, cast against the movement direction within the player's
 * radius, to hit this object, and a half-second cooldown that Update counts down to zero.
 */
using UnityEngine;

public class Launcher : MonoBehaviour
{
    public float _launchThreshold;
    public Vector3 _force;
    bool _canLaunch;

    private Vector3 _prevPos;

    private Player _player;

    float _cooldown;
    Vector3 _dirMoving;

    AudioSource _audioSource;

    void Start()
    {
        _audioSource = GetComponent<AudioSource>();
        PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;
        _player = Player.GetPlayer(playerIndex);
        _prevPos = transform.position;
    }

    void Update()
    {
        if (_cooldown > 0)
        {
            _cooldown = Mathf.Max(0, _cooldown - Time.deltaTime);
        }
    }

    void FixedUpdate()
    {
        Vector3 newVelocity = transform.position - _prevPos;

        bool prevCanLaunch = _canLaunch;

        // Squared lengths are compared, so a threshold of 0.1 means a step of at least 0.1 units
        // per fixed step.
        _canLaunch = newVelocity.sqrMagnitude >= _launchThreshold * _launchThreshold;
        _dirMoving = newVelocity.normalized;

        _prevPos = transform.position;

        if (_canLaunch && !prevCanLaunch)
        {
            _audioSource.Play();
        }
    }

    void OnCollisionStay(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player") && _canLaunch)
        {
            // The ray points opposite to the motion, so it hits this object only when the player
            // sits on the side the object is moving toward.
            Ray ray = new Ray(_player.transform.position, -_dirMoving);
            if (Physics.Raycast(ray, out RaycastHit hit, _player.Radius))
            {
                if (hit.collider.gameObject == this.gameObject && _cooldown <= 0)
                {
                    _cooldown = 0.5f;
                    collision.gameObject.GetComponent<Player>()._rigidbody.AddForce(_force, ForceMode.Impulse);
                }
            }
		}
    }
}
