/*
 * Relays MyShow calls to the OnShow method of the static Console.myThis instance.
 */
using UnityEngine;
using Backtory.UI;
using System;

public class ConsoleShow : MonoBehaviour
{
    public void MyShow()
    {
        Console.myThis.OnShow();
    }
}
