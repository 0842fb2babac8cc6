/*
 * Floats a pooled text object up by moveDis over timeMove seconds, then returns it to its pool and
 * sets isStopped.
 */
using DG.Tweening;
using UnityEngine;

public class TmproAnimBonus : MonoBehaviour, IRecyle
{
    public float moveDis;
    public float timeMove;
    public bool isStopped;


    void Awake()
    {
        isStopped = false;
        this.gameObject.transform.DOLocalMoveY(this.gameObject.transform.localPosition.y + moveDis, timeMove).SetEase(Ease.Linear).OnComplete(OnCompleteAnim);
    }

     void OnCompleteAnim()
    {
        GameObjectUtil.Destroy(this.gameObject);
        isStopped = true;
    }

    public void Restart()
    {
        transform.DOKill();
        // Rerunning Awake starts a new rise from the current position; for example, y 10 with
        // moveDis 50 ends at 60.
        Awake();
    }

    public void Shutdown()
    {
        transform.DOKill();
        isStopped = true;
    }
}
