using UnityEngine;

/// <summary>
/// Player figure in a match: one child model a character, in character order, under the player
/// object; only the model of the player's MYCharacter2.myChar is active, so the player's
/// GetComponentInChildren finds that model's Animator.
/// </summary>
public class ShowCharacterGame : MonoBehaviour
{
    public void MyShowCharacter()
    {
        int myChar = GetComponentInParent<MYCharacter2>().myChar;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i == myChar);
        }
    }
}
