// The scene, built as the engine would load it: the objects that src/ looks up, with their
// components, inspector values and button bindings. Art is missing: every sprite is blank.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static class Scene
{
    /// <summary>
    /// These are the objects made with no parent, in creation order. Find matches a first path word
    /// against them, and where two share a name it takes the earlier one.
    /// </summary>
    public static List<GameObject> roots = new List<GameObject>();

    public static void Build()
    {
        // Clearing first keeps a second Build from leaving old roots reachable by name.
        roots.Clear();
        GameObject prefabs = Make("Prefabs", null);
        // The Prefabs root is inactive, so Cash and Bonus are templates; Find still reaches them
        // through roots, for example "Prefabs/Cash".
        prefabs.SetActive(false);
        GameObject cash = Make("Cash", prefabs);
        cash.tag = "DropCash";
        cash.AddComponent<Image>();
        cash.AddComponent<CoinScript>();
        GameObject bonus = Make("Bonus", prefabs);
        bonus.AddComponent<RecycleGameObject>();
        bonus.AddComponent<ParticleSystem>();
        TmproAnimBonus rise = bonus.AddComponent<TmproAnimBonus>();
        rise.moveDis = 100;
        rise.timeMove = 1;

        GameObject managers = Make("Managers", null);
        MoneyManager money = Add<MoneyManager>("MoneyManager", managers);
        money.worldName = "Earth";
        money.totalMoney = 1000;
        TutorialManager tutorial = Add<TutorialManager>("TutorialManager", managers);
        // Fourteen steps, matching TutorialManager's 14 flags; a step index from a message must
        // fall within 0 to 13.
        tutorial.tutorialObj = new GameObject[14];
        for (int i = 0; i < 14; i++)
        {
            tutorial.tutorialObj[i] = Make("Tutorial" + i, tutorial.gameObject);
            // Every step starts hidden, and OnShowTutorial shows it.
            tutorial.tutorialObj[i].SetActive(false);
        }
        Add<AdManagerScript>("AdManager", managers);

        GameObject timer = Make("GameTimer", null);
        timer.AddComponent<TimerSingleton>();
        timer.AddComponent<IAP_Script>().storePrices = new[] { "$0.99", "$1.99", "$4.99", "$9.99", "$19.99", "$49.99", "$99.99", "$2.99" };
        ShopManager shop = Add<ShopManager>("ShopManager", null);
        shop.ShopSpaceObj = Make("ShopSpace", shop.gameObject);
        WeekendDealsHandler deals = Add<WeekendDealsHandler>("WeekendDealsHandler", null);
        deals.dealBtn = Make("DealBtn", deals.gameObject);
        // The deal button stays hidden until OnStartWeekendDeal.
        deals.dealBtn.SetActive(false);

        MainGeneratorScript mainGen = Add<MainGeneratorScript>("Generators", null);
        // genNames_Code, genNamesString and genIcons are read by the same index: index 0 is
        // "Farm", "Cat Farm" and the sprite GenIcon0.
        mainGen.genNames_Code = new[] { "Farm", "Mine", "Factory" };
        mainGen.genNamesString = new[] { "Cat Farm", "Gold Mine", "Toy Factory" };
        mainGen.genIcons = Blanks("GenIcon", 3);
        // Gen0 earns 10 a cycle, Gen1 1500 and Gen2 2000000, by the same index as the names above.
        double[] earnings = { 10, 1500, 2000000 };
        GeneratorScript[] generators = new GeneratorScript[3];
        UnlockSript[] unlocks = new UnlockSript[3];
        for (int i = 0; i < 3; i++)
        {
            generators[i] = Add<GeneratorScript>("Gen" + i, mainGen.gameObject);
            generators[i].earningsPerCycle = earnings[i];
            // Each generator's UnlockSript is kept in unlocks, which UnlockManager gets as
            // allUnlock further down.
            unlocks[i] = generators[i].gameObject.AddComponent<UnlockSript>();
            unlocks[i].numLevels = new[] { 25, 50, 100 };
            Make("GeneratorBaseGrp", generators[i].gameObject).AddComponent<Image>();
        }

        UpGradeScript upgrades = Add<UpGradeScript>("Upgrades", null);
        upgrades.MoneyManagerObj = money;
        upgrades.mainGen = mainGen;
        // These arrays are read by upgrade index 0 to 4: upgrade 0 is "Farm", "Fresh Hay", costing
        // 100, with numProfit_1 of 2; nameUpgradeString_2 holds five nulls.
        upgrades.nameString = new[] { "Farm", "Mine", "All", "Investor", "Factory" };
        upgrades.nameUpgrade_1 = new[] { "Fresh Hay", "Sharp Picks", "Good Vibes", "Angel Fund", "Robot Arms" };
        upgrades.nameUpgradeString_2 = new string[5];
        upgrades.upgradeCost = new double[] { 100, 300, 500, 800, 5000 };
        upgrades.numProfit_1 = new float[] { 2, 3, 2, 10, 3 };
        upgrades.btnIcon = Blanks("UpgradeIcon", 11);
        upgrades.availToBuy = new Color(0, 1, 0);
        upgrades.notAvailToBuy = new Color(0.5f, 0.5f, 0.5f);
        upgrades.CashUpgradeObjectPort = new GameObject[5];
        // One card per upgrade index. Each card holds ItemBtn, then ItemBgGrp with Icon,
        // Title_Text, Discript_Text and Amount_Text, and the array keeps the card roots.
        for (int i = 0; i < 5; i++)
        {
            GameObject card = Make("Card" + i, upgrades.gameObject);
            Btn("ItemBtn", card, null);
            GameObject group = Make("ItemBgGrp", card);
            Make("Icon", group).AddComponent<Image>();
            Text("Title_Text", group);
            Text("Discript_Text", group);
            Text("Amount_Text", group);
            upgrades.CashUpgradeObjectPort[i] = card;
        }

        QuickBuyManager quickBuy = Add<QuickBuyManager>("QuickBuy", null);
        quickBuy.mainMoney = money;
        quickBuy.ColorAvail = upgrades.availToBuy;
        quickBuy.ColorNotAvail = upgrades.notAvailToBuy;
        GameObject quickBtn = Make("QuickBuyBtn", quickBuy.gameObject);
        GameObject label = Make("Label", quickBtn);
        Text("Title", label).text = "Buy all";
        Make("Icon", label);
        Text("Sign", label).text = "$";
        Text("Amount", label);
        // The buy button calls upgrades.OnBuyNumberToUpgrade; the other texts above get no
        // listener.
        Btn("BuyBtn", quickBtn, upgrades.OnBuyNumberToUpgrade);
        quickBuy.quickBuyBtn = new[] { quickBtn };
        // An empty array rather than null, so a loop over it just does nothing.
        quickBuy.quickBuyBtn_Angle = new GameObject[0];

        Scroll ticker = Add<Scroll>("Ticker", null);
        ticker.mainGen = mainGen;
        ticker.getMoneyUnit = money;
        ticker.generators = generators;
        ticker.tinkerText1port = Text("Text1", ticker.gameObject).gameObject;
        ticker.tinkerText2port = Text("Text2", ticker.gameObject).gameObject;
        ticker.speed = 100;

        // SpinHandler reads the panel's content by index: 5 is the wheel, 6 the reward panel.
        SpinHandler spin = Add<SpinHandler>("Spinner", null);
        SpinnerDG spinner = spin.gameObject.AddComponent<SpinnerDG>();
        GameObject panel = Make("SpinPanel", spin.gameObject);
        GameObject content = Make("Content", panel);
        // DefaultPanel is made first, inside this call, so Content's children come out as 0
        // DefaultPanel, 1 ExitBtn, 2 Title, 3 Pointer, 4 Frame, 5 WheelGrp and 6 RewardPanel;
        // reordering these lines moves the indexes SpinHandler reads.
        GameObject times = Make("Time-x", Make("DefaultPanel", content));
        Text("Time", times);
        Text("Multiplier", times);
        Btn("ExitBtn", content, null);
        Make("Title", content);
        Make("Pointer", content);
        Make("Frame", content);
        GameObject wheelGroup = Make("WheelGrp", content);
        // SpinnerDG counts the wheel's children as its slots. The spin button sits beside the
        // wheel under WheelGrp, so only the slots made below are counted.
        spinner.wheel = Make("Wheel", wheelGroup);
        spinner.spinBtn = Btn("SpinBtn", wheelGroup, spinner.OnSpin);
        Text("Text", spinner.spinBtn.gameObject).text = "Spin";
        GameObject reward = Make("RewardPanel", content);
        Btn("okaybtn", reward, null);
        Make("RewardIcon", reward).AddComponent<Image>();
        Text("RewardText", reward);
        // Rewards, giveRewards and givetimeEvent are read by the same slot index: slot 3 pairs
        // "Multiplier" with 3 and 7200.
        spin.Rewards = new[] { "Multiplier", "Chips", "TimeWarp", "Multiplier" };
        spin.giveRewards = new double[] { 2, 10, 2, 3 };
        spin.givetimeEvent = new float[] { 3600, 0, 0, 7200 };
        spin.rewardIcons = Blanks("SpinReward", 3);
        // There is one wheel slot per reward, so the wheel has 4 children and SpinnerDG's random
        // slot, 0 to 3, indexes Rewards.
        for (int i = 0; i < spin.Rewards.Length; i++)
        {
            // Each slot's children are, in order, TimeWarpText, MultiplierText, ChipsText and
            // Icon.
            GameObject slot = Make("Slot" + i, spinner.wheel);
            Text("TimeWarpText", slot);
            Text("MultiplierText", slot);
            Text("ChipsText", slot);
            Make("Icon", slot).AddComponent<Image>();
        }
        spin.SpinWheelPanel = new[] { panel };
        spin.wheelObj = new[] { spinner.wheel };
        // The free spin button starts hidden and opens the spinner through OnShowSpinner.
        GameObject freeSpin = Btn("FreeSpinBtn", spin.gameObject, spin.OnShowSpinner).gameObject;
        Text("Text", freeSpin);
        freeSpin.SetActive(false);
        spin.freespinBtn = new[] { freeSpin };
        GameObject again = Make("SpinAgainPopup", spin.gameObject);
        Btn("CloseBtn", again, spin.OnClosePopupSpinAgain);
        spin.spinAgainPopup = new[] { again };

        StartPackScript pack = Add<StartPackScript>("StarterPack", null);
        pack.mainMoney = money;
        pack.timeEvent = 300;
        GameObject popup = Make("PackPopup", pack.gameObject);
        pack.MoneyStrings = new[] { Text("MoneyText", popup).gameObject };
        pack.TimerString = new[] { Text("TimerText", popup).gameObject };
        Btn("CloseBtn", popup, pack.OnClosePackPopup);
        // The argument tells OnShowPackPopup where the popup was opened from: "Button" here, and
        // "Shop" for the shop button below.
        GameObject packBtn = Btn("PackBtn", pack.gameObject, () => pack.OnShowPackPopup("Button")).gameObject;
        pack.TimerStringBtn = new[] { Text("TimerText", packBtn).gameObject };
        pack.PackPopup = new[] { popup };
        pack.starterPackBtns = new[] { packBtn };
        pack.starterPackBtnShop = Btn("ShopPackBtn", pack.gameObject, () => pack.OnShowPackPopup("Shop")).gameObject;

        // Drops land in the UFO object itself; the popups are read by child index.
        UFODropScript ufo = Add<UFODropScript>("UFO", null);
        ufo.gameObject.AddComponent<AudioSource>();
        ufo.ParentContent = ufo.gameObject;
        ufo.UfoObj = Make("Ufo", ufo.gameObject);
        ufo.UfoObj.AddComponent<Button>();
        ufo.UfoObj.AddComponent<Animator>();
        ufo.UfoObj.AddComponent<AudioSource>();
        ufo.UfoObj.AddComponent<CanvasGroup>();
        ufo.UfoObj.AddComponent<UFOFx>();
        // Popup makes children 0 to 3, so WatchBtn becomes child 4 and CloseBtn child 5.
        ufo.OfferPopup = Popup("OfferPopup", ufo.gameObject);
        Text("Text", Btn("WatchBtn", ufo.OfferPopup, null).gameObject);
        Btn("CloseBtn", ufo.OfferPopup, null);
        ufo.OfferPopupReward = Popup("OfferPopupReward", ufo.gameObject);
        Btn("CollectBtn", ufo.OfferPopupReward, null);
        ufo.CashPrefab = cash;
        ufo.refCoin = Make("CoinTarget", ufo.gameObject);
        ufo.refCoin.transform.localPosition = new Vector3(-300, 600, 0);
        ufo.refGold = Make("GoldTarget", ufo.gameObject);
        ufo.refGold.transform.localPosition = new Vector3(300, 600, 0);
        ufo.rewardIcons = Blanks("UfoReward", 2);
        ufo.Speed = 300;
        // The four weights add up to 40 + 20 + 25 + 15 = 100.
        ufo.coinWeight = 40;
        ufo.gensWeight = 20;
        ufo.bigcoinWeight = 25;
        ufo.gens15Weight = 15;

        // The unlock popup's text is at child 2, 1, 0; the gold popup's at child 2.
        UnlockManager unlock = Add<UnlockManager>("Unlocks", null);
        unlock.mainGen = mainGen;
        unlock.moneymanager = money;
        unlock.allUnlock = unlocks;
        // The gold unlock levels are kept on the Unlocks object itself: 10 and 20.
        unlock.goldunlock = unlock.gameObject.AddComponent<UnlockGoldScript>();
        unlock.goldunlock.numLevels = new[] { 10, 20 };
        // GenGlowingObj holds the generator objects in the same order as generators and unlocks.
        unlock.GenGlowingObj = Array.ConvertAll(generators, g => g.gameObject);
        unlock.objPopupPort = Make("UnlockPopup", unlock.gameObject);
        unlock.objPopupPort.AddComponent<CanvasGroup>();
        Make("Bg", unlock.objPopupPort);
        Make("Frame", unlock.objPopupPort);
        // Bg, Frame and Body make Body child 2; inside it TextGrp is child 1, and its Text is
        // child 0, the 2, 1, 0 path named above.
        GameObject body = Make("Body", unlock.objPopupPort);
        Make("Icon", body);
        Text("Text", Make("TextGrp", body));
        unlock.objGoldPopupPort = Popup("GoldPopup", unlock.gameObject);
        // The gold popup's CollectBtn comes after Popup's four children, as child 4, and closes
        // the reward screen.
        Btn("CollectBtn", unlock.objGoldPopupPort, unlock.OnCloseGoldRewardScreen);

        // ParticleManager gets the inactive Bonus template.
        Add<ParticleManager>("Particles", null).prefabs = bonus;
        Add<BonusPillTouch>("BonusPill", null);
        GameObject sound = Make("SoundBtn", null);
        sound.AddComponent<Image>().sprite = new Sprite { name = "SoundOn" };
        ButtonScript toggle = sound.AddComponent<ButtonScript>();
        toggle.switchImage = new Sprite { name = "SoundOff" };
        // The Button is added after ButtonScript, and a click calls SwitchObj, which is given the
        // SoundOff sprite; the Image starts with SoundOn.
        sound.AddComponent<Button>().onClick.AddListener(toggle.SwitchObj);
        Add<FrameRateScript>("FrameRate", null).numFrameRate = 60;
        MenuNotifyScript notify = Add<MenuNotifyScript>("MenuNotify", null);
        notify.name = "Upgrades";
        notify.btnText = Text("Text", notify.gameObject);
    }

    // Finds an object by its path from a root of the scene, inactive ones included, or an
    // active object made while the game runs.
    public static GameObject Find(string path)
    {
        // The path splits at its first slash only: "Managers/MoneyManager" gives the root name
        // "Managers" and the rest "MoneyManager", and the rest may hold further slashes.
        string[] parts = path.Split(new[] { '/' }, 2);
        GameObject root = roots.Find(go => go.name == parts[0]);
        // With no root of that name, found is null; with no slash, the root itself is used;
        // otherwise Transform.Find walks the rest from it.
        Transform found = root == null || parts.Length == 1 ? root?.transform : root.transform.Find(parts[1]);
        // Only when that fails does GameObject.Find search by the whole path.
        return found == null ? GameObject.Find(path) : found.gameObject;
    }

    static GameObject Make(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        if (parent == null)
        {
            roots.Add(go);
        }
        else
        {
            // SetParent with false keeps the new object's local position, rotation and scale as
            // they are rather than keeping its world placement.
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }

    static T Add<T>(string name, GameObject parent) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    static TextMeshProUGUI Text(string name, GameObject parent)
    {
        return Add<TextMeshProUGUI>(name, parent);
    }

    static Button Btn(string name, GameObject parent, Action onClick)
    {
        // The button object gets an Image first and then a Button.
        Button button = Add<Image>(name, parent).gameObject.AddComponent<Button>();
        if (onClick != null)
        {
            // With null, the button gets no listener and a tap does nothing.
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    // A popup whose children are 0 icon, 1 title, 2 amount and 3 frame.
    static GameObject Popup(string name, GameObject parent)
    {
        GameObject popup = Make(name, parent);
        Make("Icon", popup).AddComponent<Image>();
        Text("Title", popup);
        Text("Amount", popup);
        Make("Frame", popup);
        return popup;
    }

    static Sprite[] Blanks(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            // The sprites are named by name and index, such as GenIcon0 to GenIcon2, and Show
            // prints these names.
            sprites[i] = new Sprite { name = name + i };
        }
        return sprites;
    }
}
