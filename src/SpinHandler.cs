/*
 * Runs a timed multiplier reward driven by a spinning wheel, keeping a separate multiplier and
 * countdown for each scene. On enable it hides and wires the panels, labels each wheel slot from
 * the parallel Rewards, giveRewards and rewardIcons arrays, and loads the saved multiplier and
 * remaining seconds from ES2. A spin result arrives as an "OnSpinnerGiveReward" message carrying a
 * slot index: a Multiplier slot sets the multiplier and starts the countdown, while Chips and
 * TimeWarp slots send one-off grant messages and show a result page. Update ticks the countdown
 * and, at zero, clears the multiplier, saves zeros and may offer another spin. Disable, pause and
 * quit save the remaining seconds, and CalculateTime later subtracts the real time elapsed since a
 * stored timestamp.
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

public class SpinHandler : MonoBehaviour
{
    public GameObject[] SpinWheelPanel;//Main GameObject
    public GameObject[] wheelObj;//wheel
    public GameObject[] freespinBtn;
    public GameObject[] spinAgainPopup;
    /// <summary>
    /// Reward kind per wheel slot: index i matches the wheel's i-th child, giveRewards[i] and
    /// givetimeEvent[i], so each wheel needs no more children than this array has entries. A slot
    /// whose kind matches no branch in OnEnable keeps only its icon child visible, with the sprite
    /// it already had.
    /// </summary>
    public string[] Rewards;
    /// <summary>
    /// Amount per slot, read as the multiplier factor, the diamond count or the time-warp hours
    /// according to Rewards at the same index.
    /// </summary>
    public double[] giveRewards;
    /// <summary>
    /// Indexed by kind: 0 for multiplier, 1 for diamonds, 2 for time-warp.
    /// </summary>
    public Sprite[] rewardIcons;
    /// <summary>
    /// Active multiplier, 0 when none is running; saved under "SpinMultiplier" plus the scene name.
    /// </summary>
    public double TotalMultiplier = 0;
    /// <summary>
    /// Countdown length in seconds for each slot; only Multiplier slots read it.
    /// </summary>
    public float[] givetimeEvent;
    
    /// <summary>
    /// Seconds left on the multiplier countdown, shown as hh:mm:ss and saved under
    /// "SpinMultiplierTime" plus the scene name.
    /// </summary>
    public float timeEventHolder = 0;

    /// <summary>
    /// Update decrements timeEventHolder only while this is true.
    /// </summary>
    public bool startSpinner;

    /// <summary>
    /// Set by OnShowSpinner and cleared by OnCloseSpinner.
    /// </summary>
    public bool activePopup;

    bool canSpin = false;

    /// <summary>
    /// Set in OnEnable from the saved tutorial flags; OnCheckforSpinAgain offers a new spin only
    /// once this is true.
    /// </summary>
    bool hasDoneTutorial = false;

    bool spinAgain = false;

    /// <summary>
    /// When true, OnCheckforSpinAgain skips one offer and then clears the flag.
    /// </summary>
    bool IsSuspend = false;

    private System.DateTime currentDate;
    private System.DateTime oldDate;
    

    void OnEnable()
    {
        // Draws the timer from the in-memory value before the saved one is loaded;
        // OnUpdateTotalMultiplier redraws it after loading.
        UpdateTime();
        spinAgain = false;
        for (int i = 0; i < spinAgainPopup.Length; i++)
        {
            spinAgainPopup[i].SetActive(false);
        }
        for (int i = 0; i < SpinWheelPanel.Length; i++)
        {
            SpinWheelPanel[i].SetActive(false);
            // Listeners are added on every enable; OnDisable calls RemoveAllListeners on both
            // buttons, so repeated enable/disable cycles do not stack handlers.
            SpinWheelPanel[i].transform.GetChild(0).Find("ExitBtn").GetComponent<Button>().onClick.AddListener(OnCloseSpinner);
            // The panel's first child is expected to hold the normal view at index 5 and the
            // reward result view, which contains okaybtn, at index 6; these positions must be kept
            // when the prefab changes.
            SpinWheelPanel[i].transform.GetChild(0).GetChild(5).gameObject.SetActive(true);
            SpinWheelPanel[i].transform.GetChild(0).GetChild(6).Find("okaybtn").GetComponent<Button>().onClick.AddListener(OnGreatButton);
            SpinWheelPanel[i].transform.GetChild(0).GetChild(6).gameObject.SetActive(false);
        }

        if (ES2.Exists("SpinMultiplierTime" + Application.loadedLevelName))
        {
            timeEventHolder = ES2.Load<float>("SpinMultiplierTime" + Application.loadedLevelName);
        }
        if (ES2.Exists("SpinMultiplier" + Application.loadedLevelName))
        {
            TotalMultiplier = ES2.Load<double>("SpinMultiplier" + Application.loadedLevelName);
        }
        else
        {
            // First visit to this scene: stores the default so CalculateTime's later load of this
            // key finds a value.
            ES2.Save<double>(TotalMultiplier, "SpinMultiplier" + Application.loadedLevelName);
        }
        OnUpdateTotalMultiplier();

        MessageDispatcher.AddListener("OnSpinnerGiveReward", OnSpinnerGiveReward, true);
        MessageDispatcher.AddListener("OnStartSpinBtn", OnStartSpinBtn, true);
        MessageDispatcher.AddListener("OnWatchAndSpinAddTime", OnWatchAndSpinAddTime, true);

        for (int j = 0; j < wheelObj.Length; j++)
        {
            // Each slot has four children by index: 0 time-warp label, 1 multiplier label, 2
            // diamond label, 3 icon. All labels are hidden and the icon shown, then the branch for
            // the slot's kind turns on its own label. Example: Rewards[i] "Chips" with
            // giveRewards[i] 50 shows "50 Diamond" beside rewardIcons[1].
            var count = wheelObj[j].transform.childCount;
            for (int i = 0; i < count; i++)
            {
                wheelObj[j].transform.GetChild(i).GetChild(0).gameObject.SetActive(false);
                wheelObj[j].transform.GetChild(i).GetChild(1).gameObject.SetActive(false);
                wheelObj[j].transform.GetChild(i).GetChild(2).gameObject.SetActive(false);

                wheelObj[j].transform.GetChild(i).GetChild(3).gameObject.SetActive(true);

                if (Rewards[i] == "Multiplier")
                {
                    wheelObj[j].transform.GetChild(i).GetChild(1).gameObject.SetActive(true);
                    wheelObj[j].transform.GetChild(i).GetChild(1).GetComponent<TextMeshProUGUI>().text = "x" + giveRewards[i].ToString();

                    wheelObj[j].transform.GetChild(i).GetChild(3).GetComponent<Image>().sprite = rewardIcons[0];
                    // Multiplier slots hide the icon again, so only the "x" text shows.
                    wheelObj[j].transform.GetChild(i).GetChild(3).gameObject.SetActive(false);

                }
                else if (Rewards[i] == "Chips")
                {
                    wheelObj[j].transform.GetChild(i).GetChild(2).gameObject.SetActive(true);
                    wheelObj[j].transform.GetChild(i).GetChild(2).GetComponent<TextMeshProUGUI>().text = giveRewards[i].ToString() + " Diamond";

                    wheelObj[j].transform.GetChild(i).GetChild(3).GetComponent<Image>().sprite = rewardIcons[1];
                }
                else if (Rewards[i] == "TimeWarp")
                {
                    wheelObj[j].transform.GetChild(i).GetChild(0).gameObject.SetActive(true);
                    wheelObj[j].transform.GetChild(i).GetChild(0).GetComponent<TextMeshProUGUI>().text = giveRewards[i].ToString() + " Hours Time-Warp";

                    wheelObj[j].transform.GetChild(i).GetChild(3).GetComponent<Image>().sprite = rewardIcons[2];
                }
            }
        }
        // The coroutine waits one second, so Update runs on the values loaded here until it
        // finishes.
        StartCoroutine(CalculateTime());

        if (ES2.Exists("TotalTutorial"))
        {
            // Requires the saved array to have at least twelve entries. Any one of flags 8 to 11
            // reveals the free-spin button through a delayed "OnStartSpinBtn" message and allows
            // spin-again offers.
            var tempTutorialStats = ES2.LoadArray<bool>("TotalTutorial");
            if (tempTutorialStats[9] || tempTutorialStats[8] || tempTutorialStats[10] || tempTutorialStats[11])
            {
                hasDoneTutorial = true;
                MessageDispatcher.SendMessage(this, "OnStartSpinBtn", 0, 0.5f);
            }
        }

    }
    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnSpinnerGiveReward", OnSpinnerGiveReward, true);
        MessageDispatcher.RemoveListener("OnStartSpinBtn", OnStartSpinBtn, true);
        MessageDispatcher.RemoveListener("OnWatchAndSpinAddTime", OnWatchAndSpinAddTime, true);

        for (int i = 0; i < SpinWheelPanel.Length; i++)
        {
            // Unity's object truth test skips panels that have already been destroyed during
            // teardown.
            if (SpinWheelPanel[i])
                if (SpinWheelPanel[i].transform.GetChild(0).Find("ExitBtn"))
                {
                    SpinWheelPanel[i].transform.GetChild(0).Find("ExitBtn").GetComponent<Button>().onClick.RemoveAllListeners();
                    SpinWheelPanel[i].transform.GetChild(0).GetChild(6).Find("okaybtn").GetComponent<Button>().onClick.RemoveAllListeners();
                }
        }

        // A countdown that has already finished saved zero in Update, so only a running one is
        // saved here.
        if (startSpinner)
        {
            ES2.Save<float>(timeEventHolder, "SpinMultiplierTime" + Application.loadedLevelName);
        }
    }
    private void OnWatchAndSpinAddTime(IMessage rMessage)
    {
        // Adds 14400 seconds (four hours) and saves at once; it does not set startSpinner itself.
        timeEventHolder += 60 * 60 * 4;
        ES2.Save<float>(timeEventHolder, "SpinMultiplierTime" + Application.loadedLevelName);
    }

    public void OnClosePopupSpinAgain()
    {
        spinAgain = false;
        for (int i = 0; i < spinAgainPopup.Length; i++)
        {
            spinAgainPopup[i].SetActive(false);
        }
    }

    public void OnCheckforSpinAgain()
    {
        // Offers a spin only when the countdown is over, the tutorial condition holds, no
        // suspension is pending and SpinnerDG reports it cannot spin.
        if (timeEventHolder <= 0 && hasDoneTutorial && !IsSuspend && !gameObject.GetComponent<SpinnerDG>().canSpin)
        {
            spinAgain = true;
            for (int i = 0; i < spinAgainPopup.Length; i++)
            {
                spinAgainPopup[i].SetActive(true);
            }

            
            OnShowSpinner();
        }

        // Cleared after the check either way, so a suspension blocks exactly one offer.
        if (IsSuspend)
        {
            IsSuspend = false;
        }

    }

    private void UpdateTime()
    {
        TimeSpan TimerEventSpan = System.TimeSpan.FromSeconds(timeEventHolder);
        for (int i = 0; i < freespinBtn.Length; i++)
        {
            // TotalHours is cast to int, so durations past a day keep counting hours: 93784
            // seconds shows "26:03:04". The free-spin buttons show "Spin Now!" at zero or below,
            // while the panel timer below always shows digits.
            var tempTime = ((int)TimerEventSpan.TotalHours).ToString("d2") + ":" + TimerEventSpan.Minutes.ToString("d2") + ":" + TimerEventSpan.Seconds.ToString("d2");
            if (timeEventHolder <= 0)
            {
                tempTime = "Spin Now!";
            }
            freespinBtn[i].GetComponentInChildren<TextMeshProUGUI>().text = tempTime;
        }
        for (int i = 0; i < SpinWheelPanel.Length; i++)
        {
            SpinWheelPanel[i].transform.GetChild(0).Find("DefaultPanel/Time-x/Time").GetComponent<TextMeshProUGUI>().text = ((int)TimerEventSpan.TotalHours).ToString("d2") + ":" + TimerEventSpan.Minutes.ToString("d2") + ":" + TimerEventSpan.Seconds.ToString("d2");
        }
    }
    
    private void OnUpdateTotalMultiplier()
    {
        for (int i = 0; i < SpinWheelPanel.Length; i++)
        {
            SpinWheelPanel[i].transform.GetChild(0).Find("DefaultPanel/Time-x/Multiplier").GetComponent<TextMeshProUGUI>().text = "x" + TotalMultiplier.ToString();
        }
        // Also schedules "OnSpinnerUpdate_" one second later and redraws the timer.
        MessageDispatcher.SendMessage(this, "OnSpinnerUpdate_", 0, 1f);
        UpdateTime();
    }

    /// <summary>
    /// Restores the countdown after time away. It takes the scene name from the TimerSingleton on
    /// "GameTimer", loads the timestamp stored under "sysString_" plus that name, and subtracts it
    /// from now. It works from the saved remaining seconds, not from timeEventHolder, so a save
    /// must happen first, which disable, pause and quit do while the countdown runs. Example: 3600
    /// seconds saved and 1000 elapsed leaves 2600 and resumes the countdown.
    /// </summary>
    IEnumerator CalculateTime()
    {
        yield return new WaitForSeconds(1);

        string oldSceneTime = GameObject.Find("GameTimer").GetComponent<TimerSingleton>().ActiveScene;

        if (ES2.Exists("SpinMultiplierTime" + Application.loadedLevelName) && ES2.Exists("sysString_" + oldSceneTime))
        {
            currentDate = System.DateTime.Now;

            long temp = 0;
            if (ES2.Exists("sysString_" + oldSceneTime))
            {
                // The timestamp is stored as a string holding a DateTime binary value, parsed with
                // Convert.ToInt64 and DateTime.FromBinary.
                temp = Convert.ToInt64(ES2.Load<string>("sysString_" + oldSceneTime));
            }
            System.DateTime oldDate = System.DateTime.FromBinary(temp);

            System.TimeSpan difference = currentDate.Subtract(oldDate);

            int timeIdle = System.Convert.ToInt32(difference.TotalSeconds);

            float oldTimeEvent = ES2.Load<float>("SpinMultiplierTime" + Application.loadedLevelName);
            float timeLeft;

            timeLeft = 0;

            TotalMultiplier = ES2.Load<double>("SpinMultiplier" + Application.loadedLevelName);

            //timerail deducts
            if (oldTimeEvent < difference.TotalSeconds)
            {
                timeLeft = 0;
                // Expired while away: the multiplier and timer are reset and saved as zeros.
                TotalMultiplier = 0;
                timeEventHolder = 0;

                ES2.Save<double>(TotalMultiplier, "SpinMultiplier" + Application.loadedLevelName);
                ES2.Save<float>(timeEventHolder, "SpinMultiplierTime" + Application.loadedLevelName);

                startSpinner = false;
            }
            else
            {
                timeLeft = oldTimeEvent - (float)difference.TotalSeconds;

                startSpinner = true;
            }
            timeEventHolder = timeLeft;

            OnUpdateTotalMultiplier();

            UpdateTime();

        }
    }

    private void OnCloseSpinner()
    {
        activePopup = false;
        OnClosePopupSpinAgain();
        MessageDispatcher.SendMessage(this, "OnTapGA_Report", "OnCloseSpinnerPopup", 0);
        for (int i = 0; i < SpinWheelPanel.Length; i++)
        {
            SpinWheelPanel[i].SetActive(false);
        }

        // Schedules "OnShowRestorDataPopup" on each close for as long as that key is missing.
        if (!ES2.Exists("OnShowRestorDataPopup"))
        {
            MessageDispatcher.SendMessage(this, "OnShowRestorDataPopup", 0, 0.5f);
        }
        
        if (ES2.Exists("SpinTutorialAgain"))
        {
            MessageDispatcher.SendMessage(this, "OnCloseSkipSideTutorial", 0);
        }
    }

    /// <summary>
    /// Sends analytics and tutorial step messages, asks SpinnerDG to check ads when it cannot spin,
    /// and then opens every panel on its normal view.
    /// </summary>
    public void OnShowSpinner()
    {
        activePopup = true;

        MessageDispatcher.SendMessage(this, "OnTapGA_Report", "OnShowSpinnerPopup", 0);

        string[] tempStringTap = { "Spinner", "PressFreeSprinButton" };
        MessageDispatcher.SendMessage(this, "OnGA_Report_New", tempStringTap, 0);

        MessageDispatcher.SendMessage(this, "OnCloseTutorial", 9 );
        MessageDispatcher.SendMessage(this, "OnShowTutorial", 10 );
        
       

        if (!gameObject.GetComponent<SpinnerDG>().canSpin)
        {
            gameObject.GetComponent<SpinnerDG>().OnCheckForAds();
        }
        
        for (int i = 0; i < SpinWheelPanel.Length; i++)
        {
            SpinWheelPanel[i].SetActive(true);
            SpinWheelPanel[i].transform.GetChild(0).GetChild(5).gameObject.SetActive(true);
            SpinWheelPanel[i].transform.GetChild(0).GetChild(6).gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Wired to okaybtn on the result view, so it returns the panel to its normal view.
    /// </summary>
    public void OnGreatButton()
    {
        OnShowSpinner();
    }

    /// <summary>
    /// Arrives from OnEnable half a second after enable when the tutorial flags allow; shows the
    /// free-spin buttons and asks for tutorial step 9.
    /// </summary>
    private void OnStartSpinBtn(IMessage rMessage)
    {
        MessageDispatcher.SendMessage(this, "OnShowTutorial", 9, 0.5f);

        for (int i = 0; i < freespinBtn.Length; i++)
        {
            freespinBtn[i].SetActive(true);
        }
    }

    private void OnSpinnerGiveReward(IMessage rMessage)
    {
        // Data must be a boxed int slot index, otherwise the cast throws.
        int numReward = (int)rMessage.Data;

        if (Rewards[numReward] == "Multiplier")
        {
            // The new value replaces any running multiplier rather than adding to it, and the
            // timer restarts from this slot's length. Example: giveRewards 2 and givetimeEvent
            // 1800 give x2 for thirty minutes, with the panel kept on its normal view.
            TotalMultiplier = giveRewards[numReward];
            ES2.Save<double>(TotalMultiplier, "SpinMultiplier" + Application.loadedLevelName);
            OnUpdateMultiplierText();
            
            timeEventHolder = givetimeEvent[numReward];
            ES2.Save<float>(timeEventHolder, "SpinMultiplierTime" + Application.loadedLevelName);

            startSpinner = true;
            
            for (int i = 0; i < SpinWheelPanel.Length; i++)
            {
                SpinWheelPanel[i].SetActive(true);
                SpinWheelPanel[i].transform.GetChild(0).GetChild(5).gameObject.SetActive(true);
                SpinWheelPanel[i].transform.GetChild(0).GetChild(6).gameObject.SetActive(false);
            }
            string[] tempString = { "Spinner", "x" + giveRewards[numReward] + "_Multiplier" };
            MessageDispatcher.SendMessage(this, "OnGA_Report_New", tempString, 0f);

            MessageDispatcher.SendMessage(this, "OnSpinnerUpdate_", 0, 1f);

        }
        else if (Rewards[numReward] == "Cash")
        {
        }
        else if (Rewards[numReward] == "Chips" || Rewards[numReward] == "TimeWarp")
        {
            Sprite rewardicon = rewardIcons[1];
            string rewardText = "";

            if (Rewards[numReward] == "Chips")
            {
                rewardicon = rewardIcons[1];
                rewardText = giveRewards[numReward].ToString() + " Diamond";
                MessageDispatcher.SendMessage(this, "OnIncrementGold", giveRewards[numReward], 0f);

                string[] tempString = { "Spinner", giveRewards[numReward] + "_Diamond" };
                MessageDispatcher.SendMessage(this, "OnGA_Report_New", tempString, 0);
            }
            else if (Rewards[numReward] == "TimeWarp")
            {
                rewardicon = rewardIcons[2];
                rewardText = giveRewards[numReward].ToString() + " Hours Time-Warp";

                // The hours are cast to int, so a fractional amount is truncated.
                MessageDispatcher.SendMessage(this, "OnDealsTimeWarpInHour", (int)giveRewards[numReward], 0f);

                string[] tempString = { "Spinner", giveRewards[numReward] + "Hours_TimeWarp" };
                MessageDispatcher.SendMessage(this, "OnGA_Report_New", tempString, 0f);
            }

            // Diamond and time-warp wins switch the panel to the result view with the matching
            // icon and text.
            for (int i = 0; i < SpinWheelPanel.Length; i++)
            {
                SpinWheelPanel[i].SetActive(true);
                SpinWheelPanel[i].transform.GetChild(0).GetChild(5).gameObject.SetActive(false);
                SpinWheelPanel[i].transform.GetChild(0).GetChild(6).gameObject.SetActive(true);
                SpinWheelPanel[i].transform.GetChild(0).GetChild(6).Find("RewardIcon").GetComponent<Image>().sprite = rewardicon;
                SpinWheelPanel[i].transform.GetChild(0).GetChild(6).Find("RewardText").GetComponent<TextMeshProUGUI>().text = rewardText;
            }
        }
        // Sent for every index, including "Cash", which has no other effect.
        MessageDispatcher.SendMessage(this, "OnRefreshGeneratorMoney", 0);
    }

    /// <summary>
    /// Runs the countdown each frame and redraws both timer displays. In the frame it crosses zero
    /// it saves zeros, starts the weekend deal if that handler exists, then notifies SpinnerDG,
    /// refreshes the multiplier label and may offer a new spin. The final block runs only in that
    /// frame, because the outer test needs startSpinner true on entry.
    /// </summary>
    void Update()
    {
        if (startSpinner)
        {
            timeEventHolder -= Time.deltaTime;

            if (timeEventHolder <= 0)
            {
                startSpinner = false;
                
                TotalMultiplier = 0;

                ES2.Save<float>(0, "SpinMultiplierTime" + Application.loadedLevelName);
                ES2.Save<double>(TotalMultiplier, "SpinMultiplier" + Application.loadedLevelName);

                if (GameObject.Find("WeekendDealsHandler"))
                {
                    GameObject.Find("WeekendDealsHandler").GetComponent<WeekendDealsHandler>().OnStartWeekendDeal();
                }
                
                // Clears the negative overshoot so the displays read 00:00:00.
                timeEventHolder = 0;
            }

            TimeSpan TimerEventSpan = System.TimeSpan.FromSeconds(timeEventHolder);
            for (int i = 0; i < SpinWheelPanel.Length; i++)
            {
                SpinWheelPanel[i].transform.GetChild(0).Find("DefaultPanel/Time-x/Time").GetComponent<TextMeshProUGUI>().text = ((int)TimerEventSpan.TotalHours).ToString("d2") + ":" + TimerEventSpan.Minutes.ToString("d2") + ":" + TimerEventSpan.Seconds.ToString("d2");
            }

            for (int i = 0; i < freespinBtn.Length; i++)
            {
                freespinBtn[i].GetComponentInChildren<TextMeshProUGUI>().text = ((int)TimerEventSpan.TotalHours).ToString("d2") + ":" + TimerEventSpan.Minutes.ToString("d2") + ":" + TimerEventSpan.Seconds.ToString("d2");
            }
            if (!startSpinner)
            {
                gameObject.GetComponent<SpinnerDG>().OnDoneTime();
                OnUpdateTotalMultiplier();
                OnCheckforSpinAgain();
            }
        }
    }

    private void OnUpdateMultiplierText()
    {
        for (int i = 0; i < SpinWheelPanel.Length; i++)
        {
            SpinWheelPanel[i].transform.GetChild(0).Find("DefaultPanel/Time-x/Multiplier").GetComponent<TextMeshProUGUI>().text = "x" + TotalMultiplier.ToString();
        }
    }

    void OnApplicationQuit()
    {
        if (startSpinner)
        {
            ES2.Save<float>(timeEventHolder, "SpinMultiplierTime" + Application.loadedLevelName);
        }
    }
    /// <summary>
    /// Saves the remaining seconds on pause, and on resume recomputes them from the timestamp only
    /// if the countdown is still running.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            if (startSpinner)
            {
                ES2.Save<float>(timeEventHolder, "SpinMultiplierTime" + Application.loadedLevelName);
            }
        }
        else
        {
            if (!pauseStatus)
            {
                if (startSpinner)
                {
                    StartCoroutine(CalculateTime());
                }
            }
        }
    }
}
