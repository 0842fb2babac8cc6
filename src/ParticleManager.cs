/*
 * Spawns the prefab at the position carried by each "OnParticle" message, pooled when it has
 * RecycleGameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.ootii.Messages;

public class ParticleManager : MonoBehaviour
{
    public GameObject prefabs;
    IEnumerator coroutine;
    void OnEnable()
    {
        MessageDispatcher.AddListener("OnParticle", OnParticle, true);
    }

    
    void OnParticle(IMessage rMessage)
    {

        // Data must be a boxed Vector3 or the cast throws.
        Vector3 pos = (Vector3)rMessage.Data;
        GameObjectUtil.Instantiate(prefabs, pos);
    }

    void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnParticle", OnParticle, true);
        // Disabling also forgets every pool.
        GameObjectUtil.clearAll();
    }
}
