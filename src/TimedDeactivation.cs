/*
 * Counts _lifeTime seconds down from each enable, then either deactivates or destroys its game
 * object. Pause and Unpause stop and resume the countdown without resetting it.
 */
using UnityEngine;

public class TimedDeactivation : MonoBehaviour
{
    public enum EndAction { Deactivate, Destroy}

    public float _lifeTime;
    public EndAction _endAction;

    private float _lifeTimer;
    private bool _running = true;

    private void OnEnable()
    {
        // Re-enabling a deactivated object restarts the full lifetime.
        _lifeTimer = _lifeTime;
    }

    private void Update()
    {
        if (_running)
        {
            _lifeTimer -= Time.deltaTime;
            // A _lifeTime of zero or less ends the object on its first unpaused Update.
            if (_lifeTimer <= 0f)
            {
                switch (_endAction)
                {
                    case EndAction.Deactivate:
                        gameObject.SetActive(false);
                        break;
                    case EndAction.Destroy:
                        Destroy(gameObject);
                        break;
                }
            }
        }
    }

    public void Pause()
    {
        _running = false;
    }

    public void Unpause()
    {
        _running = true;
    }
}
