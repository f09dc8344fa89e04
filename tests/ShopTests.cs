/*
 * Drives the shop menus through their singleton instances and simulated clicks, checking prices,
 * balances, ownership and which panels open. The assertions show each test starting in the menu
 * with 1000 coins, 10 Almas and character 0. Most tests end with Later, which resets the engine
 * loop and starts again from the Start scene, so the checks after it show only what was saved.
 * Paid store purchases depend on the TestAnswerPaid switch. While that switch is false, a purchase
 * grants nothing.
 */
using Backtory.Core.Public;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class ShopTests : GameTest
{
    static MYGamerProperties Me => MYGamerProperties.myThis;
    /// <summary>
    /// Indexes myCharsInfo by character number, so any index the tests pass must exist in that
    /// list.
    /// </summary>
    static bool Owned(int character) => MYCharacters.myThis.myCharsInfo[character].myBuyed;
    /// <summary>
    /// Clicks the scene object found by that name through the pointer path, rather than calling its
    /// handler directly.
    /// </summary>
    static void Click(string name) => Pointer.Click(Scenes.Find(name));

    // The menu with the title data read; a later run on the same data folder: the game started anew.
    static void Menu()
    {
        ToMenu();
        Run(0.2f);
    }

    /// <summary>
    /// Clearing the character singleton means the ownership read afterwards can't come from the
    /// previous run's object. With toShop set, the customize menu is opened so the shop panels can
    /// be found.
    /// </summary>
    static void Later(bool toShop = false)
    {
        EngineLoop.Reset();
        MYCharacters.myThis = null;
        Scenes.Register();
        EngineLoop.LoadSceneNow("Start");
        Menu();
        if (toShop) UiManager.myThis.MyCustomizeMenoShow();
        Run(0.2f);
    }

    [Fact]
    public void EachShopTabShowsItsOwnPageOnTop()
    {
        Menu();
        ShopPanelManager tabs = ShopPanelManager.myThis;
        // Counts down from the last tab, so each tab is checked right after another tab was
        // brought forward and must replace it.
        for (int i = 4; i >= 0; i--)
        {
            tabs.MyShowPanel(i);
            Assert.Equal(i, tabs.myPannels.ToList().FindIndex(p => p.activeSelf));
            Assert.Single(tabs.myPannels, p => p.activeSelf);
            Assert.Equal(tabs.mySelectedColor, tabs.myButtons[i].color);
            Assert.Single(tabs.myButtons, b => b.color.Equals(tabs.mySelectedColor));
            Transform tab = tabs.myButtons[i].transform.parent;
            // The selected tab must be the last child of its parent, because in Unity UI later
            // siblings draw over earlier ones.
            Assert.Same(tab, tab.parent.GetChild(tab.parent.childCount - 1));
        }
        // Going through the tabs leaves the character page showing the player's current character.
        Assert.Equal(Me.myChar, BuyCharPanel.myThis.myShowChar);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ACharacterBoughtWithCoinsIsSavedAndAnOwnedOneIsSelected()
    {
        Menu();
        BuyCharPanel chars = BuyCharPanel.myThis;
        // Steps from character 0 to character 1, which is sold for 500 coins.
        chars.MyNextChar();
        Run(0.1f);
        Assert.Equal("Reza", chars.myNameTxt.text);
        Assert.EndsWith(" 500", chars.myButtonTxt.text);
        Assert.Equal("Voice1", chars.GetComponent<AudioSource>().clip.name);
        // The sliders show character 1's stats, taken from the player's myGhodrat and from the
        // character list's myLastDeghat.
        Assert.Equal(Me.myGhodrat[1], chars.myGhodratSlider.value);
        Assert.Equal(MYCharacters.myThis.myCharsInfo[1].myLastDeghat, chars.myDeghatBackSlider.value);

        chars.MyBuyChar();
        Run(0.1f);
        // 1000 − 500 = 500. The bought character is selected at once, and the button stops showing
        // its price.
        Assert.Equal(500, Me.myMoney);
        Assert.Equal(1, Me.myChar);
        Assert.True(Owned(1));
        Assert.DoesNotContain("500", chars.myButtonTxt.text);

        chars.MyPreviusChar();
        Run(0.1f);
        // Buying a character that is already owned only selects it: character 0 becomes current
        // and no coins are taken.
        chars.MyBuyChar();
        Run(0.5f);
        Assert.Equal(0, Me.myChar);
        Assert.Equal(500, Me.myMoney);

        Later();
        Assert.Equal(500, Me.myMoney);
        Assert.Equal(0, Me.myChar);
        Assert.True(Owned(1));
        // Only what was bought persists after the restart, so character 2 stays unowned.
        Assert.False(Owned(2));
    }

    [Fact]
    public void TooFewCoinsOrAlmasForACharacterOpenTheBuyPanelAndBuyNothing()
    {
        Menu();
        UiManager ui = UiManager.myThis;
        BuyCharPanel chars = BuyCharPanel.myThis;
        // Six steps forward reach character 6, whose coin price is above the 1000 held, so the
        // coin shortage panel opens on the coin tab.
        for (int i = 0; i < 6; i++) chars.MyNextChar();
        Run(0.1f);
        chars.MyBuyChar();
        Run(0.1f);
        Assert.True(ui.myBuyCoinAndDiamond.activeSelf);
        Assert.True(ui.myPoolNadariPanel.activeSelf);
        Assert.True(MYCoinPanelManager.myThis.myCoinPanel.activeSelf);

        ui.MyHideBuyCoinAndDiamondPanel();
        ui.MyHidePoolNadari();
        // Seven steps back from 6 wrap round to 21, the last character, which needs more Almas
        // than the 10 held.
        for (int i = 0; i < 7; i++) chars.MyPreviusChar();
        Run(0.1f);
        chars.MyBuyChar();
        Run(0.1f);
        Assert.True(ui.myAlmasNadariPanel.activeSelf);
        Assert.True(MYCoinPanelManager.myThis.myAlmasPanel.activeSelf);
        // Neither refused attempt changed the balances or the selected character.
        Assert.Equal((1000, 10, 0), (Me.myMoney, Me.myAlmas, Me.myChar));
        Assert.False(Owned(6) || Owned(21));
    }

    [Fact]
    public void AnUpgradeTakesTheShownPriceAndIsSaved()
    {
        Menu();
        ShopPanelManager.myThis.MyShowPanel(1);
        PowerPanelManager power = Object.FindObjectOfType<PowerPanelManager>();
        // The first upgrade costs 100. The ready light is index 2 of myGhodratLights, index 1 is
        // lit, and lights up to index 5 are shown.
        Assert.Equal("100", power.myUpgradeButtonText.text);
        Assert.Same(power.myGhodratLights[2], power.myReadyImage);
        Assert.Equal(power.myOnSprite, power.myGhodratLights[1].sprite);
        Assert.True(power.myGhodratLights[5].gameObject.activeSelf);
        Assert.False(power.myGhodratLights[6].gameObject.activeSelf);

        power.MyAddPower();
        // 1000 − 100 = 900, and myGhodrat[0] rises to 3. The next price is 150, and the ready
        // light moves to the mySoratLights row.
        Assert.Equal((900, 3), (Me.myMoney, Me.myGhodrat[0]));
        Assert.Equal("150", power.myUpgradeButtonText.text);
        Assert.Same(power.mySoratLights[2], power.myReadyImage);

        // MyAddPowerTut raises mySpeed[0] to 3 without taking coins, yet the shown price still
        // moves on to 200.
        power.MyAddPowerTut();
        Assert.Equal((900, 3), (Me.myMoney, Me.mySpeed[0]));
        Assert.Equal("200", power.myUpgradeButtonText.text);
        Run(0.5f);

        Later(true);
        Assert.Equal((900, 3, 3, 2), (Me.myMoney, Me.myGhodrat[0], Me.mySpeed[0], Me.myDeghat[0]));
        // With only 150 coins, the next upgrade, which the assertions expect to hit myDeghat, is
        // refused. The shortage panel opens and myDeghat[0] stays 2.
        Me.myMoney = 150;
        ShopPanelManager.myThis.MyShowPanel(1);
        // Looked up again because the restart loaded new scene objects.
        power = Object.FindObjectOfType<PowerPanelManager>();
        power.MyAddPower();
        Assert.True(UiManager.myThis.myPoolNadariPanel.activeSelf);
        Assert.Equal((150, 2), (Me.myMoney, Me.myDeghat[0]));
    }

    [Fact]
    public void BallsAreBoughtWithCoinsOrAlmasAndOnlyOwnedOnesAreChosen()
    {
        Menu();
        ShopPanelManager.myThis.MyShowPanel(2);
        Run(0.1f);
        // Ball 1 costs 50 coins (1000 → 950), adds 5 to its count and becomes the chosen ball.
        Click("BuyBall1");
        Assert.Equal((950, 5, 1), (Me.myMoney, Me.myToopsTedad[1], Me.myToop));
        // Ball 3 is paid in Almas instead: 10 → 8.
        Click("BuyBall3");
        Assert.Equal((8, 5, 3), (Me.myAlmas, Me.myToopsTedad[3], Me.myToop));
        Run(0.1f);
        // The count label of ball item 3 shows the 5 now owned.
        Assert.Equal("5", Scenes.Find("BallItem3").transform.GetChild(5).GetChild(0).GetComponent<UnityEngine.UI.Text>().text);

        // Ball 4 isn't owned, so choosing it keeps ball 3.
        Click("ChooseBall4");
        Assert.Equal(3, Me.myToop);
        Click("ChooseBall1");
        Assert.Equal(1, Me.myToop);
        // Ball 0 becomes the chosen ball without any coins being spent.
        Click("BuyBall0");
        Assert.Equal((0, 950), (Me.myToop, Me.myMoney));
        Run(0.5f);

        Later(true);
        Assert.Equal((950, 8, 0), (Me.myMoney, Me.myAlmas, Me.myToop));
        // The saved counts hold 5 for balls 1 and 3 and zero for every other ball.
        Assert.Equal(new[] { 0, 5, 0, 5, 0, 0, 0 }, Me.myToopsTedad);
        Me.myMoney = 100;
        ShopPanelManager.myThis.MyShowPanel(2);
        Run(0.1f);
        // 100 coins don't cover ball 4, so its count stays 0.
        Click("BuyBall4");
        Assert.True(UiManager.myThis.myPoolNadariPanel.activeSelf);
        Assert.Equal((100, 0), (Me.myMoney, Me.myToopsTedad[4]));
    }

    [Fact]
    public void DialogPackOneComesOnlyThroughAPaidPurchaseAndIsSaved()
    {
        Menu();
        ShopPanelManager.myThis.MyShowPanel(4);
        Items items = Object.FindObjectOfType<Items>();
        // At the start dialog pack 0 is ticked, and pack 1 shows its buy label.
        Assert.True(items.myBuyTxt1.activeSelf && items.mytick0.activeSelf);
        // The store answer is unpaid here, so pack 1 is neither bought nor selected.
        items.MySelectDialog(1);
        Run(0.5f);
        Assert.Equal((0, 0), (Me.myDialogBuyed[1], Me.myDialogBaste));

        Soomla.Store.SoomlaStore.TestAnswerPaid = true;
        items.MySelectDialog(1);
        Run(0.5f);
        // Once paid, pack 1 is both marked bought and selected, and the tick moves to it.
        Assert.Equal((1, 1), (Me.myDialogBuyed[1], Me.myDialogBaste));
        Assert.True(items.mytick1.activeSelf && !items.mytick0.activeSelf);
        // Choosing pack 0 switches myDialogBaste back without undoing the purchase.
        items.MySelectDialog(0);
        Assert.Equal(0, Me.myDialogBaste);
        Run(0.5f);

        Later(true);
        Assert.Equal((1, 0), (Me.myDialogBuyed[1], Me.myDialogBaste));
        ShopPanelManager.myThis.MyShowPanel(4);
        // After the restart the owned pack is selected directly.
        Object.FindObjectOfType<Items>().MySelectDialog(1);
        Assert.Equal(1, Me.myDialogBaste);
    }

    [Fact]
    public void ACoinPackIsGrantedOnlyWhenPaidAndDaryaftShowsTheReceipt()
    {
        Menu();
        UiManager ui = UiManager.myThis;
        // Opened through the coin shortage path, which shows the coin tab and not the Almas tab.
        ui.MyShowBuyCoinAndDiamondPanelPoolNadari(true);
        Assert.True(ui.myBuyCoinAndDiamond.activeSelf && ui.myPoolNadariPanel.activeSelf);
        Assert.True(MYCoinPanelManager.myThis.myCoinPanel.activeSelf);
        Assert.False(MYCoinPanelManager.myThis.myAlmasPanel.activeSelf);
        // The start's commands don't reach the store's switch for tests.
        Program.Run("set SoomlaStore.TestAnswerPaid true");
        Program.Run("set InAppPurchases.TestAnswerPaid true");
        Assert.False(Soomla.Store.SoomlaStore.TestAnswerPaid || InAppPurchases.TestAnswerPaid);
        // The unpaid answer leaves the balance at 1000 and shows no receipt.
        Click("CoinPack2");
        Run(0.5f);
        Assert.Equal(1000, Me.myMoney);
        Assert.False(ui.myDaryaft.myPanel.activeSelf);

        Soomla.Store.SoomlaStore.TestAnswerPaid = true;
        Click("CoinPack2");
        Run(0.5f);
        // 1000 + 2500 = 3500. The receipt names the 2500 granted, the coin text uses a thousands
        // separator, and the gain is shown as +2500.
        Assert.Equal(3500, Me.myMoney);
        Assert.True(ui.myDaryaft.myPanel.activeSelf);
        Assert.EndsWith(" 2500", ui.myDaryaft.myMainText.text);
        ui.myDaryaft.MyHideThis();
        Assert.False(ui.myDaryaft.myPanel.activeSelf);
        Assert.Equal("3,500", ui.myCoinText.text);
        Assert.Equal("+2500", ui.myCoinAddAmount.GetComponent<UnityEngine.UI.Text>().text);

        // The menu loaded again grants once; a server offer shown in both tabs grants once (6000 + 1000).
        new BacktoryQuery("GameConstants").GetInBackground("595cad653a42bc0001ece25f", r =>
        {
            // Writes the offer's name and photo fields into the fetched GameConstants record and
            // saves it, so the menu loaded next has an offer to show.
            r.Body["pishnahadeCoin1Name"] = "Offer";
            r.Body["pishnahadeCoin1Photo1"] = 3;
            r.Body.SaveInBackground(null);
        });
        SceneManager.LoadScene("Meno");
        Run(0.5f);
        ui = UiManager.myThis;
        ui.MyShowBuyCoinAndDiamondPanel(true);
        Run(0.1f);
        Click("CoinPack2");
        Run(0.5f);
        // 3500 + 2500 = 6000, granted only once although the menu was loaded twice.
        Assert.Equal(6000, Me.myMoney);
        ui.MyShowBuyCoinAndDiamondPanel(false);
        Run(0.1f);
        ui.MyShowBuyCoinAndDiamondPanel(true);
        Click("CoinOffer1");
        Run(0.5f);
        // The offer clicked in the reopened panel takes the balance from 6000 to 13000.
        Assert.Equal(13000, Me.myMoney);

        Later();
        Assert.Equal(13000, Me.myMoney);
    }

    [Fact]
    public void TheSpecialOfferRunsItsTimerAndGivesCoinsAlmasAndACharacter()
    {
        Menu();
        UiManager ui = UiManager.myThis;
        Click("TutShopMenoTutorial");
        Me.myNumberOfGame = 8;
        Program.Run("call PlayFabManager.MyShowSpetialOfferTut");
        Assert.True(ui.mySpetialOfferTutPanel.activeSelf);
        Run(0.5f);
        // Half a second after the offer opens, its countdown already reads below 48 hours.
        Assert.StartsWith("47:59:", Object.FindObjectOfType<OfferTimer>().myTimerText.text);
        // The shop's special offer, seen in the meantime, is the same product: only the one bought grants.
        ui.MyShowBuyCoinAndDiamondPanel(true);
        Run(0.1f);
        ui.MyHideBuyCoinAndDiamondPanel();

        Soomla.Store.SoomlaStore.TestAnswerPaid = true;
        Click("PersonalOffer");
        Run(0.5f);
        // Paid: coins go 1000 → 2000, Almas go 10 → 20 and character 21 becomes owned. The
        // tutorial panel closes, the receipt opens, and the SpetialOfferTutorial key is removed.
        Assert.Equal((2000, 20), (Me.myMoney, Me.myAlmas));
        Assert.True(Owned(21));
        Assert.False(ui.mySpetialOfferTutPanel.activeSelf);
        Assert.True(ui.myDaryaft.myPanel.activeSelf);
        Assert.False(PlayerPrefs.HasKey("SpetialOfferTutorial"));

        Later();
        Assert.Equal((2000, 20), (Me.myMoney, Me.myAlmas));
        Assert.True(Owned(21));
    }

    [Fact]
    public void StoreCharactersAreGrantedOnlyWhenThePurchaseIsPaid()
    {
        Menu();
        BuyCharPanel chars = BuyCharPanel.myThis;
        // Seven steps reach character 7, which is granted through a paid store purchase rather
        // than for coins.
        for (int i = 0; i < 7; i++) chars.MyNextChar();
        Run(0.1f);
        chars.MyBuyChar();
        Run(0.5f);
        Assert.False(Owned(7));
        Assert.Equal(0, Me.myChar);
        // Stepping back ten from 7 wraps round to 19.
        for (int i = 0; i < 10; i++) chars.MyPreviusChar();
        Run(0.1f);
        Assert.Equal(19, chars.myShowChar);

        // In the menu loaded again, the last menu's panel (showing 19) grants nothing.
        SceneManager.LoadScene("Meno");
        Run(0.2f);
        chars = BuyCharPanel.myThis;
        for (int i = 0; i < 7; i++) chars.MyNextChar();
        Run(0.1f);
        Soomla.Store.SoomlaStore.TestAnswerPaid = true;
        // Once paid, character 7 is granted and selected, while 19, still shown on the old panel,
        // is not.
        chars.MyBuyChar();
        Run(0.5f);
        Assert.True(Owned(7));
        Assert.False(Owned(19));
        Assert.Equal(7, Me.myChar);
        for (int i = 0; i < 10; i++) chars.MyPreviusChar();
        Run(0.1f);
        chars.MyBuyChar();
        Run(0.5f);
        Assert.True(Owned(19));
        // Character 19 also comes through the store, so the balance stays at 1000.
        Assert.Equal((19, 1000), (Me.myChar, Me.myMoney));

        Later();
        Assert.True(Owned(7) && Owned(19));
        Assert.Equal(19, Me.myChar);
    }
}
