/*
 * Keeps two groups of quick-buy buttons in step with messages sent through the ootii
 * MessageDispatcher. While the object is enabled, it listens for five message names. Status
 * messages carry either an int, where 0 disables a group, or a double array whose first entry
 * picks disabled (0) or enabled (1) and whose second entry is the price shown. The upgrade message
 * saves a per-world flag and activates every button in both groups.
 */
using System;
using UnityEngine;
using com.ootii.Messages;
using TMPro;
using UnityEngine.Assertions.Must;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class QuickBuyManager : MonoBehaviour
{
    #region Declaration

    /// <summary>
    /// Supplies worldName for the save key and formats the price number shown on enabled buttons.
    /// </summary>
    public MoneyManager mainMoney;


    /// <summary>
    /// Each entry needs child 0 with a TextMeshProUGUI on its child 3, and child 1 holding an Image
    /// and a Button, or the handlers throw.
    /// </summary>
    public GameObject[] quickBuyBtn;


    /// <summary>
    /// Second group with the same child layout, driven only by the messages ending in "_Angle".
    /// </summary>
    public GameObject[] quickBuyBtn_Angle;

    /// <summary>
    /// Put on child 1's Image when a group is enabled; ColorNotAvail is used when it is disabled.
    /// </summary>
    public Color ColorAvail;
    public Color ColorNotAvail;

    #endregion


    #region LifeCycle.

    /// <summary>
    /// Buttons are activated on every enable, not only after the upgrade message.
    /// </summary>
    private void OnEnable()
    {
        MessageDispatcher.AddListener("OnShowQuickBuyUpgrades", OnShowQuickBuyUpgrades, true);

        MessageDispatcher.AddListener("OnChangeStatusBuy", OnChangeStatusBuy, true);
        MessageDispatcher.AddListener("OnChangeStatusBuy_Angle", OnChangeStatusBuy_Angle, true);

        MessageDispatcher.AddListener("OnChangeStatusBuying", OnChangeStatusBuying, true);

        MessageDispatcher.AddListener("OnChangeStatusBuying_Angle", OnChangeStatusBuying_Angle, true);

        OnActiveQuickBuy();
    }

    /// <summary>
    /// Removes the same five name and handler pairs added in OnEnable, so a disabled object reacts
    /// to none of them.
    /// </summary>
    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnShowQuickBuyUpgrades", OnShowQuickBuyUpgrades, true);

        MessageDispatcher.RemoveListener("OnChangeStatusBuy", OnChangeStatusBuy, true);
        MessageDispatcher.RemoveListener("OnChangeStatusBuying", OnChangeStatusBuying, true);

        MessageDispatcher.RemoveListener("OnChangeStatusBuy_Angle", OnChangeStatusBuy_Angle, true);

        MessageDispatcher.RemoveListener("OnChangeStatusBuying_Angle", OnChangeStatusBuying_Angle, true);
    }

    #endregion

    /// <summary>
    /// Data must be a boxed int. Any value other than 0 leaves the buttons unchanged, while 0 shows
    /// "0", greys out and locks every button in quickBuyBtn.
    /// </summary>
    void OnChangeStatusBuying(IMessage rMessage)
    {
        if ((int) rMessage.Data == 0)
        {
            for (int i = 0; i < quickBuyBtn.Length; i++)
            {
                quickBuyBtn[i].transform.GetChild(0).GetChild(3).GetComponent<TextMeshProUGUI>().text = "0";
                quickBuyBtn[i].transform.GetChild(1).GetComponent<Image>().color = ColorNotAvail;
                quickBuyBtn[i].transform.GetChild(1).GetComponent<Button>().interactable = false;
            }
        }
    }

    /// <summary>
    /// Same as OnChangeStatusBuying, but for quickBuyBtn_Angle.
    /// </summary>
    void OnChangeStatusBuying_Angle(IMessage rMessage)
    {
        if ((int) rMessage.Data == 0)
        {
            for (int i = 0; i < quickBuyBtn_Angle.Length; i++)
            {
                quickBuyBtn_Angle[i].transform.GetChild(0).GetChild(3).GetComponent<TextMeshProUGUI>().text = "0";
                quickBuyBtn_Angle[i].transform.GetChild(1).GetComponent<Image>().color = ColorNotAvail;
                quickBuyBtn_Angle[i].transform.GetChild(1).GetComponent<Button>().interactable = false;
            }
        }
    }

    /// <summary>
    /// Data must be a double array. If data[0] is 0 the angle group is disabled, and if it is 1 the
    /// group is enabled showing data[1]. Any other value changes nothing. For example, {1, 250}
    /// enables all angle buttons and shows the formatted 250.
    /// </summary>
    void OnChangeStatusBuy_Angle(IMessage rMessage)
    {
        var data = (double[]) rMessage.Data;

        if (data[0] == 0)
        {
            for (int i = 0; i < quickBuyBtn_Angle.Length; i++)
            {
                quickBuyBtn_Angle[i].transform.GetChild(0).GetChild(3).GetComponent<TextMeshProUGUI>().text = "0";
                quickBuyBtn_Angle[i].transform.GetChild(1).GetComponent<Image>().color = ColorNotAvail;
                quickBuyBtn_Angle[i].transform.GetChild(1).GetComponent<Button>().interactable = false;
            }
        }

        else if (data[0] == 1)
        {
            for (int i = 0; i < quickBuyBtn_Angle.Length; i++)
            {
                quickBuyBtn_Angle[i].transform.GetChild(0).GetChild(3).GetComponent<TextMeshProUGUI>().text =
                    mainMoney.GetStringForValueNumbers(data[1]);
                quickBuyBtn_Angle[i].transform.GetChild(1).GetComponent<Image>().color = ColorAvail;
                quickBuyBtn_Angle[i].transform.GetChild(1).GetComponent<Button>().interactable = true;
            }
        }
    }

    /// <summary>
    /// Same logic as OnChangeStatusBuy_Angle, applied to quickBuyBtn.
    /// </summary>
    void OnChangeStatusBuy(IMessage rMessage)
    {
        var data = (double[]) rMessage.Data;

        if (data[0] == 0)
        {
            for (int i = 0; i < quickBuyBtn.Length; i++)
            {
                quickBuyBtn[i].transform.GetChild(0).GetChild(3).GetComponent<TextMeshProUGUI>().text = "0";
                quickBuyBtn[i].transform.GetChild(1).GetComponent<Image>().color = ColorNotAvail;
                quickBuyBtn[i].transform.GetChild(1).GetComponent<Button>().interactable = false;
            }
        }

        else if (data[0] == 1)
        {
            for (int i = 0; i < quickBuyBtn.Length; i++)
            {
                quickBuyBtn[i].transform.GetChild(0).GetChild(3).GetComponent<TextMeshProUGUI>().text =
                    mainMoney.GetStringForValueNumbers(data[1]);
                quickBuyBtn[i].transform.GetChild(1).GetComponent<Image>().color = ColorAvail;
                quickBuyBtn[i].transform.GetChild(1).GetComponent<Button>().interactable = true;
            }
        }
    }


    /// <summary>
    /// Stores 1 under a key built from the current world's name, then activates both groups.
    /// </summary>
    void OnShowQuickBuyUpgrades(IMessage rMessage)
    {
        Debug.Log("On Active Quick Buy");
        ES2.Save(1, "OnShowQuickBuyUpgrades_" + mainMoney.worldName);

        OnActiveQuickBuy();
    }

    /// <summary>
    /// Only sets the buttons active, leaving their price text, color and interactable state as they
    /// were.
    /// </summary>
    void OnActiveQuickBuy()
    {
        for (int i = 0; i < quickBuyBtn.Length; i++)
        {
            quickBuyBtn[i].SetActive(true);
        }

        for (int i = 0; i < quickBuyBtn_Angle.Length; i++)
        {
            quickBuyBtn_Angle[i].SetActive(true);
        }
    }
}
