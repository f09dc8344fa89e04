/*
 * When the scene starts with a stored restart game name, this rejoins a match as host or as
 * client, depending on the stored flag. It then clears the name so the restart runs only once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckForAgain : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if(MYGamerProperties.myThis.myRestartGameName != string.Empty)
        {
            if(MYGamerProperties.myThis.myRestartGameHost)
            {
                MatchMakerUI.myThis.myNLM.MyRestartGameHost();
            }
            else
            {
                MatchMakerUI.myThis.myNLM.MyRestartGameJoin();
            }
            MYGamerProperties.myThis.myRestartGameName = string.Empty;
        }
	}
}
