/*
 * Shows the weekend deal button when OnStartWeekendDeal is called.
 */
using UnityEngine;

public class WeekendDealsHandler : MonoBehaviour
{
    public GameObject dealBtn;

    public void OnStartWeekendDeal()
    {
        dealBtn.SetActive(true);
    }
}
