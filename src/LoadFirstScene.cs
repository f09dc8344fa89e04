/*
 * Shows the intro, then asynchronously loads the Meno scene when the intro calls back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadFirstScene : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		VelmeRel.Alraren.ShowIntro(()=>SceneManager.LoadSceneAsync("Meno"));
	}
}
