/*
 * Keeps inactive copies of one prefab on a stack so they can be reused rather than instantiated
 * again. The constructor prewarms the pool, GetObject pops a copy or makes a new one and activates
 * it, and ReturnObject deactivates a copy and stacks it again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool
{
    public readonly Component prefab;
    public readonly Stack<GameObject> available = new Stack<GameObject>();

    public ObjectPool(Component prefab, int startSize)
    {
        this.prefab = prefab;
        // Prewarming goes through ReturnObject, so startSize 3 leaves three inactive copies on the
        // stack.
        for (int i = 0; i < startSize; i++)
            ReturnObject(CreateObject());
    }

    public GameObject GetObject()
    {
        // An empty stack never blocks a request; it just falls back to instantiating a new copy.
        GameObject obj = available.Count > 0 ? available.Pop() : CreateObject();
        obj.SetActive(true);
        return obj;
    }

    public void ReturnObject(GameObject obj)
    {
        obj.SetActive(false);
        // Stack.Contains is a linear scan, but it keeps an object returned twice from being
        // stacked twice and handed out to two users.
        if (!available.Contains(obj))
            available.Push(obj);
    }

    public void ReturnObject(Component component)
    {
        ReturnObject(component.gameObject);
    }

    GameObject CreateObject()
    {
        GameObject obj = Object.Instantiate(prefab).gameObject;
        obj.SetActive(false);
        return obj;
    }
}
