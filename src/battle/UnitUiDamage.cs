/*
 * Shows one damage pop-up: SetData fills in the attacker's type icon and the damage number, and
 * FadeOut fires the animator trigger that plays its fade.
 */
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace battle
{
    public class UnitUiDamage : MonoBehaviour
    {
        public Animator animator;
        public Image icon;
        public Text text;

        public void SetData(Constants.Unit unit, int damage)
        {
            icon.sprite = unit.typeIcon;
            text.text = damage.ToString();
        }

        public void FadeOut()
        {
            animator.SetTrigger("DamageFadeOut");
        }
    }
}
