using UnityEngine;

/// <summary>
/// A name CheckScore reads on the goal triggers: "GoalL", "GoalR" or "GoalC".
/// </summary>
public class MYTag : MonoBehaviour
{
    public string myTag;
}
