/*
 * Formats a signed amount onto this object's Text, green with a plus sign or red with the minus
 * from ToString, then replays the Grow animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddAmount : MonoBehaviour {

    private Animator myAnimator;
    private Text myText;

    private void Awake()
    {
        myAnimator = GetComponent<Animator>();
        myText = GetComponent<Text>();
    }

    public void MyShowAmountChange(int myAmount)
    {
        // Zero returns early, so nothing changes.
        if (myAmount == 0)
            return;

        if (myAmount > 0)
        {
            myText.text = "+" + myAmount;
            myText.color = Color.green;
        }
        else
        {
            myText.text = myAmount.ToString();
            myText.color = Color.red;
        }
        myAnimator.Play("Grow");
    }
}
