/*
 * Holds reusable instances of one prefab, parented under the pool's own object. NextObject hands
 * out an inactive instance or makes a new one, and calls Restart on it before returning.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    public RecycleGameObject prefab;

    private List<RecycleGameObject> poolInstances;

    private void Awake()
    {
        poolInstances = new List<RecycleGameObject>();
    }

   
    private RecycleGameObject CreateInstance(Vector3 pos)
    {
        RecycleGameObject instance = GameObject.Instantiate(prefab);
        instance.transform.position = pos;
        instance.transform.parent = this.transform;
        poolInstances.Add(instance);

        return instance;
    }

    public RecycleGameObject NextObject(Vector3 pos)
    {
        RecycleGameObject result = null;
        // The loop does not stop at the first match, so the last inactive instance in the list is
        // the one picked.
        foreach (RecycleGameObject instance in poolInstances)
        {
            if (!instance.gameObject.activeSelf)
            {
                result = instance;
                result.transform.position = pos;
            }
        }
        if (result == null)
        {
            result = CreateInstance(pos);
        }
        result.Restart();
        return result;
    }

    private void OnDisable()
    {
        // Clearing drops the references only; the existing child instances stay in the hierarchy.
        poolInstances.Clear();
    }
}
