/*
 * Holds tab button images, two colours and two integer fields; it declares no methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowClothScroll : MonoBehaviour {
    public Image[] myButtons;
    public Color mySelectedButtonColor;
    public Color myNormalButtonColor;
    private int myI;
    private int myLastPanel;


}
