/*
 * Keeps instances of one prefab and reuses inactive ones. Setup creates count instances, runs the
 * setup callback on each and deactivates them. GetObject returns the first inactive instance and
 * activates it, creating and registering a new one when all are active. An object becomes
 * available again once its GameObject is deactivated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ObjectPool<T> where T : MonoBehaviour
{
    List<T> _objects = new List<T>();
    private T _prefab;
    private Action<T> _setupFunc;

    public void Setup(T prefab, int count, Action<T> setupFunc)
    {
        _prefab = prefab;
        _setupFunc = setupFunc;
        for (int i = 0; i < count; i++)
        {
            T instance = MonoBehaviour.Instantiate(prefab);
            _objects.Add(instance);
            _setupFunc(instance);
            instance.gameObject.SetActive(false);
        }
    }

    public T GetObject()
    {
        // This is a linear scan, so a lookup costs time proportional to the pool size.
        T obj = _objects.FirstOrDefault(o => !o.gameObject.activeSelf);
        if (obj == null)
        {
            obj = MonoBehaviour.Instantiate(_prefab);
            _objects.Add(obj);
            _setupFunc(obj);
        }
        obj.gameObject.SetActive(true);
        return obj;
    }

    public T[] GetObjects()
    {
        return _objects.ToArray();
    }

    public void Cleanup()
    {
        _objects.ForEach(o => MonoBehaviour.Destroy(o.gameObject));
    }
}
