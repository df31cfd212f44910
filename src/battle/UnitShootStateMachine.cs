/*
 * Ends the shooting animation at the time UnitController.ShootAt computed. On entry it reads that
 * end time and plays a shot; on each update it adds the animator's time advance to a playback
 * total and replays the sound at each new loop. Once the total reaches the end time it calls
 * ShootAnimationEnd, and on exit it calls it if the current loop has not.
 */
using UnityEngine;

namespace battle
{
    public class UnitShootStateMachine : StateMachineBehaviour
    {
        private int _loopCount;
        private bool _isAnimationEndTriggered;
        private float _animationEndTime;
        private double _lastUpdateAnimationTime;
        private double _animationPlaybackTime;
        public string unitType;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            _loopCount = 0;
            _isAnimationEndTriggered = false;
            _animationPlaybackTime = 0;
            _lastUpdateAnimationTime = 0;
            _animationEndTime = animator.GetComponent<UnitController>().GetEndShootingTime();
            animator.GetComponent<UnitController>().PlayShootSound();
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            var currentAnimationTime = animator.GetTime();

            // Zero marks the first update, which only sets the baseline, so the first delta is
            // zero.
            if (_lastUpdateAnimationTime == 0)
            {
                _lastUpdateAnimationTime = currentAnimationTime;
            }

            if (_loopCount < (int) stateInfo.normalizedTime)
            {
                _loopCount = (int) stateInfo.normalizedTime;
                // Each new loop re-arms the end trigger and plays the next shot sound.
                _isAnimationEndTriggered = false;
                animator.GetComponent<UnitController>().PlayShootSound();
            }

            _animationPlaybackTime += currentAnimationTime - _lastUpdateAnimationTime;
            _lastUpdateAnimationTime = currentAnimationTime;

            if (!_isAnimationEndTriggered && (_animationPlaybackTime >= _animationEndTime))
            {
                _isAnimationEndTriggered = true;
                animator.GetComponent<UnitController>().ShootAnimationEnd();
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Leaving the state before the end time still ends shooting, so the ShootAt callback
            // is not lost.
            if (!_isAnimationEndTriggered)
                animator.GetComponent<UnitController>().ShootAnimationEnd();
        }
    }
}
