using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EndWindow : MonoBehaviour
{
	public Button B_ShowVideo;

	public Button B_Close;

	// Start is called before the first frame update
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{
		
	}

	/// <summary>
	/// The button hides only when the rewarded video call reports success, so a failed call can be
	/// retried.
	/// </summary>
	public void ShowVidio()
    {
		var shown = FindObjectOfType<AdControler>().Call_RewardedVideo();

		if(shown)
        {
			B_ShowVideo.gameObject.SetActive(false);
		}
		
	}

	public void Close()
    {
		// Resets progress to the first level, build index 2, with one life.
		PlayerPrefs.SetInt("lives", 1);
		PlayerPrefs.SetInt("lvl", 2);

		SceneManager.LoadScene(0);
	}
}
