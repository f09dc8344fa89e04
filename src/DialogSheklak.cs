/*
 * Fills each image from the selected dialog basket, six sprites per basket; basket 1, image 2
 * reads index 1 * 6 + 2 = 8.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogSheklak : MonoBehaviour {
    public Image[] myImages;

	// Use this for initialization
	void Start () {
        for (int i = 0; i < myImages.Length; i++)
        {
            myImages[i].sprite = MYCharacters.myThis.myDialogSprites[MYGamerProperties.myThis.myDialogBaste * 6 + i];
        }
	}
}
