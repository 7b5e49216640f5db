/*
 * Moves the object in a circle around _pivot at _angles degrees per second once this player's
 * stage starts. The orbit is tracked in CachedPosition; with _cacheOnly set, that position is
 * updated but not applied to the object.
 */
using System.Collections;
using UnityEngine;

public class RotateAroundPivot : CachableTransformation
{
    public Transform _pivot;

    public Vector3 _angles;

    private Rigidbody _rigidbody;

    public bool _hasMovingParent;

    private Vector3 _cachedParentPos;

    private IEnumerator Start()
    {
        _paused = true;
        _rigidbody = GetComponent<Rigidbody>();
        CachedPosition = transform.position;
        // Requires a parent, whose position is the reference for _hasMovingParent.
        _cachedParentPos = transform.parent.position;

        var playerIndex = transform.GetComponentInParent<InstantiatedStage>()._playerIndex;
        yield return new WaitForStageStart(playerIndex);
        _paused = false;
    }

    void FixedUpdate()
    {
        if (_paused)
        {
            return;
        }

        if(_hasMovingParent)
        {
            // Carries the parent's movement: if the parent moved 1 unit along x, the orbit point
            // shifts 1 unit before rotating.
            CachedPosition += transform.parent.position - _cachedParentPos;
            _cachedParentPos = transform.parent.position;
        }
        Vector3 position = MathHelper.RotatePointAroundPivot(CachedPosition, _pivot.position, Quaternion.Euler(_angles * Time.fixedDeltaTime));
        CachedPosition = position;
        if(_cacheOnly)
        {
            return;
        }

        if (_rigidbody == null)
        {
            transform.position = position;
        }
        else
        {
            _rigidbody.MovePosition(position);
        }
    }

    protected override void PauseImplementation()
    {
    }

    protected override void ResumeImplementation()
    {
    }
}
