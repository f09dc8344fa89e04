/*
 * Level-up reward entry: an amount, paid as almas or as money.
 */
using UnityEngine;

[System.Serializable]
public class MYJayeze
{
    public bool myIsAlmas;
    public int myJayeze;
}
