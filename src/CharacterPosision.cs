/*
 * Places the object by linear interpolation between two screen aspect ratios and their positions,
 * once in Start and again on demand from the component's context menu.
 */
using UnityEngine;

public class CharacterPosision : MonoBehaviour {
    public float myMinAspect;
    public float myMinPosX;
    public float myMinPosY;
    [Space]
    public float myMaxAspect;
    public float myMaxPosX;
    public float myMaxPosY;

    // Use this for initialization
    void Start () {
        float myAspect = Screen.width * 1.0f / Screen.height;
        // Min aspect 1.5, max 2.0 and a 1.75 screen give a factor of 0.5, so X lands midway
        // between the two positions. Aspects outside the range extrapolate, and the two aspect
        // fields must differ.
        float myCalPosX = ((myAspect - myMinAspect) / (myMaxAspect - myMinAspect)) * (myMaxPosX - myMinPosX) + myMinPosX;
        float myCalPosY = ((myAspect - myMinAspect) / (myMaxAspect - myMinAspect)) * (myMaxPosY - myMinPosY) + myMinPosY;
        // Y is negated, so the Y fields hold a distance below the origin.
        transform.position = new Vector3(myCalPosX, -myCalPosY, 0);
    }

    [ContextMenu("Change")]
    private void MyChangeAspect()
    {
        float myAspect = Screen.width * 1.0f / Screen.height;
        float myCalPosX = ((myAspect - myMinAspect) / (myMaxAspect - myMinAspect)) * (myMaxPosX - myMinPosX) + myMinPosX;
        float myCalPosY = ((myAspect - myMinAspect) / (myMaxAspect - myMinAspect)) * (myMaxPosY - myMinPosY) + myMinPosY;
        transform.position = new Vector3(myCalPosX, - myCalPosY, 0);
    }
}
