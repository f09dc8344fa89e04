// The menu scene ("Meno"): every part of the game's code that the menu uses. Objects are made in an order in
// which each Awake finds what it reads; explicit wiring only where a blank placeholder would be wrong.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public static partial class Scenes
{
    static GameObject lobbyPlayerPrefab;

    static void BuildMeno()
    {
        // Kept across scenes, each a root of its own; when the menu loads again the new copies remove themselves.
        Make<MYGamerProperties>();
        Make<MYGamerPropertiesOff>();

        // The canvas. UiManager comes before PlayFabManager, whose Awake reads its panels; its own Awake opens
        // the coin panel once so that MYCoinPanelManager wakes.
        UiManager ui = Make<UiManager>("Canvas");
        Transform canvas = ui.transform;
        ui.myConnectPanel = Blank("myConnectPanel", canvas, false);
        Add<EtesalText>(Make<Text>("EtesalText", ui.myConnectPanel.transform).gameObject);
        ui.myCoinAddAmount = AmountText("myCoinAddAmount", canvas);
        ui.myAlmasAddAmount = AmountText("myAlmasAddAmount", canvas);
        ui.mySoundSettingSlider = SliderOf("mySoundSettingSlider", canvas, -80, 0);
        ui.myDialogSettingSlider = SliderOf("myDialogSettingSlider", canvas, -80, 0);
        ui.myMusicSettingSlider = SliderOf("myMusicSettingSlider", canvas, -80, 0);
        ui.myVibrateSettingSlider = SliderOf("myVibrateSettingSlider", canvas, 0, 1);
        ui.myGraphicSettingSlider = SliderOf("myGraphicSettingSlider", canvas, 0, 1);

        PlayFabManager backend = Make<PlayFabManager>();
        backend.mySO = Characters;

        // The lobby, on the object the code finds by name, with the host migration beside it.
        MYNetworkLobbyManager lobby = Make<MYNetworkLobbyManager>("GameMultiPlayer");
        Add<MYHostMigration>(lobby.gameObject);
        lobby.lobbyPlayerPrefab = LobbyPlayerPrefab();
        lobby.gamePlayerPrefab = GamePlayerPrefab();

        // The figure in the menu: one child model a character, only the shown one active; a collider takes the taps.
        ShowCharacter figure = Make<ShowCharacter>("MenoCharacter");
        CharacterModels(figure.transform);
        figure.gameObject.AddComponent<CapsuleCollider>();
        Add<HitCharMeno>(figure.gameObject);
        Add<CharacterPosision>(figure.gameObject);
        Camera camera = Make<Camera>("MenoCamera");
        camera.tag = "MainCamera";
        Add<CameraInTheMeno>(camera.gameObject);
        Add<LookAtDoorbin>(figure.gameObject).myCamTrans = camera.transform;
        Make<ShopManager>().myShowChar = figure;

        MySlotMathiManager slot = Make<MySlotMathiManager>("SlotMachine", canvas);
        Add<AudioSource>(slot.gameObject);
        PlaySoundMeno sound = Make<PlaySoundMeno>("MainMenoSound");
        sound.myAudioClasses = new[] { "Click", "Coin", "Login", "Open", "Error", "Win" }
            .Select(n => new MyAudioClass { myName = n, myAudioClips = new[] { AudioClip.Create(n, 0.5f) } }).ToArray();
        Add<MainMenoSoundManager>(sound.gameObject);
        Make<ChangeFont>();
        Make<JayezeManager>();
        Make<Daryaft>("Daryaft", canvas);
        foreach (ProductData p in Make<StoreManager>().ProductsArr)
            if (p.ItemId.StartsWith("*")) p.ItemId = p.BazaarId = CodeString(p.ItemId.Substring(1));
        AddManager ads = Make<AddManager>();
        ads.myPlusFiveText = Blank("myPlusFiveText", ads.transform, false);
        Make<LocalNotificationManager>();
        Make<global::Console>();
        Make<ConsoleShow>();
        Make<MYDateTime>();
        Make<MyBacktoryManager>();
        Quality quality = Make<Quality>();
        quality.MyHeavyGameObjects = new[] { Blank("HeavyGround", quality.transform), Blank("HeavyLights", quality.transform) };
        quality.MyLightGameObjects = new[] { Blank("LightGround", quality.transform, false) };

        BuildCoinPanel(ui, canvas);
        BuildTutorials(canvas, BuildShop(ui, canvas));

        // Matches: the loading panel that ConnectPanel drives, then the rematch check after MatchMakerUI.Start.
        MatchMakerUI matchMaker = Make<MatchMakerUI>("MatchMaker");
        GameObject loading = Blank("myStartGameLoadingPanel", canvas, false);
        matchMaker.myStartGameLoadingPanel = loading;
        Add<ConnectPanel>(loading);
        Add<CountDownTimerSlider>(Make<Image>("CountDown", loading.transform).gameObject);
        GameObject welcome = Blank("myWelcomeToTutPanel", canvas, false);
        matchMaker.myWelcomeToTutPanel = welcome;
        Add<AudioSource>(welcome);
        Add<GrandPaTalk>(welcome);
        matchMaker.myNDBI = Make<MYNetworkDiscovery>("NetworkDiscovery");
        Make<CheckForAgain>();

        // Grounds to choose, and the opponents' cards with a character figure each.
        GameObject grounds = Blank("myChooseZaminPanel", canvas, false);
        ui.myChooseZaminPanel = grounds;
        for (int i = 0; i < Count("ChooseZamin"); i++)
            Add<Image>(Make<ChooseZamin>("ChooseZamin" + i, grounds.transform, i).gameObject);
        OpponentCharManager opponents = Make<OpponentCharManager>("Opponents", canvas);
        int cards = Count("CharUIMenoManger");
        opponents.myOpponentIcons = new GameObject[cards - 1];
        for (int i = 0; i < cards; i++)
        {
            CharUIMenoManger card = Make<CharUIMenoManger>(i < cards - 1 ? "OpponentCard" + i : "MyCard", opponents.transform, i);
            CharacterModels(Add<ShowCharacter>(card.gameObject).transform);
            PlaceholdersUnder(card, Blank("CardUi", opponents.transform).transform);
            if (i < cards - 1)
            {
                opponents.myOpponentIcons[i] = card.gameObject;
                card.gameObject.SetActive(false);
            }
        }

        GameObject particle = Blank("MenoParticle", null);
        Make<ParticleSystem>("Dor", particle.transform);
        Make<ParticleSystem>("Too", particle.transform);
        Add<PlayParticle>(particle);
        Add<ItemStart>(Make<MeshRenderer>("MenoBall").gameObject);
    }

    // The coin and almas packs with the offers; the personal offer sits three levels under its own panel.
    static void BuildCoinPanel(UiManager ui, Transform canvas)
    {
        GameObject buy = Blank("myBuyCoinAndDiamond", canvas, false);
        ui.myBuyCoinAndDiamond = buy;
        MYCoinPanelManager coins = Add<MYCoinPanelManager>(buy);
        coins.myCoinPanel = Make<ScrollRect>("myCoinPanel", buy.transform).gameObject;
        coins.myAlmasPanel = Make<ScrollRect>("myAlmasPanel", buy.transform).gameObject;
        coins.myCoinPanel.SetActive(false);
        coins.myAlmasPanel.SetActive(false);
        coins.myCoinOfferContainerGo = Blank("myCoinOfferContainerGo", coins.myCoinPanel.transform);
        coins.myAlmasOfferContainerGo = Blank("myAlmasOfferContainerGo", coins.myAlmasPanel.transform);
        coins.mySpetialOffer = CoinOffer("SpecialOffer", buy.transform, 0);
        coins.myCoin1Offer = CoinOffer("CoinOffer1", coins.myCoinOfferContainerGo.transform, 1);
        coins.myCoin2Offer = CoinOffer("CoinOffer2", coins.myCoinOfferContainerGo.transform, 2);
        coins.myCoin3Offer = CoinOffer("CoinOffer3", coins.myCoinOfferContainerGo.transform, 3);
        coins.myAlmas1Offer = CoinOffer("AlmasOffer1", coins.myAlmasOfferContainerGo.transform, 4);
        coins.myAlmas2Offer = CoinOffer("AlmasOffer2", coins.myAlmasOfferContainerGo.transform, 5);
        coins.myAlmas3Offer = CoinOffer("AlmasOffer3", coins.myAlmasOfferContainerGo.transform, 6);
        for (int i = 0; i < 6; i++)
        {
            CoinOffer("CoinPack" + (i + 1), coins.myCoinPanel.transform, 7 + i);
            CoinOffer("AlmasPack" + (i + 1), coins.myAlmasPanel.transform, 13 + i);
        }
        GameObject personal = Blank("mySpetialOfferTutPanel", canvas, false);
        ui.mySpetialOfferTutPanel = personal;
        CoinOffer("PersonalOffer", Blank("Offers", Blank("Frame", personal.transform).transform).transform, 19);
    }

    static MYBuyCoin CoinOffer(string name, Transform parent, int index)
    {
        MYBuyCoin offer = Make<MYBuyCoin>(name, parent, index);
        if (offer.myIsSpetialOffer || offer.myIsSpetialOfferPersonal)
        {
            offer.myOfferTimer = Make<OfferTimer>("myOfferTimer", offer.transform);
            offer.myTimerGO = offer.myOfferTimer.gameObject;
        }
        return offer;
    }

    // The customize panel: shop tabs, each tab's text under its own button, and the five pages. Gives the balls'
    // scroll content, which the ball hint moves.
    static RectTransform BuildShop(UiManager ui, Transform canvas)
    {
        GameObject customize = Blank("myCustomizePanel", canvas, false);
        ui.myCustomizePanel = customize;
        ShopPanelManager tabs = Add<ShopPanelManager>(customize);
        tabs.myButtons = new Text[5];
        tabs.myPannels = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            tabs.myButtons[i] = Make<Text>("TabText" + i, Blank("Tab" + i, customize.transform).transform);
            tabs.myPannels[i] = Blank("ShopPage" + i, customize.transform, i == 0);
        }

        // Characters: five portraits with their animators, stat sliders out of 10, a voice for each character.
        BuyCharPanel chars = Add<BuyCharPanel>(tabs.myPannels[0]);
        Add<AudioSource>(tabs.myPannels[0]);
        chars.myShopImages = Enumerable.Range(0, 5).Select(i =>
        {
            GameObject image = Make<Image>("ShopImage" + i, chars.transform).gameObject;
            Add<Animator>(image);
            return image;
        }).ToArray();
        chars.myGhodratSlider = SliderOf("myGhodratSlider", chars.transform, 0, 10);
        chars.myGhodratBackSlider = SliderOf("myGhodratBackSlider", chars.transform, 0, 10);
        chars.mySoratSlider = SliderOf("mySoratSlider", chars.transform, 0, 10);
        chars.mySoratBackSlider = SliderOf("mySoratBackSlider", chars.transform, 0, 10);
        chars.myDeghatSlider = SliderOf("myDeghatSlider", chars.transform, 0, 10);
        chars.myDeghatBackSlider = SliderOf("myDeghatBackSlider", chars.transform, 0, 10);
        chars.myCharVoice = Characters.myCharsInfo.Select((c, i) => new MYVoiceEntekhab { myVoices = new[] { AudioClip.Create("Voice" + i, 1) } }).ToArray();

        Add<PowerPanelManager>(tabs.myPannels[1]);

        // Balls: a snapping scroll over one item a ball (background, picture, text, buy button, tick, count, in
        // the sibling order ShopElement reads), and the chooser of owned balls.
        ScrollRect scroll = Make<ScrollRect>("BallScroll", tabs.myPannels[2].transform);
        scroll.content = (RectTransform)new GameObject("BallContent", typeof(RectTransform)).transform;
        scroll.content.SetParent(scroll.transform, false);
        scroll.content.sizeDelta = new Vector2(700, 100);
        Transform chooser = Blank("BallChooser", tabs.myPannels[2].transform).transform;
        int choosers = 0;
        for (int i = 0; i < Count("ShopElement"); i++)
        {
            if (Data.GetProperty("ShopElement")[i].TryGetProperty("myToopChoose", out _))
            {
                Add<Image>(Make<ShopElement>("ChooseBall" + choosers++, chooser, i).gameObject);
                continue;
            }
            Transform item = Blank("BallItem" + i, scroll.content).transform;
            Make<Image>("Background", item);
            Make<Image>("Picture", item);
            Make<Text>("ExplainText", Blank("Explain", item).transform);
            ShopElement element = Make<ShopElement>("BuyBall" + i, item, i);
            Add<Button>(element.gameObject);
            Make<Text>("PriceText", element.transform);
            Make<Image>("Tick", item);
            Make<Text>("CountText", Blank("Count", item).transform);
        }
        Add<ScrollSnap>(scroll.gameObject);
        Add<Items>(tabs.myPannels[4]);
        return scroll.content;
    }

    // Menu hints: each end step sits as deep under its hint as the parent it hides.
    static void BuildTutorials(Transform canvas, RectTransform ballContent)
    {
        MenoTutorialManager hints = Make<MenoTutorialManager>("MenoTutorial", canvas);
        hints.myMainMenoTutorial = MenoHint("myMainMenoTutorial", hints, 1, 0);
        hints.myShopMenoTutorial = MenoHint("myShopMenoTutorial", hints, 1, 1);
        hints.myNamardihaMenoTutorial = MenoHint("myNamardihaMenoTutorial", hints, 1, 2);
        hints.myBuyCharTutorial = MenoHint("myBuyCharTutorial", hints, 5, 3);
        hints.myUpgradeCharTutorial = MenoHint("myUpgradeCharTutorial", hints, 3, 4);
        hints.myBuyToopTutorial = MenoHint("myBuyToopTutorial", hints, 1, 5);
        hints.myBuyCharTutorial.GetComponentsInChildren<TutElement>(true)[0].myNextTutorialGO = hints.myUpgradeCharTutorial;
        hints.myBuyToopTutorial.GetComponentsInChildren<TutElement>(true)[0].myToopContent = ballContent.gameObject;
    }

    static GameObject MenoHint(string name, MenoTutorialManager hints, int depth, int index)
    {
        GameObject root = Blank(name, hints.transform, false);
        Transform parent = root.transform;
        for (int i = 1; i < depth; i++) parent = Blank(name + "Step" + i, parent).transform;
        Make<TutElement>("Tut" + name.Substring(2), parent, index);
        return root;
    }

    // The lobby player prefab: made once, cloned by the lobby for each player.
    static NetworkLobbyPlayer LobbyPlayerPrefab()
    {
        if (!lobbyPlayerPrefab)
        {
            lobbyPlayerPrefab = new GameObject("LobbyPlayer");
            lobbyPlayerPrefab.AddComponent<NetworkIdentity>();
            lobbyPlayerPrefab.AddComponent<MYLobbyPlayer>();
            EngineLoop.MakePrefab(lobbyPlayerPrefab);
        }
        return lobbyPlayerPrefab.GetComponent<MYLobbyPlayer>();
    }

    // One model a character under the figure, the first shown.
    static void CharacterModels(Transform figure)
    {
        for (int i = 0; i < Characters.myCharsInfo.Length; i++)
        {
            GameObject model = Blank("Model" + i, figure, i == 0);
            Add<Animator>(model).Play("Idle");
        }
    }

    static GameObject Blank(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static AddAmount AmountText(string name, Transform parent)
    {
        AddAmount amount = Make<AddAmount>(name, parent);
        Add<Text>(amount.gameObject);
        Add<Animator>(amount.gameObject);
        return amount;
    }

    static Slider SliderOf(string name, Transform parent, float min, float max)
    {
        Slider slider = Make<Slider>(name, parent);
        slider.minValue = min;
        slider.maxValue = max;
        return slider;
    }

    // A string literal of the game's code that ends with the suffix (the store ids that the code asks for).
    static string CodeString(string suffix)
    {
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        foreach (MethodInfo m in game.GetTypes().SelectMany(t => t.GetMethods(all)))
        {
            byte[] il = m.GetMethodBody()?.GetILAsByteArray() ?? new byte[0];
            for (int i = 0; i + 4 < il.Length; i++)
            {
                if (il[i] != 0x72 || il[i + 4] != 0x70) continue;
                string s;
                try { s = m.Module.ResolveString(BitConverter.ToInt32(il, i + 1)); }
                catch (ArgumentException) { continue; }
                if (s.EndsWith(suffix)) return s;
            }
        }
        throw new ArgumentException("no store id ending " + suffix);
    }
}
