/*
 * Fullscreen training window. Each time it is enabled it shows the training tutorial step, plays
 * the open sound and puts the skill panel back into its disabled state. ActivateUnit passes a
 * chosen unit tile to the SkillManager.
 */
using scene.audio;
using scene.ui;
using drataVio.tutorial;
using UnityEngine;

namespace prefabs
{
    public class Training : FullscreenWindow
    {
        public SkillManager skillManager;

        private void OnEnable()
        {
            UiController.overlay.AddTutorialStep(Tutorial.NoTrainingStep()).Show();
            Sound.WINDOW_OPEN.Play();
            Reset();
        }

        public void ActivateUnit(TrainingUnit unit)
        {
            skillManager.Enable(unit);
        }

        public void Reset()
        {
            skillManager.Disable();
        }
    }
}
