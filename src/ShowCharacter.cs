using UnityEngine;

/// <summary>
/// Menu figure: one child model a character, in character order; only the shown one is active.
/// </summary>
public class ShowCharacter : MonoBehaviour
{
    public void MyShowCharacter()
    {
        MyShowCharacter(MYGamerProperties.myThis.myChar);
    }

    public void MyShowCharacter(int myChar)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i == myChar);
        }
    }
}
