using UnityEngine;
using DG.Tweening;

public class UFOFx : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        float orgYpos = gameObject.transform.localPosition.y;
        gameObject.transform.DOLocalMoveY(orgYpos+200, 5f).SetEase(Ease.Linear).SetLoops(999, LoopType.Yoyo);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
