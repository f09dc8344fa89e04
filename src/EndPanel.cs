/*
 * Shows the end-of-match panel. MyShowEndMeno works out money and XP rewards from the win flag and
 * the character's score, and applies them plus any level-up reward to the shared MYGamerProperties
 * singleton. It also pushes the new values through PlayFabManager and starts MyShowInfo. That
 * coroutine animates the XP slider and the money text from the pre-match values kept in the myLast
 * fields up to the new totals, and shows the level-up panel when a level boundary is crossed.
 * MySkipAnimations stops it and jumps the UI straight to the final values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class EndPanel : MonoBehaviour
{

    public Text myWinText;
    public Text myMoneyText;
    public Text myAddMoneyText;
    public Slider myXpSlider;
    public Text myAddXpSliderText;
    public Text myLevelText;
    public Text myBoronzText;
    public Text myNoghreText;
    public Text myTalaText;
    public GameObject myEndPanelGO, myLevelUpPanel, myCoinGO, myAlmasGO, MySkipButton;

    /// <summary>
    /// Rewards for the current match, set in MyShowEndMeno and shown as "+N" labels.
    /// </summary>
    int myAddMoney;
    int myAddXp;

    int myAddCap;

    /// <summary>
    /// Values captured before the rewards are applied; the coroutine moves them toward the new
    /// totals, so they act as animation cursors.
    /// </summary>
    float myLastXp;
    int myLastLevel;
    float myLastMoney;

    float myLastNoghre;
    float myLastBoronz;
    float myLastTala;

    bool myStartAnimation;
    /// <summary>
    /// Set when the reward raises the level; it sends MyShowInfo down the level-up path and is
    /// cleared once the level-up panel has been shown.
    /// </summary>
    bool myLevelUp;

    /// <summary>
    /// Makes rewards and the panel happen once per component instance; nothing here resets it.
    /// </summary>
    bool myEndOnce;

    [Space]
    public int myAddMoneyWin = 200;
    public int myAddMoneyGoal = 50;

    public int myAddXpWin = 10;
    public int myAddXpLoose = 2;
    public int myAddXpGoal = 5;

    public Text myLUJayezeText;
    /// <summary>
    /// Indexed by the level just reached; each entry says which currency is paid and how much.
    /// </summary>
    public MYJayeze[] myLevelUpJayezes;

    private void Start()
    {
        // Kept hidden until MyShowEndMeno opens it.
        myEndPanelGO.SetActive(false);
    }

    /// <summary>
    /// Later calls return at once, so XP and money are granted only on the first call.
    /// </summary>
    public void MyShowEndMeno(bool myWin, MYCharacter2 myChar, int myOpponentScore)
    {
        if (myEndOnce)
            return;
        myEndOnce = true;
        myWinText.text = string.Empty;
        myMoneyText.text = MYGamerProperties.myThis.myMoney.ToString("N0");
        // The slider spans from the current level's XP threshold to the next one. At the last
        // level, Clamp keeps the index inside the array, so min and max both use the final entry.
        myXpSlider.minValue = MYCharacters.myThis.myXpToLevelUp[MYGamerProperties.myThis.myLevel];
        myXpSlider.maxValue = MYCharacters.myThis.myXpToLevelUp[Mathf.Clamp(MYGamerProperties.myThis.myLevel + 1, 0, MYCharacters.myThis.myXpToLevelUp.Length - 1)];
        myXpSlider.value = MYGamerProperties.myThis.myXp;
        // Levels are stored zero-based and shown one-based.
        myLevelText.text = (MYGamerProperties.myThis.myLevel + 1).ToString();

        myLastXp = MYGamerProperties.myThis.myXp;
        myLastLevel = MYGamerProperties.myThis.myLevel;
        myLastMoney = MYGamerProperties.myThis.myMoney;

        PlayFabManager.myThis.MySetUserData("toop", MYGamerProperties.myThis.myToop);
        PlayFabManager.myThis.MySetUserData("toopsTedad", 0);

        if (myWin)
        {
            PlayFabManager.myThis.myIsLastGameWin = true;

            MainMenoSoundManager.myThis.MyPlay(3);
            myWinText.text = "ﯼﺩﺮﺑ";

            myAddMoney = (myAddMoneyGoal * myChar.myScore) + myAddMoneyWin;
            myAddXp = (myAddXpGoal * myChar.myScore) + myAddXpWin;

            MYGamerProperties.myThis.myNumberOfWins++;
            PlayFabManager.myThis.MySetUserData("myNumberOfWins", MYGamerProperties.myThis.myNumberOfWins);
            PlayFabManager.myThis.MyAddWin();
        }
        else
        {
            PlayFabManager.myThis.myIsLastGameWin = false;

            MainMenoSoundManager.myThis.MyPlay(4);
            myWinText.text = "ﯽﺘﺧﺎﺑ";

            // A loss pays only per goal, so a loss with score 0 gives 0 money, and the money label
            // later stays hidden.
            myAddMoney = (myAddMoneyGoal * myChar.myScore);
            myAddXp = (myAddXpGoal * myChar.myScore) + myAddXpLoose;
        }

        PlayFabManager.myThis.MySetUserData("moneyGain", myAddMoney);
        PlayFabManager.myThis.MyUpdateData();

        MYGamerProperties.myThis.myMoney += myAddMoney;
        MYGamerProperties.myThis.myXp += myAddXp;
        // MyGetLevel recomputes the level from the new XP. Comparing it with myLastLevel detects a
        // level-up, and the reward is taken from the entry at the new level.
        MYGamerProperties.myThis.myLevel = MYGamerProperties.myThis.MyGetLevel();

        if (MYGamerProperties.myThis.myLevel > myLastLevel)
        {
            if (myLevelUpJayezes[MYGamerProperties.myThis.myLevel].myIsAlmas)
            {
                MYGamerProperties.myThis.myAlmas += myLevelUpJayezes[MYGamerProperties.myThis.myLevel].myJayeze;
                PlayFabManager.myThis.MySetUserData("almas", MYGamerProperties.myThis.myAlmas);
            }
            else
            {
                MYGamerProperties.myThis.myMoney += myLevelUpJayezes[MYGamerProperties.myThis.myLevel].myJayeze;
                PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
            }
            myLevelUp = true;
        }

        myAddMoneyText.text = "+" + myAddMoney;
        myAddXpSliderText.text = "+" + myAddXp;

        // The labels stay hidden so the coroutine can reveal them one after another.
        myAddXpSliderText.gameObject.SetActive(false);
        myAddMoneyText.gameObject.SetActive(false);

        myEndPanelGO.SetActive(true);
        myLevelUpPanel.SetActive(false);

        StartCoroutine(MyShowInfo());

        if (PlayFabManager.myThis.myLoggedIn)
        {
            PlayFabManager.myThis.MySetUserData("level", MYGamerProperties.myThis.myLevel);
            PlayFabManager.myThis.MySetUserData("xp", MYGamerProperties.myThis.myXp);
            PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
            PlayFabManager.myThis.MyUpdateData();
        }
    }

    /// <summary>
    /// The speed is the total gain divided by 4 per second, so the bar fills in about 4 seconds
    /// whatever the amount. For example, 25 XP moves at 6.25 per second. Money uses the gain
    /// divided by 2, so about 2 seconds.
    /// </summary>
    IEnumerator MyShowInfo()
    {
        yield return new WaitForSecondsRealtime(.5f);

        // Turning the label off and on again makes its components receive OnDisable and OnEnable,
        // even if it was already active.
        myAddXpSliderText.gameObject.SetActive(false);
        myAddXpSliderText.gameObject.SetActive(true);
        float myFinalSpeed;
        myFinalSpeed = MYGamerProperties.myThis.myXp - myLastXp;

        do
        {
            // Normal path: the slider stays on the current level's range, and the loop ends once
            // the cursor reaches the new XP. MoveTowards returns the exact target, so the equality
            // test is met.
            if (myLevelUp == false)
            {
                myXpSlider.minValue = MYCharacters.myThis.myXpToLevelUp[MYGamerProperties.myThis.myLevel];
                myXpSlider.maxValue = MYCharacters.myThis.myXpToLevelUp[Mathf.Clamp(MYGamerProperties.myThis.myLevel + 1, 0, MYCharacters.myThis.myXpToLevelUp.Length - 1)];
                myLastXp = Mathf.MoveTowards(myLastXp, MYGamerProperties.myThis.myXp, (myFinalSpeed / 4) * Time.deltaTime);
                myXpSlider.value = myLastXp;
                myLevelText.text = (MYGamerProperties.myThis.myLevel + 1).ToString();
                if (myLastXp == MYGamerProperties.myThis.myXp)
                    break;
            }
            else
            {
                // Level-up path: the old level's range is kept so the bar fills to its end. Once
                // the cursor passes that maximum, the reward panel shows for 1 second; then
                // myLevelUp is cleared and later frames use the normal path.
                myXpSlider.minValue = MYCharacters.myThis.myXpToLevelUp[myLastLevel];
                myXpSlider.maxValue = MYCharacters.myThis.myXpToLevelUp[Mathf.Clamp(myLastLevel + 1, 0, MYCharacters.myThis.myXpToLevelUp.Length - 1)];
                myLastXp = Mathf.MoveTowards(myLastXp, MYGamerProperties.myThis.myXp, (myFinalSpeed / 4) * Time.deltaTime);

                if (myLastXp >= myXpSlider.maxValue)
                {
                    myLUJayezeText.text = myLevelUpJayezes[MYGamerProperties.myThis.myLevel].myJayeze.ToString();
                    if (myLevelUpJayezes[MYGamerProperties.myThis.myLevel].myIsAlmas)
                    {
                        myCoinGO.SetActive(false);
                        myAlmasGO.SetActive(true);
                    }
                    else
                    {
                        myCoinGO.SetActive(true);
                        myAlmasGO.SetActive(false);
                    }
                    myEndPanelGO.SetActive(false);
                    myLevelUpPanel.SetActive(true);

                    MainMenoSoundManager.myThis.MyPlay(2);

                    PlayFabManager.myThis.MyUpdateData();
                    // While this wait runs, the XP loop is paused and the cursor does not move.
                    yield return new WaitForSecondsRealtime(1);
                    myEndPanelGO.SetActive(true);
                    myLevelUpPanel.SetActive(false);
                    myLevelUp = false;
                }

                myXpSlider.value = myLastXp;
            }
            yield return null;
        }
        while (myLastXp <= MYGamerProperties.myThis.myXp);

        // Snaps the slider to the exact final state for the new level.
        myXpSlider.minValue = MYCharacters.myThis.myXpToLevelUp[MYGamerProperties.myThis.myLevel];
        myXpSlider.maxValue = MYCharacters.myThis.myXpToLevelUp[Mathf.Clamp(MYGamerProperties.myThis.myLevel + 1, 0, MYCharacters.myThis.myXpToLevelUp.Length - 1)];
        myXpSlider.value = MYGamerProperties.myThis.myXp;
        myLevelText.text = (MYGamerProperties.myThis.myLevel + 1).ToString();

        yield return new WaitForSecondsRealtime(1);

        myAddMoneyText.gameObject.SetActive(false);
        // The money label appears only for a nonzero reward.
        if (myAddMoney != 0)
            myAddMoneyText.gameObject.SetActive(true);

        myFinalSpeed = MYGamerProperties.myThis.myMoney - myLastMoney;

        while (true)
        {
            // With a zero reward the values are already equal, so this goes straight to the
            // 1-second wait.
            if (myLastMoney != MYGamerProperties.myThis.myMoney)
            {
                myLastMoney = Mathf.MoveTowards(myLastMoney, MYGamerProperties.myThis.myMoney, (myFinalSpeed / 2) * Time.deltaTime);
                myMoneyText.text = myLastMoney.ToString("N0");

                yield return null;
            }
            else
            {
                yield return new WaitForSecondsRealtime(1);
                break;
            }
        }

        myBoronzText.color = Color.white;
        myNoghreText.color = Color.white;
        myTalaText.color = Color.white;

        // The skip button is no longer useful once all animations have finished.
        MySkipButton.SetActive(false);
    }

    /// <summary>
    /// Stops every coroutine on this component, then writes the same end state that MyShowInfo
    /// would reach.
    /// </summary>
    public void MySkipAnimations()
    {
        StopCoroutine("MyShowInfo");
        StopAllCoroutines();

        myMoneyText.text = MYGamerProperties.myThis.myMoney.ToString("N0");
        myXpSlider.minValue = MYCharacters.myThis.myXpToLevelUp[MYGamerProperties.myThis.myLevel];
        myXpSlider.maxValue = MYCharacters.myThis.myXpToLevelUp[Mathf.Clamp(MYGamerProperties.myThis.myLevel + 1, 0, MYCharacters.myThis.myXpToLevelUp.Length - 1)];
        myXpSlider.value = MYGamerProperties.myThis.myXp;
        myLevelText.text = (MYGamerProperties.myThis.myLevel + 1).ToString();
        myAddXpSliderText.gameObject.SetActive(false);
        myAddMoneyText.gameObject.SetActive(false);
        myBoronzText.color = Color.white;
        myNoghreText.color = Color.white;
        myTalaText.color = Color.white;
        MySkipButton.SetActive(false);
    }
}
