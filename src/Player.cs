using UnityEngine;

/// <summary>
/// Walks by the input axes, collects the coins it comes within reach of and kills the people
/// within reach of its attacks.
/// </summary>
public class Player : MonoBehaviour
{
	public float walkSpeed = 5f;
	public float sprintSpeed = 10f;
	public float reach = 3f;

	public bool sprinting;
	// Set back to true by SetCanAttack when the animator returns to its base state.
	public bool canAttack = true;
	bool finished;

	Animator anim;
	GameManager manager;

	void Awake()
	{
		anim = GetComponent<Animator>();
		manager = FindObjectOfType<GameManager>();
	}

	void Update()
	{
		if(finished) return;

		Vector3 move = new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical"));
		transform.position += move * ((sprinting) ? (sprintSpeed) : (walkSpeed)) * Time.deltaTime;

		foreach(GameObject coin in GameObject.FindGameObjectsWithTag("Collect"))
		{
			if(Vector3.Distance(coin.transform.position, transform.position) < reach)
			{
				coin.SetActive(false);
				manager.CollectCoin();
			}
		}
	}

	public void Attack1()
	{
		Attack("Attack1");
	}

	public void Attack2()
	{
		Attack("Attack2");
	}

	void Attack(string trigger)
	{
		if(finished || !canAttack) return;

		canAttack = false;
		anim.SetTrigger(trigger);

		foreach(GameObject person in GameObject.FindGameObjectsWithTag("Enemy"))
		{
			if(Vector3.Distance(person.transform.position, transform.position) < reach)
			{
				person.SetActive(false);
				manager.KilledEnemy(person.transform.position);
			}
		}
	}

	public void GameFinished(bool win)
	{
		finished = true;
		anim.SetTrigger((win) ? ("Win") : ("Die"));
	}
}
