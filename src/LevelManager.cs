/*
 * Runs one level. Awake hides every block, stair and gold sprite, deactivates the enemies and the
 * player, and wires the on-screen buttons to PlayerController. It then starts VisibleLvl, which
 * reveals the level in batches before turning the player and enemies on. Update opens the exit
 * once all gold is taken and refreshes the stats text. End and Dead, called from the player, lead
 * to static helpers that keep lvl and lives across scene loads and in PlayerPrefs and go through
 * the StatsMenu scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class LevelManager : MonoBehaviour
{
	public int Score;
	/// <summary>
	/// Static so the count survives scene loads; Menu seeds it from PlayerPrefs.
	/// </summary>
	public static int lives;

	public int HaveGold;
	public int AllGold;

	public GameObject _EndStairs;
	public GameObject _Player;
	public Block[] _Blocks;
	public GameObject[] _Stairs;
	public GameObject[] _Golds;
	public EnemyController[] _Enemys;

	/// <summary>
	/// Number of sprites revealed before VisibleLvl pauses.
	/// </summary>
	public int _LoadBlockInFrame = 4;

	public Text _StatsText;

	public Button _KirkaLeft, _KirkaRight;
	public Button _MoveRight, _MoveLeft, _MoveUp, _MoveDown;

	public GameObject _EndWindow;

	/// <summary>
	/// Gives each button an EventTrigger. The pick buttons act on pointer down only, sending 0 for
	/// left and 1 for right. Left and up send 1, right and down send 2, and pointer up sends 0,
	/// matching the codes PlayerController reads.
	/// </summary>
	void SetControl()
    {
		var con = _KirkaLeft.gameObject.AddComponent<EventTrigger>();
		EventTrigger.TriggerEvent value = new EventTrigger.TriggerEvent();
		EventTrigger.Entry en = new EventTrigger.Entry();
		value.AddListener((eventData) => { _Player.GetComponent<PlayerController>().OnKirka(0); });
		en.eventID = EventTriggerType.PointerDown;
		en.callback = value;
		con.triggers.Add(en);

		con = _KirkaRight.gameObject.AddComponent<EventTrigger>();
		value = new EventTrigger.TriggerEvent();
		en = new EventTrigger.Entry();
		value.AddListener((eventData) => { _Player.GetComponent<PlayerController>().OnKirka(1); });
		en.eventID = EventTriggerType.PointerDown;
		en.callback = value;
		con.triggers.Add(en);

		
		// Setting the value on press and 0 on release means movement lasts only while the button
		// is held.
		con = _MoveLeft.gameObject.AddComponent<EventTrigger>();
		value = new EventTrigger.TriggerEvent();
		en = new EventTrigger.Entry();
		value.AddListener((eventData) => { _Player.GetComponent<PlayerController>().OnLeftRight(1); });
		en.eventID = EventTriggerType.PointerDown;
		en.callback = value;
		con.triggers.Add(en);
		value = new EventTrigger.TriggerEvent();
		en = new EventTrigger.Entry();
		value.AddListener((eventData) => { _Player.GetComponent<PlayerController>().OnLeftRight(0); });
		en.eventID = EventTriggerType.PointerUp;
		en.callback = value;
		con.triggers.Add(en);

		con = _MoveRight.gameObject.AddComponent<EventTrigger>();
		value = new EventTrigger.TriggerEvent();
		en = new EventTrigger.Entry();
		value.AddListener((eventData) => { _Player.GetComponent<PlayerController>().OnLeftRight(2); });
		en.eventID = EventTriggerType.PointerDown;
		en.callback = value;
		con.triggers.Add(en);
		value = new EventTrigger.TriggerEvent();
		en = new EventTrigger.Entry();
		value.AddListener((eventData) => { _Player.GetComponent<PlayerController>().OnLeftRight(0); });
		en.eventID = EventTriggerType.PointerUp;
		en.callback = value;
		con.triggers.Add(en);

		con = _MoveUp.gameObject.AddComponent<EventTrigger>();
		value = new EventTrigger.TriggerEvent();
		en = new EventTrigger.Entry();
		value.AddListener((eventData) => { _Player.GetComponent<PlayerController>().OnUpDown(1); });
		en.eventID = EventTriggerType.PointerDown;
		en.callback = value;
		con.triggers.Add(en);
		value = new EventTrigger.TriggerEvent();
		en = new EventTrigger.Entry();
		value.AddListener((eventData) => { _Player.GetComponent<PlayerController>().OnUpDown(0); });
		en.eventID = EventTriggerType.PointerUp;
		en.callback = value;
		con.triggers.Add(en);

		con = _MoveDown.gameObject.AddComponent<EventTrigger>();
		value = new EventTrigger.TriggerEvent();
		en = new EventTrigger.Entry();
		value.AddListener((eventData) => { _Player.GetComponent<PlayerController>().OnUpDown(2); });
		en.eventID = EventTriggerType.PointerDown;
		en.callback = value;
		con.triggers.Add(en);
		value = new EventTrigger.TriggerEvent();
		en = new EventTrigger.Entry();
		value.AddListener((eventData) => { _Player.GetComponent<PlayerController>().OnUpDown(0); });
		en.eventID = EventTriggerType.PointerUp;
		en.callback = value;
		con.triggers.Add(en);
	}

	void Awake()
    {
		// The Finish-tagged object sits under the exit stairs. Its parent is hidden here and shown
		// by Update.
		_EndStairs = GameObject.FindGameObjectWithTag("Finish").transform.parent.gameObject;
		_EndStairs.SetActive(false);

		_Blocks = FindObjectsOfType<Block>();
		foreach (Block item in _Blocks)
		{
			item.GetComponent<SpriteRenderer>().enabled = false;
		}

		_Stairs = GameObject.FindGameObjectsWithTag("Stairs");
		foreach (GameObject item in _Stairs)
		{
			item.GetComponent<SpriteRenderer>().enabled = false;
		}

		_Golds = GameObject.FindGameObjectsWithTag("Gold");
		foreach (GameObject item in _Golds)
		{
			item.GetComponent<SpriteRenderer>().enabled = false;
		}

		_Enemys = FindObjectsOfType<EnemyController>();
		foreach (EnemyController item in _Enemys)
		{
			item.gameObject.SetActive(false);
		}

		// SetControl reads _Player, so this assignment must come first.
		_Player = FindObjectOfType<PlayerController>().gameObject;

		SetControl();

		// The player stays inactive until VisibleLvl has revealed the level.
		_Player.SetActive(false);

		StartCoroutine(VisibleLvl());

		// Expects an object named StatsPanel whose first child holds the Text.
		_StatsText = GameObject.Find("StatsPanel").transform.GetChild(0).gameObject.GetComponent<Text>();
	}

	IEnumerator VisibleLvl()
    {
		int it = 0;
		foreach (Block item in _Blocks)
		{
			it++;
			item.GetComponent<SpriteRenderer>().enabled = true;
			if (it == _LoadBlockInFrame)
			{
				it = 0;
				// The wait is deltaTime divided by the block count, a fraction of one frame, so
				// each pause lasts until the next frame. For example, 100 blocks in batches of 4
				// give 25 pauses.
				yield return new WaitForSeconds(1f * Time.deltaTime / _Blocks.Length);
			}
		}
		// The stairs restart the batch count.
		it = 0;
		foreach (GameObject item in _Stairs)
		{
			it++;
			item.GetComponent<SpriteRenderer>().enabled = true;
			if (it == _LoadBlockInFrame)
			{
				it = 0;
				yield return new WaitForSeconds(1f * Time.deltaTime / _Stairs.Length);
			}
		}


		// Gold appears all at once, without pauses.
		foreach (GameObject item in _Golds)
		{
			item.GetComponent<SpriteRenderer>().enabled = true;
		}
		
		_Player.SetActive(true);

		foreach (EnemyController item in _Enemys)
		{
			item.gameObject.SetActive(true);
		}
	}

	void Start()
	{
		// Counted in Start, before any pickup destroys a gold object.
		AllGold = GameObject.FindGameObjectsWithTag("Gold").Length;
        
	}

	// Update is called once per frame
	void Update()
	{
		// The activeSelf test stops SetActive from running every frame. A level with no gold gives
		// 0 == 0, so it opens the exit at once.
		if(HaveGold == AllGold && !_EndStairs.activeSelf)
        {
			_EndStairs.SetActive(true);
		}

		_StatsText.text = "Lives: " + lives + " | " + "score: " + Score;

	}

	public void End()
    {
		_Player.SetActive(false);

		NextLVL();
	}

	/// <summary>
	/// Called after the player's death blink. With 1 life, the player drops to 0, saves it and
	/// reloads the level with an ad. With 0 lives, the end window opens instead.
	/// </summary>
	public void Dead()
	{
		_Player.SetActive(false);

		if (lives > 0)
		{
			lives--;

			PlayerPrefs.SetInt("lives", lives);
			
			ReloadLVL();
		}
		else
        {
			_EndWindow.SetActive(true);
		}
		
	}

	public static int lvl = 2;
    /// <summary>
    /// Levels advance by build index. With 6 scenes and current index 3, next is 4, which is below
    /// 5, so the level is saved and one life is added. From index 4, next is 5 and WinScreen loads.
    /// </summary>
    public static void NextLVL()
    {
		int next = SceneManager.GetActiveScene().buildIndex + 1;

		if (next < SceneManager.sceneCountInBuildSettings-1)
		{
			lvl = next;
			lives++;
			PlayerPrefs.SetInt("lvl", next);
			PlayerPrefs.SetInt("lives", lives);

			SceneManager.LoadScene("StatsMenu");
		}
		else
        {
			SceneManager.LoadScene("WinScreen");
        }
	}

	public static void ReloadLVL()
    {
		// StatsMenu loads the scene stored in lvl, so saving the current index restarts this
		// level. ReloadLVLnoAD does the same without the full-screen ad.
		lvl = SceneManager.GetActiveScene().buildIndex;

		FindObjectOfType<AdControler>().Call_FullScreenBanner();

		SceneManager.LoadScene("StatsMenu");
	}

	public static void ReloadLVLnoAD()
	{
		lvl = SceneManager.GetActiveScene().buildIndex;

		SceneManager.LoadScene("StatsMenu");
	}

}
