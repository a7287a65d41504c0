/*
 * Main menu. It restores the sound setting and the saved level and lives from PlayerPrefs, and
 * shows Continue only when the saved level is past index 2. It blinks a text and starts play
 * through the StatsMenu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
	public Button _ButtonContinue;
	public Button _ButtonStart;

	public Toggle _SoundSwitch;

	public Text _Text;

	private void Awake()
    {
		// With nothing saved, the default 1 means sound on, and any positive volume ticks the
		// toggle.
		AudioListener.volume = PlayerPrefs.GetFloat("sound", 1);

		if (AudioListener.volume > 0)
		{
			_SoundSwitch.isOn = true;
		}
		else
        {
			_SoundSwitch.isOn = false;
		}

		// Added after isOn is set, so the initial value doesn't trigger ChangeSound.
		_SoundSwitch.onValueChanged.AddListener(ChangeSound);
	}

	// Start is called before the first frame update
	void Start()
	{
		LevelManager.lvl = PlayerPrefs.GetInt("lvl", 2);
		LevelManager.lives = PlayerPrefs.GetInt("lives", 1);

		if (LevelManager.lvl > 2)
		{
			_ButtonContinue.gameObject.SetActive(true);
		}
		else
		{
			_ButtonContinue.gameObject.SetActive(false);
			_ButtonStart.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -60);
		}

		InvokeRepeating("DText", 0.5f, 0.5f);
	}

	/// <summary>
	/// skippedTick skips one toggle while the text is shown. With 0.5 s repeats, the text is
	/// visible for 1 s and hidden for 0.5 s.
	/// </summary>
	int skippedTick;
	void DText()
    {
        if (skippedTick == 0 && _Text.enabled)
        {
			skippedTick = 1;
			return;
        }
		skippedTick = 0;

		_Text.enabled = !_Text.enabled;
    }

	// Update is called once per frame
	void Update()
	{

	}

	public void ClickContinue()
    {
		SceneManager.LoadScene("StatsMenu");
	}

	public void ClickStart()
    {
		// Resets progress to level index 2 with one life, both in memory and in PlayerPrefs.
		LevelManager.lvl = 2;
		PlayerPrefs.SetInt("lvl", 2);

		LevelManager.lives = 1;
		PlayerPrefs.SetInt("lives", 1);

		SceneManager.LoadScene("StatsMenu");
		
	}

	public void ChangeSound(bool v)
    {
		int volume = 0;
		if (v)
		{
			volume = 1;
		}
		else
        {
			volume = 0;
		}

		AudioListener.volume = volume;
		PlayerPrefs.SetFloat("sound", volume);
	}

}
