/*
 * Drives a two-copy scrolling ticker that lists each generator's display name and formatted
 * earnings per cycle. The text is rebuilt when an "OnUpdateTickerData" message arrives and again
 * every two seconds by a coroutine. Update slides one copy left and parks the other right behind
 * it, so the strip never runs out. OnStart gates the handler and the coroutine loop, and OnDisable
 * clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using com.ootii.Messages;

public class Scroll : MonoBehaviour
{
    public MainGeneratorScript mainGen;
    public MoneyManager getMoneyUnit;
    
    public GeneratorScript[] generators;
    string[] nameString;
    string[] nameDisplayString;
    public GameObject tinkerText1port;
    public GameObject tinkerText2port;
    public int speed;
    int lastItem;
    public double adMultipliers;

    private float endPosX;
    private bool OnStart = false;
    private bool OnSwitch = false;
    private bool OnSwitch2 = false;

    void OnEnable()
    {
        // nameDisplayString is indexed by generator position, so it needs at least as many entries
        // as generators.
        nameString = mainGen.genNames_Code;
        nameDisplayString = mainGen.genNamesString;
        lastItem = 1;
        MessageDispatcher.AddListener("OnSetAdMultiplier", OnSetAdMultiplier, true);
        MessageDispatcher.AddListener("OnUpdateTickerData", OnUpdateTickerData, true);
        OnStart = true;


        // The initial refresh goes through the dispatcher with a delay argument of 1 rather than
        // building the text directly.
        MessageDispatcher.SendMessage(this, "OnUpdateTickerData", 0, 1);
        StartCoroutine(OnUpdateTextRunning());
    }



    void OnDisable()
    {
        OnStart = false;
        MessageDispatcher.RemoveListener("OnSetAdMultiplier", OnSetAdMultiplier, true);
        MessageDispatcher.RemoveListener("OnUpdateTickerData", OnUpdateTickerData, true);
    }


    /// <summary>
    /// Builds one segment per generator, shaped like "Name $X &lt;sprite name=PriceUp&gt; ", and
    /// writes the same string into both copies so they can swap roles seamlessly.
    /// </summary>
    void OnUpdateTickerData(IMessage rMessage)
    {
        string tText = "";
        if (OnStart) {
            for (int i = 0; i < generators.Length; i++)
            {
                double getEarning = generators[i].earningsPerCycle;
                string earningString = getMoneyUnit.GetStringForValue(getEarning);
                tText = tText + nameDisplayString[i] + " $" + earningString + " <sprite name=PriceUp> ";
            }

            tinkerText1port.GetComponent<TextMeshProUGUI>().text = tText;
            tinkerText2port.GetComponent<TextMeshProUGUI>().text = tText;
        }
    }


    void OnSetAdMultiplier(IMessage rMessage)
    {
        
        // Data must be a boxed double; the value is stored and the ticker is refreshed.
        adMultipliers = (double)rMessage.Data;
        MessageDispatcher.SendMessage(this,"OnUpdateTickerData",0,1);
    }

    IEnumerator OnUpdateTextRunning()
    {

        while (OnStart)
        {
            // Because the wait comes first, this loop's first rebuild happens two seconds after
            // enable.
            yield return new WaitForSeconds(2f);
            string tText = "";
            for (int i = 0; i < generators.Length;i++)
            {
                double getEarning = generators[i].earningsPerCycle;
                string earningString = getMoneyUnit.GetStringForValue(getEarning);
                tText = tText + nameDisplayString[i] +" $" + earningString +" <sprite name=PriceUp> ";
            }

            tinkerText1port.GetComponent<TextMeshProUGUI>().text = tText;
            tinkerText2port.GetComponent<TextMeshProUGUI>().text = tText;


            // Yielding a plain value waits one frame, then the loop condition is checked again.
            yield return OnStart;
        }
     
    }

    void Update()
    {
        if (tinkerText1port.activeInHierarchy)
        {
            // Both copies use the first text's preferred width, which holds because they carry
            // identical strings.
            float endPosX = tinkerText1port.GetComponent<TextMeshProUGUI>().preferredWidth;
            if (tinkerText1port.GetComponent<TextMeshProUGUI>().havePropertiesChanged)
            {
                endPosX = tinkerText1port.GetComponent<TextMeshProUGUI>().preferredWidth;
            }

            // The leader changes once a copy's distance from x = -400 exceeds the text width; at
            // width 1000, the first copy hands over once it passes x = -1400.
            if (Mathf.Abs(tinkerText1port.transform.localPosition.x + 400) > endPosX)
            {
                OnSwitch2 = true;
            }
            else if (Mathf.Abs(tinkerText2port.transform.localPosition.x + 400) > endPosX)
            {
                OnSwitch2 = false;
            }

            if (!OnSwitch2)
            {
                // move ticker1
                float tickerText1_posX = tinkerText1port.transform.localPosition.x - Time.deltaTime * speed;
                // At speed 100 and a 0.02-second frame, the leader moves 2 units left.
                tinkerText1port.transform.localPosition = new Vector3(tickerText1_posX, tinkerText1port.transform.localPosition.y, tinkerText1port.transform.localPosition.z);

                // The follower is re-placed every frame at one text width plus a 10-unit gap
                // behind the leader, so the two never drift apart.
                float tickerText2_posX = tinkerText1port.transform.localPosition.x + endPosX + 10;
                tinkerText2port.transform.localPosition = new Vector3(tickerText2_posX, tinkerText2port.transform.localPosition.y, tinkerText2port.transform.localPosition.z);
            }
            else
            {

                // move ticker2
                float tickerText2_posX = tinkerText2port.transform.localPosition.x - Time.deltaTime * speed;
                tinkerText2port.transform.localPosition = new Vector3(tickerText2_posX, tinkerText2port.transform.localPosition.y, tinkerText2port.transform.localPosition.z);

                float tickerText1_posX = tinkerText2port.transform.localPosition.x + endPosX + 10;
                tinkerText1port.transform.localPosition = new Vector3(tickerText1_posX, tinkerText1port.transform.localPosition.y, tinkerText1port.transform.localPosition.z);
            }
        }
    }
}
