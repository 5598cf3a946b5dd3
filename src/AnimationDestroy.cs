using UnityEngine;

/// <summary>
/// Destroys the animated object as soon as the state it is attached to is entered.
/// </summary>
public class AnimationDestroy : StateMachineBehaviour {

	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Destroy(animator.gameObject);
	}
}
