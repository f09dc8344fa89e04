/*
 * On a click on this object's collider, triggers Hit on each active child whose Animator is in the
 * Idle state on layer 0, so a hit only starts from Idle.
 */
using UnityEngine;

public class HitCharMeno : MonoBehaviour {

    private void OnMouseDown()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                if (transform.GetChild(i).GetComponent<Animator>())
                {
                    if (transform.GetChild(i).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                    {
                        transform.GetChild(i).GetComponent<Animator>().SetTrigger("Hit");
                    }
                }
            }
        }
    }
}
