/*
 * Animates dots while enabled: one is added every two seconds, and reaching six dots resets the
 * text to one, so it cycles through one to five.
 */
using UnityEngine;
using UnityEngine.UI;

public class EtesalText : MonoBehaviour {
    private Text myText;

    private void Awake()
    {
        myText = GetComponent<Text>();
    }

    private void OnEnable()
    {
        // Started in OnEnable and cancelled in OnDisable, so repeats do not stack across
        // activations.
        InvokeRepeating("MyAddDot", 2.0f, 2.0f);
    }

    private void OnDisable()
    {
        CancelInvoke("MyAddDot");
    }


    private void MyAddDot()
    {
        myText.text += ".";
        if(myText.text == "......")
        {
            myText.text = ".";
        }
    }
}
