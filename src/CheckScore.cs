/*
 * Detects a goal on the server by requiring the object to enter both a left and a right goal
 * trigger, in either order, within five seconds. Entering one side sets its flag and schedules a
 * reset of both flags, and a centre trigger clears both at once. Completing the pair shows the
 * goal UI on both players.
 */
using UnityEngine;
using UnityEngine.Networking;

public class CheckScore : NetworkBehaviour
{

	private bool myLeftGoal = false;
	private bool myRightGoal = false;
	public ParticleSystem myGoalParticle;
	PlaySound myPS;

	void Awake()
	{
		myPS = GetComponent<PlaySound>();
	}

	void OnTriggerEnter(Collider myC) 
	{
		// Only the server instance judges goals; on clients the flags are never set.
		if (!GetComponent<NetworkIdentity>().isServer)
		{
			return;
		}

		// Objects without MYTag are ignored. The three tag checks are separate ifs, not else-ifs.
		if (myC.gameObject.GetComponent<MYTag>() == null)
		{
			return;
		}
			
		if (myC.gameObject.GetComponent<MYTag>().myTag == "GoalC")
		{
			MyResetFlags();
		}
		if (myC.gameObject.GetComponent<MYTag>().myTag == "GoalL")
		{
			if (myRightGoal)
			{
				// Cancels the pending 5 second reset before MyGoalScored queues its 2 second one.
				CancelInvoke();
				MyGoalScored();
			}
			else
			{
				myLeftGoal = true;
				Invoke("MyResetFlags", 5f);
			}
		}
		if (myC.gameObject.GetComponent<MYTag>().myTag == "GoalR")
		{
			if (myLeftGoal)
			{
				// CancelInvoke with no argument cancels every pending Invoke on this behaviour.
				CancelInvoke();
				MyGoalScored();
			}
			else
			{
				myRightGoal = true;
				Invoke("MyResetFlags", 5f);
			}
		}
	}

	public void MyResetFlags()
	{
		myLeftGoal = false;
		myRightGoal = false;
	}

	public void MyGoalScored()
	{
		// In the tutorial no reset is queued after the cancel, so the flags stay set until GoalC
		// clears them.
		if (MYGamerProperties.myThis.myShowTutorial)
		{
			return;
		}
		// Both flags stay set for these 2 seconds, so re-entering either side in that window
		// scores again.
		Invoke("MyResetFlags", 2f);
		TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().MyShowGoalUi();
		TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().MyShowGoalUi();
	}

	[ClientRpc]
	public void RpcMyPlayGoalParticle()
	{
		myPS.MyPlay(0.5f,1f,8);

		if (!myGoalParticle.isPlaying && !MYGamerProperties.myThis.myLowGraphic)
		{
			// The vibration length is 400 times the setting; for example, a setting of 2 gives
			// 800.
			Vibration.Vibrate(400*(int)MYGamerProperties.myThis.myVibrateSetting);

			if (!MYGamerProperties.myThis.myLowGraphic)
			{
				myGoalParticle.Play();
			}
		}
	}


}
