using UnityEngine;
using com.ootii.Messages;
using DG.Tweening;

/// <summary>
/// A dropped coin or fuel can. Tapped, or on "OnGotoCoins", it flies to GotoObj, then credits
/// CashAmout as money (Cash, Cash_Big) or gold (RocketFuel, RocketFuel_Big) and is gone.
/// </summary>
public class CoinScript : MonoBehaviour
{
    public string nameIcon;
    public double CashAmout;
    public Transform GotoObj;
    public float timeFly = 0.5f;

    private bool OnFlying = false;

    void OnEnable()
    {
        MessageDispatcher.AddListener("OnGotoCoins", OnGotoCoins, true);
    }

    void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnGotoCoins", OnGotoCoins, true);
    }

    void OnMouseDown()
    {
        OnFly();
    }

    void OnGotoCoins(IMessage rMessage)
    {
        OnFly();
    }

    void OnFly()
    {
        if (OnFlying)
        {
            return;
        }
        OnFlying = true;
        gameObject.transform.DOMove(GotoObj.position, timeFly).OnComplete(OnArrived);
    }

    void OnArrived()
    {
        if (nameIcon == "RocketFuel" || nameIcon == "RocketFuel_Big")
        {
            MessageDispatcher.SendMessage(this, "OnIncrementGold", CashAmout, 0f);
        }
        else
        {
            MessageDispatcher.SendMessage(this, "OnIncrementMoney", CashAmout, 0f);
        }
        Destroy(gameObject);
    }
}
