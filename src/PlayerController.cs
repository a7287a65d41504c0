/*
 * Controls the player character. Button callbacks set LeftRight, UpDown and digging. FixedUpdate
 * turns these into climbing on ladders, hanging on Trub bars and walking, and feeds the animator
 * integers. Update keeps the camera on the player within the CamZone limits. Trigger callbacks
 * track the ladder or bar in use, collect gold into LevelManager, finish the level, and kill the
 * player on contact with an active enemy. Dead blinks the sprite and then hands over to
 * LevelManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	public float DistanceMin;

	public float SpeedMove;

	public Animator _AnimatorPlayer;

	public int _IsFall;

	public int Move, Kirka, Stairs, Truba, StairsStop;

	/// <summary>
	/// 0 is none, 1 is left and 2 is right. UpDown uses 1 for up and 2 for down.
	/// </summary>
	public int LeftRight;
	public int UpDown;

	public AnimatorStateInfo _AsiPlayer;

	public GameObject _CrackRay;

	public GameObject UsedStairs;

	public Camera _Camera;

	//Audio
	public AudioSource _AudioSource;
	public AudioClip s_Kirka;
	public AudioClip s_GameOver;
	public AudioClip s_Move;
	public AudioClip s_Stairs;
	public AudioClip s_PickUp;

	public int _OrtSize = 7;

    public bool _IsDead = false;

    public Rigidbody2D _RB;

    public CamZone _CamZone;

    float CamYpos;

	public AudioClip _Dead;

    // Start is called before the first frame update
    void Start()
	{
		_Camera = Camera.main;
		_RB = GetComponent<Rigidbody2D>();
        _CamZone = FindObjectOfType<CamZone>();
	}

	void Update()
    {
        CamYpos = transform.position.y;
        // Only y is clamped, keeping a view half-height of _OrtSize inside the zone. With bottom
        // -20, top 20 and size 7, the camera y stays within -13..13.
        CamYpos = Mathf.Clamp(CamYpos, _CamZone._Lim.w + _OrtSize, _CamZone._Lim.z - _OrtSize);
        _Camera.transform.position = new Vector3(transform.position.x, CamYpos, -10);
		// Zooms toward _OrtSize at 10 units per second.
		_Camera.orthographicSize = Mathf.MoveTowards(_Camera.orthographicSize, _OrtSize, Time.deltaTime * 10);

		_AsiPlayer = _AnimatorPlayer.GetCurrentAnimatorStateInfo(0);

		// Kirka is cleared once the dig animation runs, so the parameter acts as a short pulse.
		if(_AsiPlayer.IsTag("Kirka"))
        {
			Kirka = 0;
		}
	}

	void FixedUpdate()
    {
		// On a ladder or bar, gravity is off and velocity is zeroed, so only Translate moves the
		// player.
		if(UsedStairs != null || Truba == 1)
        {
			_RB.gravityScale = 0;
			_RB.velocity = Vector2.zero;
			_IsFall = 0;
		}
        else
        {
			_RB.gravityScale = 1;

			// A speed above 0.5 counts as falling, which blocks walking and digging.
			if (_RB.velocity.magnitude > 0.5f)
			{
				_IsFall = 1;
			}
			else
			{
				_IsFall = 0;
			}
		}

        if (!_IsDead)
        {
			// Pressing down lets go of a bar.
			if(UpDown == 2)
            {
				Truba = 0;
			}

			if (UsedStairs == null)//если нет лестницы
			{
				Stairs = 0;
				StairsStop = 0;
			}
			else if (UpDown == 1 || UpDown == 2)//если есть лестница и мы нажали на вверх или вниз, чтобы продолжить подьем или спуск
            {
				if (UsedStairs != null)
				{
					// Snaps to the ladder's x so the climb stays centred on it.
					transform.position = new Vector2(UsedStairs.transform.position.x, transform.position.y);
				}

				if (UpDown == 1)
				{
					transform.Translate(new Vector3(0, SpeedMove * Time.deltaTime, 0));
				}
				else
				{
					transform.Translate(new Vector3(0, -SpeedMove * Time.deltaTime, 0));
				}
				Stairs = 1;
				StairsStop = 0;
			}
			else
            {
				// On a ladder with no up or down held, the climb is paused.
				StairsStop = 1;
				Stairs = 0;
			}

			if (_IsFall == 0 && !_AsiPlayer.IsTag("Kirka"))
            {
                if (LeftRight != 0)
				{
					if(LeftRight == 1)
                    {
						transform.localScale = new Vector3(-1, 1, 1);
                    }
					else
                    {
						transform.localScale = new Vector3(1, 1, 1);
					}

					// Walking is allowed only when this cast finds nothing or finds gold.
					RaycastHit2D hit = Physics2D.BoxCast(transform.position, new Vector2(1,1), 0, Vector2.up, 1, 0);

					if (hit.collider == null || hit.collider.CompareTag("Gold"))
					{
						if(LeftRight == 1)
                        {
							transform.Translate(new Vector3(-SpeedMove * Time.deltaTime, 0, 0));
						}
						else
                        {
							transform.Translate(new Vector3(SpeedMove * Time.deltaTime, 0, 0));
						}

						Move = 1;
					}
				}
				else
				{
					Move = 0;
				}
			}


			_AnimatorPlayer.SetInteger("Move", Move);

			_AnimatorPlayer.SetInteger("Truba", Truba);

			_AnimatorPlayer.SetInteger("Polet", _IsFall);

			_AnimatorPlayer.SetInteger("Kirka", Kirka);

			_AnimatorPlayer.SetInteger("Stairs", Stairs);

			_AnimatorPlayer.SetInteger("StairsStop", StairsStop);


			// While moving sideways on a bar, the step sound repeats every 0.4 s; otherwise it is
			// cancelled.
			if(LeftRight != 0 && Truba != 0)
            {
				if (!IsInvoking("AudioMove"))
                {
					InvokeRepeating("AudioMove", 0, 0.4f);
				}
			}
            else if (IsInvoking("AudioMove"))
            {
				CancelInvoke("AudioMove");
            }

		}
	}

    private void OnTriggerEnter2D(Collider2D other2D)
    {
		if(other2D.gameObject.CompareTag("Enemy"))
        {
            // Contact kills only when the enemy's Stop is 0.
            if (other2D.gameObject.GetComponent<EnemyAStar>().Stop == 0) 
			{
				Dead();
			}
			
		}

		if (other2D.gameObject.CompareTag("Stairs"))
		{
			UsedStairs = other2D.gameObject;
		}

		if (other2D.gameObject.CompareTag("Finish"))
		{
			FindObjectOfType<LevelManager>().End();
		}

		if (other2D.gameObject.CompareTag("Gold"))
		{
			FindObjectOfType<LevelManager>().Score += 100;
			// Each pickup adds 100 to the score and 1 to HaveGold, which LevelManager compares
			// with AllGold. Destroying the gold stops it from being counted twice.
			FindObjectOfType<LevelManager>().HaveGold++;

			_AudioSource.PlayOneShot(s_PickUp);

			Destroy(other2D.gameObject);
		}

		if (other2D.gameObject.CompareTag("Trub"))
        {
			Truba = 1;

			// Snaps to the bar's height on entry.
			transform.position = new Vector3(transform.position.x, other2D.transform.position.y, transform.position.z);
		}
	}

	private void OnTriggerStay2D(Collider2D other2D)
	{
		if (other2D.gameObject.CompareTag("Stairs"))
		{
			UsedStairs = other2D.gameObject;
		}

		if (other2D.gameObject.CompareTag("Trub"))
        {
            // While inside a bar, pressing up or moving sideways grabs it again, for example after
            // dropping off with down.
            if (UpDown == 1 || LeftRight != 0)
            {
				transform.position = new Vector3(transform.position.x, other2D.transform.position.y, transform.position.z);

				Truba = 1;
			}
		}
	}

	void OnTriggerExit2D(Collider2D other2D)
    {
		if (other2D.gameObject.CompareTag("Stairs") && UsedStairs == other2D.gameObject)
        {
			UsedStairs = null;
        }

		if(other2D.gameObject.CompareTag("Trub"))
        {
			Truba = 0;
		}

	}

	public void OnLeftRight(int v)
    {
		LeftRight = v;
	}

	public void OnUpDown(int v)
    {
		UpDown = v;
	}

    /// <summary>
    /// Refused while dead or falling. v 0 faces left and v 1 faces right. The player first snaps to
    /// the x of the block below, then casts down from _CrackRay. A block closer than 0.51 gets
    /// Crack, and any block hit plays the dig sound.
    /// </summary>
    public void OnKirka(int v)
    {
        if (_IsDead)
        {
			return;
        }

        if(_IsFall == 1)
        {
			return;
        }

		Kirka = 1;
		Move = 0;

		if(v == 0)
        {
			transform.localScale = new Vector3(-1, 1, 1);
		}
		if (v == 1)
		{
			transform.localScale = new Vector3(1, 1, 1);
		}


		RaycastHit2D hit = Physics2D.Raycast(transform.position, -Vector2.up);

		if (hit.collider != null)
        {
			if (hit.collider.CompareTag("Block"))
			{
				transform.position = new Vector2(hit.transform.position.x, transform.position.y);
			}
		}

		RaycastHit2D crackHit = Physics2D.Raycast(_CrackRay.transform.position, -Vector2.up);

        if (crackHit.collider != null)
        {
			if (crackHit.collider.CompareTag("Block"))
			{
				_AudioSource.PlayOneShot(s_Kirka);

				if(crackHit.distance < 0.51f)
                {
					if(crackHit.collider.GetComponent<Block>())
                    {
						crackHit.collider.GetComponent<Block>().Crack();
					}
				}
			}
		}

	}

    public void AudioMove()
    {
		if (!_IsDead)
		{
			_AudioSource.PlayOneShot(s_Move);
		}
    }

	public void AudioLadder()
	{
		if (!_IsDead)
		{
			_AudioSource.PlayOneShot(s_Stairs);
		}
	}

	public void Dead()
    {
		// This guard means repeated hits start only one Reload.
		if (_IsDead)
		{
			return;
		}

		_IsDead = true;

		StartCoroutine(Reload());
    }

	IEnumerator Reload()
    {
		_AudioSource.PlayOneShot(_Dead);

		var sr = GetComponent<SpriteRenderer>();

		// Eight toggles 0.5 s apart blink the sprite for 4 seconds. The count is even, so the
		// sprite ends as it started.
		int timeout = 8;
        while (timeout > 0)
        {
			sr.enabled = !sr.enabled;
			timeout--;
			yield return new WaitForSeconds(0.5f);
		}

		FindObjectOfType<LevelManager>().Dead();
	}

}
