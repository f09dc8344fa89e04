/*
 * Switches the scene to low-graphics mode by disabling the heavy objects and enabling the light
 * ones. Awake applies it when MYGamerProperties already has the flag set, and MySetLowQuality sets
 * that flag itself.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class Quality : MonoBehaviour
{
    int myFPS;
    public GameObject[] MyHeavyGameObjects, MyLightGameObjects;
    // Use this for initialization
    void Awake()
    {
        if (MYGamerProperties.myThis.myLowGraphic)
        {
            MySetLowQuality();
        }
        
    }
    public void MySetLowQuality()
    {
        MYGamerProperties.myThis.myLowGraphic = true;
        foreach (var myGameObject in MyHeavyGameObjects)
        {
            myGameObject.SetActive(false);
        }
        foreach (var myGameObject in MyLightGameObjects)
        {
            myGameObject.SetActive(true);
        }
    }
}
