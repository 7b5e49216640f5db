using UnityEngine;

/// <summary>
/// Base of movers that can record their pose without applying it: with _cacheOnly set, the mover
/// only updates CachedPosition and CachedRotation, and another component such as Bumper applies
/// them.
/// </summary>
public abstract class CachableTransformation : StageMechanic
{
    public bool _cacheOnly;

    public Vector3 CachedPosition { get; protected set; }

    public Quaternion CachedRotation { get; protected set; }
}
