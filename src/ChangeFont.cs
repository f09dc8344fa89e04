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
