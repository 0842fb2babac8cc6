/*
 * Gives a pooled object its activate and deactivate cycle. Awake gathers the object's IRecyle
 * components, and Restart and Shutdown toggle the active state and forward to each of them. Update
 * returns the object to its pool once its effect has finished.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecycleGameObject : MonoBehaviour
{
    private List<IRecyle> recycleComponents;

    private void Awake()
    {
        // Only components on this same GameObject are collected, not those on children.
        MonoBehaviour[] behaviours = GetComponents<MonoBehaviour>();
        this.recycleComponents = new List<IRecyle>();
        foreach (MonoBehaviour behaviour in behaviours)
        {
            if (behaviour is IRecyle)
            {
                this.recycleComponents.Add(behaviour as IRecyle);
            }
        }
    }

   
    public void Restart()
    {
        gameObject.SetActive(true);
        foreach (IRecyle component in this.recycleComponents)
        {
            component.Restart();
        }
    }

   
    public void Shutdown()
    {
        gameObject.SetActive(false);
        foreach (IRecyle component in this.recycleComponents)
        {
            component.Shutdown();
        }
    }

    void Update()
    {
        if (this.gameObject != null)
        {
            // A stopped particle system means the effect is over, so the object goes back to its
            // pool through Shutdown.
            if (this.gameObject.GetComponent<ParticleSystem>().isStopped)
            {
                GameObjectUtil.Destroy(this.gameObject);
            }

            // Text popups report that they are finished through TmproAnimBonus.isStopped instead.
            if (this.gameObject.GetComponent<TmproAnimBonus>() && this.gameObject.GetComponent<TmproAnimBonus>().isStopped)
            {
                GameObjectUtil.Destroy(this.gameObject);
            }
        }
    }
    public void ClearRecycle()
    {
        print("clear recycle");
    }
}
