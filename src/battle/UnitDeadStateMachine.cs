/*
 * Runs on the death state: it plays the unit's death sound on entry and, after enough loops,
 * removes the unit from its position and disables the animator.
 */
using UnityEngine;

namespace battle
{
    public class UnitDeadStateMachine : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.GetComponent<UnitController>().DeadSoundStart();
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // The array length counts the clips on layer 0, so with one clip, removal waits until
            // normalizedTime passes 2.
            if (stateInfo.normalizedTime > (animator.GetCurrentAnimatorClipInfo(0).Length + 1)) //Assumes that dead animation is in loop mode
            {
                animator.GetComponent<UnitController>().position.RemoveUnit();
                animator.enabled = false;
            }
        }
    }
}
