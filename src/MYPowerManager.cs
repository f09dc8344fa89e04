/*
 * Handles paying for power-ups during a match. On start it shows the almas balance and the sprites
 * for the three equipped power-up slots. MyUsePower takes myPowerCost off the shared balance,
 * saves the balance through PlayFabManager and plays the coin animation. The UNet serialization
 * overrides write nothing.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class MYPowerManager : NetworkBehaviour
{
    public static MYPowerManager myThis;
    public Animator myCoinGO;
    public Text myCoinText;
    public int myPowerCost;
    public Text myPriceText;
    public Image myPowerImage0;
    public Image myPowerImage1;
    public Image myPowerImage2;

    void Awake()
    {
        // Set in Awake so other scripts, such as TutorialManager, can reach it.
        myThis = this;
    }

    void Start()
    {
        myCoinText.text = MYGamerProperties.myThis.myAlmas.ToString("N0");
        // Each myPowerUps entry is an index into myPowersImages.
        myPowerImage0.sprite = MYCharacters.myThis.myPowersImages[MYGamerProperties.myThis.myPowerUps[0]];
        myPowerImage1.sprite = MYCharacters.myThis.myPowersImages[MYGamerProperties.myThis.myPowerUps[1]];
        myPowerImage2.sprite = MYCharacters.myThis.myPowersImages[MYGamerProperties.myThis.myPowerUps[2]];
    }

    void MySubtractMoneyText(int myCost)
    {
        MYGamerProperties.myThis.myAlmas = MYGamerProperties.myThis.myAlmas - myCost;
        myCoinText.text = MYGamerProperties.myThis.myAlmas.ToString("N0");
        PlayFabManager.myThis.MySetUserData("almas", MYGamerProperties.myThis.myAlmas);
        myCoinGO.Play("On");
    }

    /// <summary>
    /// Does nothing while the tutorial runs. The cost is charged before the zero check, so a cost
    /// of 0 charges nothing this time and then becomes 1 for later uses.
    /// </summary>
    public void MyUsePower()
    {
        if (MYGamerProperties.myThis.myShowTutorial)
            return;
        MySubtractMoneyText(myPowerCost);
        if (myPowerCost == 0)
            myPowerCost = 1;
        myPriceText.text = myPowerCost.ToString();
    }

    void UNetVersion()
    {
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        // Returning false tells UNet that nothing was written.
        return false;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }
}
