/*
 * Drives a diggable block through states 0, 1 and 2. Crack moves it from 0 to 1, which makes its
 * collider a trigger on layer 2. After _RecoveryTime seconds, Update sets state 2, makes the
 * collider solid again on layer 0 and, if an object is caught inside, sends that object a Dead
 * message one second later. Once the animator's current state carries the "Kirp" tag, the block
 * goes back to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Block : MonoBehaviour
{
	public float _RecoveryTime = 5;

	public Animator _Animator;

	public int _State = 0;

	public AnimatorStateInfo _ASI;

	public float _Timer;

	public Collider2D _Collider;

	public GameObject _Target;

	/// <summary>
	/// Non-null while a kill is pending. It stops a second coroutine from starting and keeps
	/// OnTriggerExit2D from clearing _Target.
	/// </summary>
	Coroutine cor;

	// Start is called before the first frame update
	void Start()
	{
		_Collider = GetComponent<Collider2D>();
		
	}

	// Update is called once per frame
	void Update()
	{
		_ASI = _Animator.GetCurrentAnimatorStateInfo(0);

		if (_State == 1)
		{
			_Timer += Time.deltaTime;

			if (_Timer >= _RecoveryTime)
			{
				_State = 2;
				_Timer = 0;

				gameObject.layer = 0;

				_Collider.isTrigger = false;

				//Отправляем цель на тот свет
				if(_Target != null && cor == null)
                {
					if(_Target.CompareTag("Player"))
                    {
						// A caught player is made kinematic, so forces no longer move it before it
						// dies.
						_Target.GetComponent<Rigidbody2D>().isKinematic = true;
                    }

					cor = StartCoroutine(SendToTarget());
				}
			}
		}

		if (_ASI.IsTag("Kirp"))
		{
			gameObject.layer = 0;
			_State = 0;
		}

	}

	IEnumerator SendToTarget()
    {
		yield return new WaitForSeconds(1);

		_Target.SendMessage("Dead", SendMessageOptions.DontRequireReceiver);

		_Target = null;

		cor = null;
    }

	void FixedUpdate()
	{
		// The animator reads the block state as the "Kirpich" integer.
		_Animator.SetInteger("Kirpich", _State);
	}

	public void Crack()
	{
		// Only an intact block can crack, so repeated digs don't restart the timer.
		if (_State == 0)
		{
			_State = 1;

			gameObject.layer = 2;

			_Collider.isTrigger = true;
		}
	}

	private void OnTriggerStay2D(Collider2D c)
    {
		// Only the first object that stays inside is tracked until it leaves.
		if (_Target == null)
        {
			_Target = c.gameObject;
		}
    }

	private void OnTriggerExit2D(Collider2D c)
	{
		if (_Target == c.gameObject && cor == null)
		{
			_Target = null;
		}
	}
}
