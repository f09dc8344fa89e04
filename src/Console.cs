using UnityEngine;

/// <summary>
/// In the global namespace, so ConsoleShow's Console is this one and not System.Console.
/// </summary>
public class Console : MonoBehaviour
{
    public static Console myThis;
    public GameObject myPanel;

    void Awake()
    {
        myThis = this;
    }

    public void OnShow()
    {
        myPanel.SetActive(true);
    }
}
