using DG.Tweening;
using UnityEngine;

public class TmproAnimBonus : MonoBehaviour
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
        Destroy(this.gameObject);
        isStopped = true;
    }
}
