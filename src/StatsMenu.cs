using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StatsMenu : MonoBehaviour
{
	public AudioSource _AS;
	public Text _Text;

	// Start is called before the first frame update
	void Start()
	{
		// Shows the build index minus one, so index 2 appears as level 1.
		_Text.text = "Level: " + (LevelManager.lvl-1).ToString();

		StartCoroutine(Load());

		InvokeRepeating("DText", 0.5f, 0.5f);
	}

	// Update is called once per frame
	void Update()
	{
		
	}

	void DText()
    {
		_Text.enabled = !_Text.enabled;
	}

	IEnumerator Load()
    {
        // The level loads only after the jingle finishes.
        yield return new WaitUntil(() => _AS.isPlaying == false);
		SceneManager.LoadScene(LevelManager.lvl);
	}
}
