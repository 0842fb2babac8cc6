/*
 * Shows a timed starter-pack offer for each world, with keys suffixed by mainMoney.worldName. On
 * enable it picks one of three states: a finished pack hides the offer buttons and starts weekend
 * deals; an offer already started shows the buttons and runs the countdown; otherwise it shows the
 * shop space object and hides the buttons. OnShowStarterPackFromUpgrade starts the offer once, and
 * Update counts it down and, when it ends, marks the pack as done for good. The remaining seconds
 * are saved on pause and quit and recomputed from a stored timestamp on resume or enable, while a
 * coroutine fills the price labels once the IAP currency strings are ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

using UnityEngine.UI;
using ArabicSupport;
using com.ootii.Messages;
using DarkTonic.MasterAudio;

public class StartPackScript : MonoBehaviour
{
    public MoneyManager mainMoney;
    public GameObject[] PackPopup;
    public GameObject[] starterPackBtns;

    public GameObject[] MoneyStrings;

    public GameObject[] TimerString;
    public GameObject[] TimerStringBtn;

    private System.DateTime currentDate;
    private System.DateTime oldDate;

    /// <summary>
    /// Full offer length in seconds, copied into timeEventHolder on every enable.
    /// </summary>
    public float timeEvent;
    /// <summary>
    /// Seconds left on the offer countdown.
    /// </summary>
    public float timeEventHolder = 0;

    /// <summary>
    /// Update counts down only while this is true.
    /// </summary>
    public bool startEventTime;
    public GameObject starterPackBtnShop;

    public float timeIdle = 600f;

    void OnEnable()
    {
        for (int i = 0; i < PackPopup.Length; i++)
        {
            PackPopup[i].SetActive(false);
        }
		// Pack already finished in this world: every offer button stays hidden.
		if(ES2.Exists("DoneStarterPack"+mainMoney.worldName))
		{
			starterPackBtnShop.SetActive (false);
			for (int i = 0; i < starterPackBtns.Length; i++)
			{
				starterPackBtns[i].SetActive(false);
			}
            
            if (GameObject.Find("WeekendDealsHandler"))
            {
                GameObject.Find("WeekendDealsHandler").GetComponent<WeekendDealsHandler>().OnStartWeekendDeal();
            }
            MessageDispatcher.SendMessage(this, "OnShowExplorationBtn", 0, 0.5f);
        }
        else
        {
			if (ES2.Exists ("ShowStarterPackFirstTime")) 
			{
				startEventTime = true;

                MessageDispatcher.SendMessage(this, "OnShowExplorationBtn", 0, 0.5f);

				starterPackBtnShop.SetActive (true);


				for (int i = 0; i < starterPackBtns.Length; i++)
				{
					starterPackBtns[i].SetActive(true);


				}

				// The shop space object is always toggled opposite to the offer buttons.
				GameObject.Find ("ShopManager").GetComponent<ShopManager> ().ShopSpaceObj.SetActive (false);
			} 
			else 
			{
				GameObject.Find ("ShopManager").GetComponent<ShopManager> ().ShopSpaceObj.SetActive (true);

				starterPackBtnShop.SetActive (false);


				for (int i = 0; i < starterPackBtns.Length; i++)
				{
					starterPackBtns[i].SetActive(false);


				}

			}


        }

        StartCoroutine(OnCheckCurrencyShop());

        // Reset before CalculateTime, so a world with no saved remainder starts from the full
        // length.
        timeEventHolder = timeEvent;
        // Also sends the "StartPackPopupClose" analytics message on every enable.
        CloseScreen();
        MessageDispatcher.AddListener("OnCloseStarterPack", OnCloseStarterPack, true);
		MessageDispatcher.AddListener("OnSuccessBuyStarterPack", OnSuccessBuyStarterPack, true);

		if (ES2.Exists ("DoneStarterPackTime_1" + mainMoney.worldName)) {

			CalculateTime ();
		}


    }

	private void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnCloseStarterPack", OnCloseStarterPack, true);
		MessageDispatcher.RemoveListener("OnSuccessBuyStarterPack", OnSuccessBuyStarterPack, true);
    }
	private void OnSuccessBuyStarterPack(IMessage rMessage)
	{
		// Grants 1e9 money and zeroes the timer; if the countdown is running, the next Update goes
		// below zero and ends the offer.
		MessageDispatcher.SendMessage(this, "OnIncrementMoney", 1e9, 0);
		timeEventHolder = 0;
	}
    private void OnCloseStarterPack(IMessage rMessage)
    {
        CloseScreen();

       
    }
    public void OnShowPackPopup(string fromTap)
    {
        MessageDispatcher.SendMessage(this, "OnTapGA_Report", "StartPackPopupOpen_"+ fromTap, 0);
        for (int i = 0; i < PackPopup.Length; i++)
        {
            PackPopup[i].SetActive(true);
        }
    }
    public void OnClosePackPopup()
    {
        MessageDispatcher.SendMessage(this, "PopButton", 1);
        CloseScreen();
    }
    private void CloseScreen()
    {
        MessageDispatcher.SendMessage(this, "OnTapGA_Report", "StartPackPopupClose", 0);
        for (int i = 0; i < PackPopup.Length; i++)
        {



            PackPopup[i].SetActive(false);



        }
    }


    /// <summary>
    /// Polls every two seconds until the IAP_Script on "GameTimer" holds exactly eight currency
    /// strings, then fills the price labels once. The length is read before each wait, so the value
    /// tested can be up to two seconds old.
    /// </summary>
    IEnumerator OnCheckCurrencyShop()
    {
        bool OnCheckCurrency = true;

        int numIapCurrency = GameObject.Find ("GameTimer").GetComponent<IAP_Script> ().StringtempCurrency.Length;

        while (OnCheckCurrency)
        {
            numIapCurrency = GameObject.Find("GameTimer").GetComponent<IAP_Script>().StringtempCurrency.Length;

            yield return new WaitForSeconds(2);
            if (numIapCurrency == 8)
            {
                OnCheckCurrency = false;
                OnUpdateCurrency();
                
            }
        }
        
    }
    void OnUpdateCurrency()
    {

        for (int i = 0; i < MoneyStrings.Length; i++)
        {
            // Uses the eighth currency string, the last of the eight the poll waits for.
            MoneyStrings[i].GetComponent<TextMeshProUGUI>().text = GameObject.Find("GameTimer").GetComponent<IAP_Script>().StringtempCurrency[7];
        }

    }
    public void OnShowStarterPackFromUpgrade()
    {		
        // Needs tutorial flag 13; saving the key makes this run once across sessions and tells
        // OnEnable to restore the shown state.
        if (GameObject.Find("Managers/TutorialManager").GetComponent<TutorialManager>().tutorialStats[13] && (!ES2.Exists("ShowStarterPackFirstTime")))
        {
            MessageDispatcher.SendMessage(this, "OnShowExplorationBtn", 0, 0.5f);
            ES2.Save<int>(1, "ShowStarterPackFirstTime");
            startEventTime = true;


            starterPackBtnShop.SetActive(true);
            for (int i = 0; i < starterPackBtns.Length; i++)
            {
                starterPackBtns[i].SetActive(true);


            }

            GameObject.Find("ShopManager").GetComponent<ShopManager>().ShopSpaceObj.SetActive(false);

        }

    }
    /// <summary>
    /// Shows the buttons without starting the countdown or saving any key.
    /// </summary>
    public void OnShowStartPackBtn()
    {

        GameObject.Find("ShopManager").GetComponent<ShopManager>().ShopSpaceObj.SetActive(false);

        starterPackBtnShop.SetActive(true);
        for (int i = 0; i < starterPackBtns.Length; i++)
        {
            starterPackBtns[i].SetActive(true);


        }

    }
    void Update()
    {
        if (startEventTime)
        {

            timeEventHolder -= Time.deltaTime;

            // The test is strict, so reaching exactly zero ends the offer one frame later. Saving
            // the done flag and a zero remainder sends later enables into the finished branch.
            if (timeEventHolder < 0)
            {
                startEventTime = false;
                starterPackBtnShop.SetActive(false);
                for (int i = 0; i < starterPackBtns.Length; i++)
                {
                    starterPackBtns[i].SetActive(false);


                }


                

                for (int i = 0; i < PackPopup.Length; i++)
                {
                    PackPopup[i].SetActive(false);
                }

                ES2.Save<int>(1, "DoneStarterPack" + mainMoney.worldName);

                ES2.Save<float>(0, "DoneStarterPackTime_1" + mainMoney.worldName);

                timeEventHolder = 0;

                if (GameObject.Find("WeekendDealsHandler"))
                {
                    GameObject.Find("WeekendDealsHandler").GetComponent<WeekendDealsHandler>().OnStartWeekendDeal();
                }

                MessageDispatcher.SendMessage(this, "OnShowExplorationBtn", 0, 0.5f);


            }

            TimeSpan TimerEventSpan = System.TimeSpan.FromSeconds(timeEventHolder);

            for (int i = 0; i < TimerString.Length; i++)
            {
                TimerString[i].GetComponent<TextMeshProUGUI>().text = ((int)TimerEventSpan.TotalHours).ToString("d2") + ":" + TimerEventSpan.Minutes.ToString("d2") + ":" + TimerEventSpan.Seconds.ToString("d2");
                // TimerStringBtn is indexed in the TimerString loop, so it must be at least as
                // long.
                TimerStringBtn[i].GetComponent<TextMeshProUGUI>().text = ((int)TimerEventSpan.TotalHours).ToString("d2") + ":" + TimerEventSpan.Minutes.ToString("d2") + ":" + TimerEventSpan.Seconds.ToString("d2");
            }



        }


    }
    /// <summary>
    /// Subtracts the seconds elapsed since the timestamp under "sysString_" plus the scene name
    /// from the saved remainder, stopping at zero. Example: 600 saved and 900 elapsed gives 0. It
    /// does not set startEventTime itself.
    /// </summary>
    void CalculateTime()
    {

        if (ES2.Exists("DoneStarterPackTime_1" + mainMoney.worldName))
        {


            string oldSceneTime = GameObject.Find("GameTimer").GetComponent<TimerSingleton>().ActiveScene;

            currentDate = System.DateTime.Now;

            long temp = 0;
            if (ES2.Exists("sysString_" + oldSceneTime))
            {
                temp = Convert.ToInt64(ES2.Load<string>("sysString_" + oldSceneTime));
            }
            System.DateTime oldDate = System.DateTime.FromBinary(temp);

            System.TimeSpan difference = currentDate.Subtract(oldDate);
            int FinalAmountidle = System.Convert.ToInt32(difference.TotalSeconds); //This is in seconds

            float oldTimeEvent = ES2.Load<float>("DoneStarterPackTime_1" + mainMoney.worldName);
            float timeLeft;

            timeLeft = 0;

            //timerail deducts
            if (oldTimeEvent < difference.TotalSeconds)
            {
                timeLeft = 0;
            }
            else
            {
                timeLeft = oldTimeEvent - (float)difference.TotalSeconds;
            }
            timeEventHolder = timeLeft;
        }
    }
    void OnApplicationQuit()
    {
        if (startEventTime)
        {
            
            ES2.Save<float>(timeEventHolder, "DoneStarterPackTime_1" + mainMoney.worldName);
        }
    }

    /// <summary>
    /// On pause, saves the remaining seconds while running. On resume it recomputes them if the
    /// countdown is still running; otherwise, if both done keys exist, it starts weekend deals and
    /// shows the exploration button again.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            if (startEventTime)
            {
                
                ES2.Save<float>(timeEventHolder, "DoneStarterPackTime_1" + mainMoney.worldName);

            }
        }
        else
        {
            if (!pauseStatus)
            {
                if (startEventTime)
                {
                    CalculateTime();
                }
                else
                {
                    if (ES2.Exists("DoneStarterPack" + mainMoney.worldName) && ES2.Exists("DoneStarterPackTime_1" + mainMoney.worldName))
                    {
                        if (GameObject.Find("WeekendDealsHandler"))
                        {
                            Debug.Log("WeekendDealsHandler Start");
                            GameObject.Find("WeekendDealsHandler").GetComponent<WeekendDealsHandler>().OnStartWeekendDeal();
                        }

                        MessageDispatcher.SendMessage(this, "OnShowExplorationBtn", 0, 0.5f);


                    }

                }

            }
        }

    }

}
