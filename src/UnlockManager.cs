/*
 * Shows unlock and reward popups in response to dispatcher messages, and tracks a per-world unlock
 * count stored with ES2 under "TotalUnlocks_" plus the world name. An unlock message flashes the
 * matching generator's base image. It also shows a short-lived popup combining the generator name,
 * the level and the last text received through "SmallUnlockTextUpgrade". Gold reward popups stay
 * open until a button closes them or the delayed close runs. Listeners are added in OnEnable and
 * removed in OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.ootii.Messages;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;

public class UnlockManager : MonoBehaviour
{
    public MainGeneratorScript mainGen;
    public MoneyManager moneymanager;

    public UnlockSript[] allUnlock;
    public UnlockGoldScript goldunlock;
    public int numAllUnlocks = 0;
    public int totalUnlocks = 0;
    public GameObject objPopupPort;
    public GameObject objGoldPopupPort;
    public GameObject[] GenGlowingObj;

    public GameObject refPort;
    public GameObject refPortBot;

    private string HoldUnlockText = "";
    private float timeFade = 0f;
    private bool startFade = false;

    bool OnStartGame = false;
    bool popupFlag = false;
    Coroutine disablePopupRoutine;


    void OnEnable()
    {
        OnStartGame = true;
        int sumNumArr = 0;
        // Counts every unlock level: two unlock scripts with 3 and 4 levels plus a gold unlock
        // with 5 give numAllUnlocks of 12.
        for (int i = 0; i < allUnlock.Length; i++)
        {
            sumNumArr += allUnlock[i].numLevels.Length;
        }

        sumNumArr += goldunlock.numLevels.Length;
        numAllUnlocks = sumNumArr;
       
        objPopupPort.SetActive(false);
        objGoldPopupPort.SetActive(false);
        startFade = false;

        // The saved count is read only if the key exists; otherwise the current value is kept.
        if (ES2.Exists("TotalUnlocks_" + moneymanager.worldName))
        {
            totalUnlocks = ES2.Load<int>("TotalUnlocks_" + moneymanager.worldName);
        }
       


        MessageDispatcher.AddListener("OnShowGoldPopupReward", OnShowGoldPopupReward, true);
        MessageDispatcher.AddListener("OnResetTotalMoney", OnResetMoney, true);
        MessageDispatcher.AddListener("OnShowPopupUnlocked", OnShowPopupUnlocked, true);
        MessageDispatcher.AddListener("OnShowPopupSetIcon", OnShowPopupSetIcon, true);
        MessageDispatcher.AddListener("OnUpdateGallerySub", OnUpdateGallerySub, true);
        MessageDispatcher.AddListener("SmallUnlockTextUpgrade", SmallUnlockTextUpgrade, true);

    }

    void OnDisable()
    {
        OnStartGame = false;
        MessageDispatcher.RemoveListener("OnShowGoldPopupReward", OnShowGoldPopupReward, true);
        MessageDispatcher.RemoveListener("OnResetTotalMoney", OnResetMoney, true);
        MessageDispatcher.RemoveListener("OnShowPopupUnlocked", OnShowPopupUnlocked, true);
        MessageDispatcher.RemoveListener("OnShowPopupSetIcon", OnShowPopupSetIcon, true);
        MessageDispatcher.RemoveListener("OnUpdateGallerySub", OnUpdateGallerySub, true);
        MessageDispatcher.RemoveListener("SmallUnlockTextUpgrade", SmallUnlockTextUpgrade, true);
    }
     
    IEnumerator OnCloseRewardScreenDelay()
    {
        yield return new WaitForSeconds(2f);
        // The delayed close is skipped while popupFlag marks a gold popup as open.
        if (!popupFlag)
        {
            OnCloseReward_();
        }

    }

    public void OnCloseGoldRewardScreen()
    {
        MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
        MessageDispatcher.SendMessage(this, "OnTapGA_Report", "BrainRewardCollectBtn", 0f);
        popupFlag = false;
        OnCloseReward_();
    }
    void OnCloseReward_()
    {
        objGoldPopupPort.SetActive(false);
        MessageDispatcher.SendMessage(this, "OnDoneAnimationReward", 0, 0);
       
    }

    void OnShowGoldPopupReward(IMessage rMessage)
    {
        // Data is a string array, read at index 1 for the label and index 2 for the reward type,
        // so it needs at least three entries. Only "Gold", "DoubleSpeed" and "ProfitDouble" set
        // the label, and all three write the same child text.
        string[] Str = (String[])rMessage.Data;
        MessageDispatcher.SendMessage(this, "PopButton", 4, 0);
        objGoldPopupPort.SetActive(true);
        
        if (Str[2] == "Gold")
        {
            objGoldPopupPort.transform.GetChild(2).gameObject.GetComponent<TextMeshProUGUI>().text = Str[1];
        }
        else if (Str[2] == "DoubleSpeed" || Str[2] == "ProfitDouble")
        {
            objGoldPopupPort.transform.GetChild(2).gameObject.GetComponent<TextMeshProUGUI>().text = Str[1];
        }
        popupFlag = true;
    }


    void OnUpdateGallerySub(IMessage rMessage)
    {
        string name = (String)rMessage.Data;
     
     }
    void OnShowPopupSetIcon(IMessage rMessage)
    {
        Sprite icon = (Sprite)rMessage.Data;
      
    }



    void SmallUnlockTextUpgrade(IMessage rMessage)
    {
        HoldUnlockText = (String)rMessage.Data;
    }
    void OnShowPopupUnlocked(IMessage rMessage)
    {
        // Data is an array of generator index then level; the index selects both the glowing
        // object and the name in mainGen.genNamesString.
        int[] gen_lvl = (int[])rMessage.Data;
        startFade = false;
        timeFade = 0f;

        GenGlowingObj[gen_lvl[0]].transform.Find("GeneratorBaseGrp").transform.GetComponent<Image>().color = Color.white;
        // tempColor captures the white just assigned, so the image ends white after the flash.
        Color tempColor = GenGlowingObj[gen_lvl[0]].transform.Find("GeneratorBaseGrp").transform.GetComponent<Image>().color;
        // Runs eleven one-second yoyo loops: odd loops go white to red and even ones go back, so
        // the eleventh ends on red. OnComplete then resets the image to white after about 11
        // seconds.
        GenGlowingObj[gen_lvl[0]].transform.Find("GeneratorBaseGrp").transform.GetComponent<Image>().DOColor(Color.red, 1f).SetLoops(11, LoopType.Yoyo).SetEase(Ease.Linear).OnComplete(() => OnRestoreGlowColor(gen_lvl[0],tempColor));

        objPopupPort.SetActive(true);
        
        
        String genName = mainGen.genNamesString[gen_lvl[0]];
        // For example, level 5 reads "<name> Level 5" followed by a green line of HoldUnlockText,
        // so that text must arrive first to be included.
        objPopupPort.transform.GetChild(2).GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = genName + " Level " + gen_lvl[1] + "\n<color=green>" + HoldUnlockText;
        objPopupPort.GetComponent<CanvasGroup>().alpha = 1f;
        MessageDispatcher.SendMessage(this, "PopButton", 3, 0);
        OnStartFading();
    }

    void OnRestoreGlowColor(int numGen , Color TempColor)
    {
            GenGlowingObj[numGen].transform.Find("GeneratorBaseGrp").transform.GetComponent<Image>().color = TempColor;
      
    }

    void OnStartFading()
    {
        // Stopping the pending coroutine means a second unlock within 1.5 seconds restarts the
        // timer, so the earlier timer cannot hide the newer popup.
        if (disablePopupRoutine != null)
        {
            StopCoroutine(disablePopupRoutine);
        }
        disablePopupRoutine = StartCoroutine(OnDisablePopup());
    }

    IEnumerator OnDisablePopup()
    {
        yield return new WaitForSeconds(1.5f);
        objPopupPort.SetActive(false);
    }
    void OnResetMoney(IMessage rMessage)
    {
        totalUnlocks = 0;
        // Saving the zero immediately keeps the per-frame reload in Update from restoring the old
        // count.
        ES2.Save<int>(totalUnlocks, "TotalUnlocks_" + moneymanager.worldName);
    }
    void Update()
    {
        if (OnStartGame)
        {
            // Reloads the saved count every frame while enabled, so values written elsewhere under
            // the same key show up here.
            if (ES2.Exists("TotalUnlocks_" + moneymanager.worldName))
            {
                totalUnlocks = ES2.Load<int>("TotalUnlocks_" + moneymanager.worldName);
            }
            if (startFade)
            {
                // timeFade rises by 0.5 per second, so this branch completes after just over four
                // seconds, restoring full alpha and moving the popup to refPortBot.
                timeFade += 0.5f * Time.deltaTime;
                if (timeFade > 2f)
                {
                    startFade = false;
                    objPopupPort.GetComponent<CanvasGroup>().alpha = 1f;
                    timeFade = 0f;

                    objPopupPort.transform.position = refPortBot.transform.position;
                }
            }
        }


    }
}
