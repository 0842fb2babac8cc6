/*
 * Routes spawning and removal through pools. A prefab carrying RecycleGameObject gets one lazily
 * created ObjectPool, shared through a static dictionary keyed by that component. Other prefabs
 * are instantiated and destroyed normally.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectUtil
{
    
    public static GameObject Instantiate(GameObject prefab, Vector3 pos)
    {
        GameObject result = null;
        RecycleGameObject recycle = prefab.GetComponent<RecycleGameObject>();
        Debug.Log(recycle);
        if (recycle != null)
        {
            // The pool either reuses an instance or creates one, and reactivates it through
            // Restart before returning it.
            result = GetObjectPool(recycle).NextObject(pos).gameObject;
        }
        else
        {
            result = GameObject.Instantiate(prefab);
            result.transform.position = pos;
        }
        return result;
    }

   
    public static void Destroy(GameObject gameObject)
    {
        RecycleGameObject recycle = gameObject.GetComponent<RecycleGameObject>();
        if (recycle != null)
        {
            // Pooled objects are only deactivated, which leaves them available to the next
            // NextObject call.
            recycle.Shutdown();
        }
        else
        {
            GameObject.Destroy(gameObject);
        }
    }

    private static ObjectPool GetObjectPool(RecycleGameObject reference)
    {
        ObjectPool pool = null;
        if (pools.ContainsKey(reference))
        {
            pool = pools[reference];
        }
        else
        {
            // Each new pool lives on its own GameObject, named after the prefab plus "ObjectPool".
            GameObject poolObj = new GameObject(reference.name + "ObjectPool");
            pool = poolObj.AddComponent<ObjectPool>();
            pool.prefab = reference;
            pools.Add(reference, pool);
        }
        return pool;
    }

  
    public static void clearAll()
    {
        // Only forgets the pools: their GameObjects and instances stay in the scene, and later
        // calls build new pools.
        pools.Clear();
    }

    private static Dictionary<RecycleGameObject, ObjectPool> pools = new Dictionary<RecycleGameObject, ObjectPool>();
}
