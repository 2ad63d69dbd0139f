/*
 * Turns player attacks back on each time the animator enters the state that carries this
 * behaviour.
 */
using UnityEngine;

public class SetCanAttack : StateMachineBehaviour
{
	Player plyr;

	void Awake()
	{
		plyr = FindObjectOfType<Player>();
	}

	override public void	OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		plyr.canAttack = true;
	}
}
