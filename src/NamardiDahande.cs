/*
 * MonoBehaviour with only an explicit empty constructor and no behaviour.
 */
using UnityEngine;
using DG.Tweening;

public class NamardiDahande : MonoBehaviour {
  

    public NamardiDahande()
    {

    }

   
}
