/*
 * Tracks which cash upgrade cards of the current world are bought, saves that through ES2 under
 * keys that carry the world name, and drives the card UI. Work flows through MessageDispatcher.
 * OnEnable loads StatusList and asks for OnSetupCashUpgrade two seconds later. That handler
 * rebuilds GenMultipliers, fills in the cards and sends OnRestUpgradesCash. OnRestUpgrades then
 * picks the visible cards and starts OnCheckBuy, which recolours them every 0.8 seconds and
 * reports buy status. OnUpProfit buys one card, and the buy-all and easy-buy methods both buy
 * through it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using com.ootii.Messages;

public class UpGradeScript : MonoBehaviour
{

	public MoneyManager MoneyManagerObj;
	public MainGeneratorScript mainGen;

	public string[] nameString, nameUpgrade_1, nameUpgradeString_2;
	public double[] upgradeCost;
	public float[] numProfit_1;
	public Sprite[] btnIcon;
	/// <summary>
	/// Bonus totals, indexed by position in mainGen.genNames_Code, so that array must not have more
	/// than ten entries.
	/// </summary>
	public float[] GenMultipliers = new float[10];
	public GameObject[] CashUpgradeObjectPort;
	public Color availToBuy, notAvailToBuy;

	private int numStartCount, numUpgrade;
	private bool OnStartChecking, OnQuickUpgrade, OnEzUpgradeTool;
	private int[] ArrayTocheck;
	/// <summary>
	/// Card indexes that OnCheckBuy chose for buy-all. Only the first numToQuickBuy entries are
	/// valid, and ten slots match the ten cards ArrayTocheck can hold.
	/// </summary>
	private int[] ArrayToQuickBuy = new int[10];
	private int numLastCout = 10;
	private int numToQuickBuy;
	private int EzUpgradeNum;
	private Sprite EzUpgradeSprite;

	public bool hasAvailableToBuy;
	/// <summary>
	/// One flag per card, true once bought. Later loops index it by card count, so its length must
	/// match CashUpgradeObjectPort.
	/// </summary>
	public List<bool> StatusList;

	
	void OnEnable()
	{
		MessageDispatcher.AddListener("OnRestUpgradesCash",OnRestUpgrades,true);
		MessageDispatcher.AddListener("OnResetAllData",OnResetAllData,true);
		MessageDispatcher.AddListener("OnSetupCashUpgrade",OnSetupCashUpgrade,true);

		StatusList = new List<bool> ();

		// A saved list is used as is. Otherwise the list is built from the per-card
		// "CashUpgrades_" keys and saved, so later enables load it directly.
		if (ES2.Exists ("UpgradeList_" + MoneyManagerObj.worldName)) {

			StatusList = ES2.LoadList<bool> ("UpgradeList_" + MoneyManagerObj.worldName);

		} else {
			
			for (int i = 0; i < CashUpgradeObjectPort.Length; i++) {

				if (ES2.Exists ("CashUpgrades_" + nameString [i] + "-upNum:" + i + "_" + MoneyManagerObj.worldName)) {
					StatusList.Add (true);
				} else {
					StatusList.Add (false);
				}

			}

			ES2.Save (StatusList, "UpgradeList_" + MoneyManagerObj.worldName);
		}

			
		// Card and multiplier setup runs only after this two second delay, through the handler
		// registered above.
		MessageDispatcher.SendMessage(this, "OnSetupCashUpgrade",0,2f);
	}


	void OnDisable()
	{
		// Clearing the flag ends the OnCheckBuy loop when it next checks its condition.
		OnStartChecking = false;
		MessageDispatcher.RemoveListener("OnRestUpgradesCash",OnRestUpgrades,true);
		MessageDispatcher.RemoveListener("OnResetAllData",OnResetAllData,true);
		MessageDispatcher.RemoveListener("OnSetupCashUpgrade",OnSetupCashUpgrade,true);
	}


	private void OnSetupCashUpgrade(IMessage rMessage)
	{
		// Cleared first because OnLoadMultipliers only adds and an enable sets up again.
		GenMultipliers = new float[10];
		OnLoadMultipliers ();
		OnStartSetup ();
		MessageDispatcher.SendMessage(this, "OnRestUpgradesCash",0,0f);

	}


	/// <summary>
	/// Adds each bought card's numProfit_1 to the generator whose code equals its name, or to every
	/// generator when the name is "All". For example, bought cards for the same code with values 3
	/// and 2 leave that slot at 5 after a reset. Names that match no code add nothing.
	/// </summary>
	void OnLoadMultipliers()
	{
		for (int i = 0; i < StatusList.Count; i++) {

			if (StatusList [i]) {

				if (nameString [i] == "All") {

					for (int u = 0; u < mainGen.genNames_Code.Length; u++) {

						GenMultipliers [u] += numProfit_1 [i];

					}


				} else {

					for (int x = 0; x < mainGen.genNames_Code.Length; x++) {

						if (mainGen.genNames_Code[x] == nameString [i]) {
							
							GenMultipliers [x] += numProfit_1[i];
							break;

						}
						
					}

				}

			}

		}
	}


	private void OnResetAllData(IMessage rMessage)
	{
		numUpgrade = 0;
		OnStartChecking = false;

		// The key is only overwritten if it exists. When it is missing, OnStartSetup creates it
		// with zero.
		if (ES2.Exists ("TotalUpgrades")) {
			ES2.Save (numUpgrade, "TotalUpgrades");
		}

		for (int i = 0; i < CashUpgradeObjectPort.Length; i++) {

			StatusList [i] = false;

			// Old click handlers go here, and OnStartSetup adds fresh ones.
			CashUpgradeObjectPort [i].transform.Find ("ItemBtn").GetComponent<Button> ().onClick.RemoveAllListeners ();


		}

		ES2.Save (StatusList, "UpgradeList_" + MoneyManagerObj.worldName);
		GenMultipliers = new float[10];
		OnLoadMultipliers ();
		OnStartSetup ();
		MessageDispatcher.SendMessage(this, "OnRestUpgradesCash",0,0f);
	}




	/// <summary>
	/// Loads or creates the TotalUpgrades count, then sets each card's icon, texts, price and click
	/// handler. "Investor" and "All" cards take btnIcon[10], so btnIcon needs at least eleven
	/// entries. Other cards take the icon and display name of the matching generator. Without a
	/// match, the icon is left as it was and the description stays empty.
	/// </summary>
	void OnStartSetup()
	{

		//===========================================
		if (ES2.Exists ("TotalUpgrades")) {

			numUpgrade = ES2.Load<int> ("TotalUpgrades");

		} else {

			numUpgrade = 0;
			ES2.Save (numUpgrade, "TotalUpgrades");
		}

		//=====================================

		for (int i = 0; i < CashUpgradeObjectPort.Length; i++) {
			
			string tempString = "";

			if (nameString [i] == "Investor" || nameString[i] == "All") {

				CashUpgradeObjectPort [i].transform.Find ("ItemBgGrp/Icon").GetComponent<Image> ().sprite = btnIcon [10];

				if (nameString [i] == "Investor") {
					tempString = "Cat Angels Effectiveness +" + numProfit_1 [i].ToString () + "%";
				} else
				{
					tempString = "Zombie Idols x" + numProfit_1 [i].ToString ();
				}

			} else {

				for (int x = 0; x < mainGen.genNames_Code.Length; x++) {

					if (nameString [i] == mainGen.genNames_Code [x]) {
						CashUpgradeObjectPort [i].transform.Find ("ItemBgGrp/Icon").GetComponent<Image> ().sprite = mainGen.genIcons [x];
						tempString = mainGen.genNamesString [x] + " Profits x" + numProfit_1 [i];

						break;

					}

				}

			}

			nameUpgradeString_2 [i] = tempString;

			// A per-iteration copy, so each lambda keeps its own card index instead of sharing the
			// loop variable, which would hold its final value by the time a click happens.
			int tempInt = i;
			//-------------------------------------------
			CashUpgradeObjectPort [i].transform.Find ("ItemBtn").GetComponent<Button> ().onClick.RemoveAllListeners ();
			CashUpgradeObjectPort [i].transform.Find ("ItemBtn").GetComponent<Button> ().onClick.AddListener (()=>{ 
				OnUpProfit (tempInt);
			});

			if (ES2.Exists ("CashUpgrades_" + nameString [i] + "-upNum:" + i + "_" + MoneyManagerObj.worldName)) {
				numStartCount++;
			}

			CashUpgradeObjectPort [i].transform.Find ("ItemBgGrp/Title_Text").GetComponent<TextMeshProUGUI> ().text = nameUpgrade_1 [i];
			CashUpgradeObjectPort [i].transform.Find ("ItemBgGrp/Discript_Text").GetComponent<TextMeshProUGUI> ().text = nameUpgradeString_2 [i];
			CashUpgradeObjectPort [i].transform.Find ("ItemBgGrp/Amount_Text").GetComponent<TextMeshProUGUI> ().text = "$"+ MoneyManagerObj.GetStringForValue(upgradeCost [i]);

			// Every button starts in the unaffordable colour, and OnCheckBuy recolours it on its
			// first pass.
			CashUpgradeObjectPort [i].transform.Find ("ItemBtn").GetComponent<Image> ().color = notAvailToBuy;

		}

	}



	/// <summary>
	/// Hides bought cards and shows the first ten unbought ones in index order, storing them in
	/// ArrayTocheck, which is then trimmed to that count. With 15 cards where 0 and 2 are bought,
	/// cards 1 and 3 through 11 are shown and cards 12 to 14 are hidden.
	/// </summary>
	void OnRestUpgrades(IMessage rMessage)
	{
		int numCount = 0;
		ArrayTocheck = new int[10];

		for (int i = 0; i < CashUpgradeObjectPort.Length; i++) {

			if (StatusList [i]) {

				CashUpgradeObjectPort [i].SetActive (false);

			} else {

				if (numCount < 10) {

					ArrayTocheck[numCount] = i;
					numCount++;

					CashUpgradeObjectPort [i].SetActive (true);

				} else {

					CashUpgradeObjectPort [i].SetActive (false);

				}

			}

		}

		System.Array.Resize (ref ArrayTocheck, numCount);

		OnStartChecking = true;
		StartCoroutine (OnCheckBuy ());

	}


	/// <summary>
	/// On each pass it colours the checked cards by affordability and builds the buy-all set. The
	/// first checked card becomes the easy-buy candidate unless OnEzUpgradeTool is already set.
	/// That flag is set while the candidate is affordable and cleared while it is not.
	/// </summary>
	IEnumerator OnCheckBuy()
	{

		while (OnStartChecking) {

			yield return new WaitForSeconds (0.8f);

			bool OnCanBuy = false;
			double quickBuyCost = 0;

			numToQuickBuy = 0;

			for (int i = 0; i < ArrayTocheck.Length; i++) {

				int numCard = ArrayTocheck [i];

				// If ArrayTocheck is empty, EzUpgradeNum and its sprite keep their earlier values.
				if (i == 0 && !OnEzUpgradeTool) {

					EzUpgradeNum = numCard;
					EzUpgradeSprite =  CashUpgradeObjectPort [numCard].transform.Find ("ItemBgGrp/Icon").GetComponent<Image>().sprite;

				}

				if (MoneyManagerObj.totalMoney >= upgradeCost [numCard]) {

					// Keeps a running total in card order. With 100 money and costs 30, 50, 40,
					// the first two fit (80) and 40 is skipped, so numToQuickBuy is 2.
					if (MoneyManagerObj.totalMoney - (quickBuyCost + upgradeCost [numCard]) >= 0) {
						quickBuyCost += upgradeCost [numCard];
						ArrayToQuickBuy [numToQuickBuy] = numCard;
						numToQuickBuy++;
					}

					OnCanBuy = true;
					if (EzUpgradeNum == numCard) {
						OnEzUpgradeTool = true;
					}

					MessageDispatcher.SendMessage(this, "OnShowTutorial",12,0f);

					// The notify-on message goes out only while the button still has the
					// unaffordable colour, and the colour is set to availToBuy just below. So it
					// fires once per change to affordable, not on every pass.
					if (CashUpgradeObjectPort [numCard].transform.Find ("ItemBtn").GetComponent<Image> ().color == notAvailToBuy && CashUpgradeObjectPort [numCard].activeSelf) {
						MessageDispatcher.SendMessage (this, "OnTriggerMenuNotifyOn", 11, 0f);
					}

					//Tutorial
					if (GameObject.Find ("Managers/TutorialManager").GetComponent<TutorialManager> ().tutorialStats.Length > 12) {
						// hasAvailableToBuy is only ever set to true here.
						if (hasAvailableToBuy == false && GameObject.Find ("Managers/TutorialManager").GetComponent<TutorialManager> ().tutorialStats [12] == false) {
							hasAvailableToBuy = true;
						}
					}
					//=========================

					CashUpgradeObjectPort [numCard].transform.Find ("ItemBtn").GetComponent<Image> ().color = availToBuy;

				} else {

					if (EzUpgradeNum == numCard) {
						OnEzUpgradeTool = false;
					}
					CashUpgradeObjectPort [numCard].transform.Find ("ItemBtn").GetComponent<Image> ().color = notAvailToBuy;

				}
					

			}

			if (ES2.Exists ("OnShowEzBuyUpgrades_" + MoneyManagerObj.worldName)) {

				// Element 1 carries the candidate's profit value. Element 0 is overwritten just
				// below: 1 when the candidate is affordable, otherwise 0.
				double[] numBackEzBuy = new double[]{ 1, numProfit_1[EzUpgradeNum]};

				if (OnEzUpgradeTool) {
					numBackEzBuy [0] = 1;
				} else {
					numBackEzBuy [0] = 0;
				}

				MessageDispatcher.SendMessage (this, "OnChangeIconEzBuy", EzUpgradeSprite,0f);
				MessageDispatcher.SendMessage (this, "OnChangeStatusEzBuy", numBackEzBuy,0f);

			}


			// The first element flags whether at least one card fits the buy-all budget, and the
			// second is that set's total cost.
			if (numToQuickBuy >= 1) {

				double[] backNum = new double[]{ 1, quickBuyCost };

				MessageDispatcher.SendMessage (this, "OnChangeStatusBuy", backNum,0f);
				
			} else {
				double[] backNum = new double[]{ 0, quickBuyCost };

				MessageDispatcher.SendMessage (this, "OnChangeStatusBuy", backNum,0f);
			}


			if (OnCanBuy == false) {
				MessageDispatcher.SendMessage (this, "OnTriggerMenuNotifyOff", 11,0f);
			}


			// Yielding a plain value waits one frame before the loop condition is checked again.
			yield return OnStartChecking;

		}

	}


	/// <summary>
	/// The affordability check uses totalMoney, while the charge itself goes out through
	/// OnDicrementMoney. On success the card is hidden, marked bought, saved and counted. Then the
	/// bonus is applied: to every generator for "All", through OnUpgradePerBonus for "Investor",
	/// and otherwise to the matching generator. Each generator change is also announced with its
	/// own OnUpgradeMultiplier message.
	/// </summary>
	public void OnUpProfit(int numbtn)
	{
		
		if (MoneyManagerObj.totalMoney - upgradeCost [numbtn] >= 0) {

			CashUpgradeObjectPort [numbtn].SetActive (false);
			StatusList [numbtn] = true;

			ES2.Save (StatusList, "UpgradeList_" + MoneyManagerObj.worldName);
			MessageDispatcher.SendMessage(this, "OnCloseTutorial",13,0f);

			numUpgrade++;
			numStartCount++;


			// A single buy refreshes the list at once. During buy-all, the refresh waits until the
			// last counted card is bought, because it rebuilds ArrayTocheck and restarts the check
			// while the buy-all loop is still running.
			if (!OnQuickUpgrade) {

				MessageDispatcher.SendMessage(this, "PopButton",1,0f);

				MessageDispatcher.SendMessage (this, "OnRestUpgradesCash",0,0f);

			}else{

				// The last valid buy-all entry is the final card that OnBuyNumberToUpgrade passes
				// in. Reaching it clears the buy-all flag and restarts the list and the check
				// loop.
				if (ArrayToQuickBuy [numToQuickBuy - 1] == numbtn) {
					OnQuickUpgrade = false;
					MessageDispatcher.SendMessage (this, "OnRestUpgradesCash",0,0f);

				}

			}

			if (OnEzUpgradeTool) {
				OnEzUpgradeTool = false;
			}

			// The running total is saved after every successful buy.
			ES2.Save (numUpgrade, "TotalUpgrades");

			MessageDispatcher.SendMessage(this, "OnDicrementMoney",upgradeCost[numbtn],0f);


			if (nameString [numbtn] == "All") {

				for (int i = 0; i < mainGen.genNames_Code.Length; i++) {
					
					GenMultipliers [i] += numProfit_1 [numbtn];

					MessageDispatcher.SendMessage (this, "OnUpgradeMultiplier" + mainGen.genNames_Code [i], 0,0f);
				}

			} else {
				if (nameString [numbtn] == "Investor") {

					MessageDispatcher.SendMessage (this, "OnUpgradePerBonus", (double)numProfit_1 [numbtn],0f);

				}else {

					for (int i = 0; i < mainGen.genNames_Code.Length; i++) {

						if (mainGen.genNames_Code [i] == nameString [numbtn]) {
							GenMultipliers [i] += numProfit_1 [numbtn];
							break;
						}

					}

					MessageDispatcher.SendMessage (this, "OnUpgradeMultiplier" + nameString [numbtn], 0f,0f);

				}

			}

		}else {

			MessageDispatcher.SendMessage(this, "PopButton",2,0f);

		}

	}

	/// <summary>
	/// Stops the check loop first, so ArrayToQuickBuy and numToQuickBuy stay fixed while the
	/// cards that the check counted are bought.
	/// </summary>
	public void OnBuyNumberToUpgrade()
	{
		if (!OnQuickUpgrade) {

			OnStartChecking = false;
			OnQuickUpgrade = true;

			MessageDispatcher.SendMessage(this,"OnTapGA_Report","AllOnBuy_Cash",0f);
			MessageDispatcher.SendMessage (this, "OnChangeStatusBuying", 0,0f);
			MessageDispatcher.SendMessage(this, "PopButton",1,0f);

			for (int i = 0; i < numToQuickBuy; i++) {
				OnUpProfit (ArrayToQuickBuy [i]);
			}

		}


	}


	/// <summary>
	/// Buys only the easy-buy candidate, and only if the last check found it affordable. OnUpProfit
	/// then clears the flag.
	/// </summary>
	public void OnEzBuyNumberToUpgrade()
	{


		if (OnEzUpgradeTool) {
			OnUpProfit (EzUpgradeNum);
		}
	}
}
