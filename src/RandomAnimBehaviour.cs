using UnityEngine;

// ----------------------------------------------------------------------------
// script to be put on each animation clip to pick a random index and change the
// state of actual used animator
// make sure prefab has transition to any state which keeps associated animation
// ----------------------------------------------------------------------------
public class RandomAnimBehaviour : StateMachineBehaviour
{
    public string m_parameterName;
    public int[] m_stateIdArray;
    // OnStateMachineEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        // set to idle anim if no target anim is detected
        if (m_stateIdArray.Length == 0)
        {
            // With no candidates, 0 is written, which is treated as the idle animation.
            animator.SetInteger(m_parameterName, 0);
        }
        else
        {
            // The int overload of Random.Range excludes the upper bound, so the index always falls
            // within the array.
            int index = Random.Range(0, m_stateIdArray.Length);
            animator.SetInteger(m_parameterName, m_stateIdArray[index]);
        }
    }
}
