/*
 * Picks a Text's font from its first character: ASCII letters in either case get myEngFont, and
 * anything else gets myPerFont.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeFont : MonoBehaviour {
    public static ChangeFont myThis;

    [SerializeField] private Font myPerFont;
    [SerializeField] private Font myEngFont;

    private void Awake()
    {
        myThis = this;
    }

    public void MyChangeText(Text myText)
    {
        // An empty text keeps its font.
        if (myText.text.Length == 0)
        {
            return;
        }
        // && binds tighter than ||, so this tests the uppercase range or the lowercase range;
        // digits and punctuation fall through to myPerFont.
        if (myText.text[0] >= 'A' && myText.text[0] <= 'Z' || myText.text[0] >= 'a' && myText.text[0] <= 'z')
        {
            myText.font = myEngFont;
        }
        else
        {
            myText.font = myPerFont;
        }
    }
}
