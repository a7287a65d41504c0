using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WinScreen : MonoBehaviour
{
	// Start is called before the first frame update

	IEnumerator Start()
	{
		// Shows the win screen for 5 s, then resets progress to the first level with one life.
		yield return new WaitForSeconds(5);

		LevelManager.lvl = 2;
		PlayerPrefs.SetInt("lvl", 2);

		LevelManager.lives = 1;
		PlayerPrefs.SetInt("lives", 1);

		SceneManager.LoadScene(0);
	}

	// Update is called once per frame
	void Update()
	{
		
	}
}
