/*
 * Drives a five-slot character carousel in the shop. OnEnable lays out sprites around the shown
 * character, and MyNextChar and MyPreviusChar rotate the slots and step myShowChar. Each of these
 * schedules MyShowPanel through Invoke, which refreshes the name, stat sliders and action button.
 * The button label doubles as state: MyBuyChar reads it back to choose between selecting an owned
 * character, opening shop panel 1, starting a store purchase, or spending coins or almas parsed
 * from the label. Selections and purchases write myChar and ownership into MYGamerProperties and
 * MYCharacters and persist them through PlayFabManager; store purchases finish later in
 * OnPurchaseFinishedEvent.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class BuyCharPanel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the most recently awakened panel becomes the shared instance.
    /// </summary>
    public static BuyCharPanel myThis;
    /// <summary>
    /// Index into MYCharacters.myThis.myCharsInfo of the character in the centre slot; every method
    /// here indexes with it, so it must stay between 0 and the array length minus one.
    /// </summary>
    public int myShowChar;

    public Text myNameTxt;
    public Text myButtonTxt;
    public Image myButtonTikImg;
    /// <summary>
    /// Five carousel images, each with an Animator whose states are named after slot positions.
    /// </summary>
    public GameObject[] myShopImages = new GameObject[5];
    public Slider myGhodratSlider;
    public Slider myGhodratBackSlider;
    public Slider mySoratSlider;
    public Slider mySoratBackSlider;
    public Slider myDeghatSlider;
    public Slider myDeghatBackSlider;
    /// <summary>
    /// Label for an owned character; MyBuyChar compares the button text against this field, so the
    /// two must stay identical.
    /// </summary>
    private string myEntekhabText = "JIhTºH";
    /// <summary>
    /// Same literal that MyShowPanel writes when the shown character is the equipped one; MyBuyChar
    /// matches it to open shop panel 1.
    /// </summary>
    private string myErteghaText = "EI£UnH";
    

    /// <summary>
    /// Current slot position of each image, indexed like myShopImages: 1 to 5 after a reset or a
    /// forward step, -1 to -5 after a backward step, where the sign only selects the reverse
    /// animation states. Position 3 is the centre and shows myShowChar.
    /// </summary>
    public int[] myPosCount = new int[] { 1, 2, 3, 4, 5 };
    /// <summary>
    /// Tells OnEnable whether to play the slot animations or jump to their end; MyShowPanel clears
    /// it.
    /// </summary>
    public bool myCharisChanged = false;


    private AudioSource myAS;
    /// <summary>
    /// Needs one entry per character index; the step methods pick a random clip from the new
    /// myShowChar's entry, so each entry needs at least one clip.
    /// </summary>
    public MYVoiceEntekhab[] myCharVoice;

    private void Awake()
    {
        myThis = this;
        myAS = GetComponent<AudioSource>();
    }
    private void Start()
    {
        // Subscribed in Start and removed in OnDestroy, so the static event stops calling this
        // panel once it is destroyed.
        StoreManager.OnPurchaseFinishedEvent += OnPurchaseFinishedEvent;
    }

    private void OnDestroy()
    {
        StoreManager.OnPurchaseFinishedEvent -= OnPurchaseFinishedEvent;
    }

    /// <summary>
    /// Applies a store result for the two direct-money products to whatever myShowChar is when the
    /// event arrives: that character is equipped and marked owned, then char, charBuyed and the buy
    /// count are saved.
    /// </summary>
    private void OnPurchaseFinishedEvent(PurchaseState state, string itemId, string token)
    {
        switch (state)
        {
            case PurchaseState.PurchaseFailed:
                UiManager.myThis.MyErrorShow("!SiHjoQ nj Iõi");
                MainMenoSoundManager.myThis.MyPlay(4);
                break;
            case PurchaseState.RestoreFailed:
                UiManager.myThis.MyErrorShow("!SiHjoQ nj Iõi");
                MainMenoSoundManager.myThis.MyPlay(4);
                break;
            // Any state other than the two failures counts as success; the product id decides
            // whether a character purchase is completed.
            default:
                if (itemId == "footballia_mirza_4900")
                {
                    MYGamerProperties.myThis.myChar = myShowChar;
                    MYCharacters.myThis.myCharsInfo[myShowChar].myBuyed = true;

                    PlayFabManager.myThis.MySetUserData("char", MYGamerProperties.myThis.myChar);
                    PlayFabManager.myThis.MySetUserData("charBuyed", 0);
                    PlayFabManager.myThis.MyUpdateData();
                    MainMenoSoundManager.myThis.MyPlay(0);

                    PlayFabManager.myThis.MyAddBuyNumber("zChar" + myShowChar);
                }
                if (itemId == "footballia_anita_14900")
                {
                    MYGamerProperties.myThis.myChar = myShowChar;
                    MYCharacters.myThis.myCharsInfo[myShowChar].myBuyed = true;

                    PlayFabManager.myThis.MySetUserData("char", MYGamerProperties.myThis.myChar);
                    PlayFabManager.myThis.MySetUserData("charBuyed", 0);
                    PlayFabManager.myThis.MyUpdateData();
                    MainMenoSoundManager.myThis.MyPlay(0);

                    PlayFabManager.myThis.MyAddBuyNumber("zChar" + myShowChar);
                }
                break;
        }
    }

    /// <summary>
    /// Rebuilds the carousel around the equipped character, or around character 0 when
    /// MYGamerProperties has no instance yet.
    /// </summary>
    private void OnEnable()
    {
        if (MYGamerProperties.myThis != null)
        {
            myShowChar = MYGamerProperties.myThis.myChar;
        }
        else
        {
            myShowChar = 0;
        }

        // Adding myLength before the modulo keeps indices non-negative near the ends: with 22
        // characters and myShowChar 0, slot 4 gets (0 - 2 + 22) % 22 = 20 and slot 0 gets 2.
        int myLength = MYCharacters.myThis.myCharsInfo.Length;
        myShopImages[0].GetComponent<Image>().sprite = MYCharacters.myThis.myCharsInfo[((myShowChar + 2) + myLength) % myLength].mySprite;
        myShopImages[1].GetComponent<Image>().sprite = MYCharacters.myThis.myCharsInfo[((myShowChar + 1) + myLength) % myLength].mySprite;
        myShopImages[2].GetComponent<Image>().sprite = MYCharacters.myThis.myCharsInfo[((myShowChar + 0) + myLength) % myLength].mySprite;
        myShopImages[3].GetComponent<Image>().sprite = MYCharacters.myThis.myCharsInfo[((myShowChar - 1) + myLength) % myLength].mySprite;
        myShopImages[4].GetComponent<Image>().sprite = MYCharacters.myThis.myCharsInfo[((myShowChar - 2) + myLength) % myLength].mySprite;

        // With no pending change, each Animator jumps to normalized time 1 of its position state,
        // so the slots appear already in place; after a change, the states play through.
        if (!myCharisChanged)
        {
            // Positions are reset to 1 to 5 so they match the sprite order set above.
            for (int i = 0; i <= 4; i++)
            {
                myShopImages[i].GetComponent<Animator>().Play((i + 1).ToString(), 0, 1f);
                myPosCount[i] = (i + 1);
            }
        }
        else
        {
            for (int i = 0; i <= 4; i++)
            {
                myShopImages[i].GetComponent<Animator>().Play((i + 1).ToString());
                myPosCount[i] = (i + 1);
            }
            myCharisChanged = false;
        }
        // The method is called by its string name, so renaming MyShowPanel breaks this call and
        // the others like it.
        Invoke("MyShowPanel", 0.2f);
    }
    /// <summary>
    /// Tutorial entry point: one second later the carousel is reset to character 0 and stepped
    /// forward once.
    /// </summary>
    public void myShowPanelTut()
    {
        Invoke("MyAfterDelay", 1f);
    }
    private void MyAfterDelay()
    {
        // initialize images for Tutorial
        myThis.myShowChar = 0;
        // These fixed indices reproduce the OnEnable layout for myShowChar 0 when there are 22
        // characters, and they assume myPosCount still holds 1 to 5.
        myShopImages[0].GetComponent<Image>().sprite = MYCharacters.myThis.myCharsInfo[2].mySprite;
        myShopImages[1].GetComponent<Image>().sprite = MYCharacters.myThis.myCharsInfo[1].mySprite;
        myShopImages[2].GetComponent<Image>().sprite = MYCharacters.myThis.myCharsInfo[0].mySprite;
        myShopImages[3].GetComponent<Image>().sprite = MYCharacters.myThis.myCharsInfo[21].mySprite;
        myShopImages[4].GetComponent<Image>().sprite = MYCharacters.myThis.myCharsInfo[20].mySprite;

        // Steps from character 0 to character 1 with the usual animation, voice and panel refresh.
        MyNextChar();
    }

    /// <summary>
    /// Refreshes everything tied to myShowChar; it runs through Invoke after enabling, stepping and
    /// buying.
    /// </summary>
    public void MyShowPanel()
    {
        myCharisChanged = false;
        MyShowPowersInfo();
        // The coin and almas totals are redrawn here, so spending in MyBuyChar shows on the next
        // refresh.
        ShopManager.myThis.myMoneyText.text = MYGamerProperties.myThis.myMoney.ToString("N0");
        ShopManager.myThis.myAlmasText.text = MYGamerProperties.myThis.myAlmas.ToString("N0");
        // Name
        myNameTxt.text = MYCharacters.myThis.myCharsInfo[myShowChar].myName;
        // Button

        if (MYCharacters.myThis.myCharsInfo[myShowChar].myBuyed)
        {
            myButtonTxt.text = myEntekhabText;
        }
        else if (MYCharacters.myThis.myCharsInfo[myShowChar].myMoneyDirect)
        {
            myButtonTxt.text = "·I¶¼U " + MYCharacters.myThis.myCharsInfo[myShowChar].myGheimat;
        }
        else if(MYCharacters.myThis.myCharsInfo[myShowChar].myMoneyTrueAlmasFals)
        {
            myButtonTxt.text = "¾§w " + MYCharacters.myThis.myCharsInfo[myShowChar].myGheimat;
        }
        else
        {
            myButtonTxt.text = "tIµ²H " + MYCharacters.myThis.myCharsInfo[myShowChar].myGheimat;
        }
        // The equipped character overrides the label with the myErteghaText literal, even though
        // it is also owned.
        if (myShowChar == MYGamerProperties.myThis.myChar)
        {
            myButtonTxt.text = "EI£UnH";
        }
        // Image
        ShopManager.myThis.myShowChar.MyShowCharacter(myShowChar);
    }

    /// <summary>
    /// Chooses the action from the current label, so it relies on MyShowPanel having run for the
    /// current myShowChar. Checks run in order: owned, equipped, direct money, coins, almas.
    /// </summary>
    public void MyBuyChar()
    {
        if (myButtonTxt.text == myEntekhabText)
        {
            MYGamerProperties.myThis.myChar = myShowChar;
            PlayFabManager.myThis.MySetUserData("char", MYGamerProperties.myThis.myChar);
            PlayFabManager.myThis.MyUpdateData();
            MainMenoSoundManager.myThis.MyPlay(0);
        }
        else if (myButtonTxt.text == myErteghaText)
        {
            ShopPanelManager.myThis.MyShowPanel(1);
            MainMenoSoundManager.myThis.MyPlay(0);
        }
        else if (MYCharacters.myThis.myCharsInfo[myShowChar].myMoneyDirect)
        {
            // Buy With Direct Money
            if (myShowChar == 7)
            {
                StoreManager.Instance.PurchaseItem("footballia_mirza_4900");
            }
            if(myShowChar == 19)
            {
                StoreManager.Instance.PurchaseItem("footballia_anita_14900");
            }
        }
        else if (MYCharacters.myThis.myCharsInfo[myShowChar].myMoneyTrueAlmasFals)
        {
            // The price is the second space-separated token of the label: the coin prefix followed
            // by 1500 parses to 1500, and the purchase goes through when myMoney is at least 1500.
            if (int.Parse(myButtonTxt.text.Split(' ')[1]) <= MYGamerProperties.myThis.myMoney)
            {
                MYGamerProperties.myThis.myMoney -= int.Parse(myButtonTxt.text.Split(' ')[1]);
                UiManager.myThis.myCoinAddAmount.MyShowAmountChange(-int.Parse(myButtonTxt.text.Split(' ')[1]));
                MYGamerProperties.myThis.myChar = myShowChar;

                MYCharacters.myThis.myCharsInfo[myShowChar].myBuyed = true;

                PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
                PlayFabManager.myThis.MySetUserData("char", MYGamerProperties.myThis.myChar);
                PlayFabManager.myThis.MySetUserData("charBuyed", 0);
                PlayFabManager.myThis.MyUpdateData();
                MainMenoSoundManager.myThis.MyPlay(0);

                PlayFabManager.myThis.MyAddBuyNumber("zChar" + myShowChar);
                // This flag is set only on a coin purchase.
                PlayerPrefs.SetInt("BuyFirstChar", 1);
            }
            else
            {
                // Opens the buy-currency panel, passing true for the coin case and false in the
                // almas case below.
                UiManager.myThis.MyShowBuyCoinAndDiamondPanelPoolNadari(true);
                MainMenoSoundManager.myThis.MyPlay(4);
            }
        }
        else if (int.Parse(myButtonTxt.text.Split(' ')[1]) <= MYGamerProperties.myThis.myAlmas)
        {
            MYGamerProperties.myThis.myAlmas -= int.Parse(myButtonTxt.text.Split(' ')[1]);
            UiManager.myThis.myAlmasAddAmount.MyShowAmountChange(-int.Parse(myButtonTxt.text.Split(' ')[1]));
            MYGamerProperties.myThis.myChar = myShowChar;

            MYCharacters.myThis.myCharsInfo[myShowChar].myBuyed = true;

            PlayFabManager.myThis.MySetUserData("almas", MYGamerProperties.myThis.myAlmas);
            PlayFabManager.myThis.MySetUserData("char", MYGamerProperties.myThis.myChar);
            PlayFabManager.myThis.MySetUserData("charBuyed", 0);
            PlayFabManager.myThis.MyUpdateData();
            MainMenoSoundManager.myThis.MyPlay(0);

            PlayFabManager.myThis.MyAddBuyNumber("zChar" + myShowChar);
        }
        else
        {
            UiManager.myThis.MyShowBuyCoinAndDiamondPanelPoolNadari(false);
            MainMenoSoundManager.myThis.MyPlay(4);
        }

        // Refreshes the label so a character that was just bought or selected no longer shows a
        // price.
        Invoke("MyShowPanel", 0.01f);
    }

    /// <summary>
    /// Advances to the next character, wrapping from the last back to 0, and rotates every slot one
    /// position forward.
    /// </summary>
    public void MyNextChar()
    {
        // The double modulo keeps the index in range: with 22 characters, 21 + 1 gives 22 % 22 =
        // 0.
        myShowChar = (((myShowChar + 1) % MYCharacters.myThis.myCharsInfo.Length + MYCharacters.myThis.myCharsInfo.Length) % MYCharacters.myThis.myCharsInfo.Length);
        MainMenoSoundManager.myThis.MyPlay(0);
        myAS.clip = myCharVoice[myShowChar].myVoices[Random.Range(0, myCharVoice[myShowChar].myVoices.Length)];
        myAS.Play();

        for (int i = 0; i <= 4; i++)
        {
            // Mathf.Abs folds backward positions -1 to -5 into 1 to 5 before shifting, and
            // position 5 wraps to 1.
            switch (Mathf.Abs(myPosCount[i]))
            {
                case 1:
                    myPosCount[i] = 2;
                    break;
                case 2:
                    myPosCount[i] = 3;
                    break;
                case 3:
                    myPosCount[i] = 4;
                    break;
                case 4:
                    myPosCount[i] = 5;
                    break;
                case 5:
                    myPosCount[i] = 1;
                    break;

            }

            // The image that wraps to position 1 gets the sprite two past the new centre, so the
            // far edge shows the next character in line.
            if (myPosCount[i] == 1)
            {
                myShopImages[i].GetComponent<Image>().sprite = MYCharacters.myThis.myCharsInfo[((myShowChar + 2) + MYCharacters.myThis.myCharsInfo.Length) % MYCharacters.myThis.myCharsInfo.Length].mySprite;
            }
            // Animator state names are the position numbers as text, including the minus sign for
            // backward steps.
            myShopImages[i].GetComponent<Animator>().Play(myPosCount[i].ToString());
        }



        myCharisChanged = true;
        Invoke("MyShowPanel", 0.01f);

    }

    /// <summary>
    /// Steps back one character and rotates each slot one position the other way, using the
    /// negative state names.
    /// </summary>
    public void MyPreviusChar()
    {
        // C# keeps the sign of %, so -1 % 22 is -1; adding the length and taking % again gives 21
        // when stepping back from 0.
        myShowChar = (((myShowChar - 1) % MYCharacters.myThis.myCharsInfo.Length + MYCharacters.myThis.myCharsInfo.Length) % MYCharacters.myThis.myCharsInfo.Length);
        MainMenoSoundManager.myThis.MyPlay(0);
        myAS.clip = myCharVoice[myShowChar].myVoices[Random.Range(0, myCharVoice[myShowChar].myVoices.Length)];
        myAS.Play();

        for (int i = 0; i <= 4; i++)
        {
            // Each position moves one lower, so 3 becomes -2 and 1 wraps to -5.
            switch (Mathf.Abs(myPosCount[i]))
            {
                case 1:
                    myPosCount[i] = -5;
                    break;
                case 2:
                    myPosCount[i] = -1;
                    break;
                case 3:
                    myPosCount[i] = -2;
                    break;
                case 4:
                    myPosCount[i] = -3;
                    break;
                case 5:
                    myPosCount[i] = -4;
                    break;
            }

            // The image that wraps to position 5 gets the sprite two before the new centre.
            if (myPosCount[i] == -5)
            {
                myShopImages[i].GetComponent<Image>().sprite = MYCharacters.myThis.myCharsInfo[((myShowChar - 2) + MYCharacters.myThis.myCharsInfo.Length) % MYCharacters.myThis.myCharsInfo.Length].mySprite;
            }
            myShopImages[i].GetComponent<Animator>().Play(myPosCount[i].ToString());
        }



        myCharisChanged = true;
        Invoke("MyShowPanel", 0.01f);
    }

    /// <summary>
    /// Front sliders take the player's per-character values from MYGamerProperties, and back
    /// sliders take the myLast values from MYCharacters.
    /// </summary>
    public void MyShowPowersInfo()
    {
        myGhodratSlider.value = MYGamerProperties.myThis.myGhodrat[myShowChar];
        myGhodratBackSlider.value = MYCharacters.myThis.myCharsInfo[myShowChar].myLastGhodrat;
        mySoratSlider.value = MYGamerProperties.myThis.mySpeed[myShowChar];
        mySoratBackSlider.value = MYCharacters.myThis.myCharsInfo[myShowChar].myLastSorat;
        myDeghatSlider.value = MYGamerProperties.myThis.myDeghat[myShowChar];
        myDeghatBackSlider.value = MYCharacters.myThis.myCharsInfo[myShowChar].myLastDeghat;
    }
}

/// <summary>
/// Serializable so each character's clip list can be edited in the inspector.
/// </summary>
[System.Serializable]
public class MYVoiceEntekhab
{
    public AudioClip[] myVoices;
}
