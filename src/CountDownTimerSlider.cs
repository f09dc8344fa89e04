/*
 * Drains an Image fill from full, restarting whenever the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountDownTimerSlider : MonoBehaviour {
    private Image myTimerImage;

    private void Awake()
    {
        myTimerImage = GetComponent<Image>();
    }

    private void OnEnable()
    {
        myTimerImage.fillAmount = 1;
    }
    private void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so the fill drops 0.05 per second
        // and empties after 20 seconds.
        myTimerImage.fillAmount -= 0.05f * Time.deltaTime;
    }
}
