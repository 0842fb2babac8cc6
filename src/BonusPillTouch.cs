/*
 * Clicking broadcasts "OnBunosTouch" with the object's world position, then destroys the object.
 */
using UnityEngine;
using DG.Tweening;
using com.ootii.Messages;

public class BonusPillTouch : MonoBehaviour
{
    void OnMouseDown()
    {
        MessageDispatcher.SendMessage(this, "OnBunosTouch", gameObject.transform.position, 0f);
        Destroy(gameObject);
    }

    public void OnCompleteAnim()
    {
        Destroy(gameObject);
    }
}
