/*
 * Shows the floating health display of one battle unit: sliders, a count, a type icon coloured by
 * party, optional bonus icons and queued damage pop-ups. The first SetData overload scales the
 * sliders to the unit's start amount and refreshes on DamageEvent, adding a pop-up per hit. The
 * second scales them to a maximum given by the caller and follows AmountChanged, without pop-ups
 * or colour changes. The small and full containers are alternatives, toggled by ShowSmallInfo and
 * ShowFullInfo.
 */
using System.Collections;
using System.Linq;
using drataVio.core;
using drataVio.models;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace battle
{
    public class UnitUiController : MonoBehaviour
    {
        public Color opponentIconColor;
        public Color ownIconColor;

        public GameObject smallContainer;
        public GameObject fullContainer;

        public Slider sliderSmall;
        public Image sliderFillSmall;
        public Image unitBonusIconFull;

        public Slider sliderFull;
        public Image sliderFillFull;
        public Image unitBonusIconSmall;

        public Image typeIcon;
        public Text count;
        public Animator uiAnimator;
        public GameObject damageContainer;
        public GameObject damagePrefab;
        private BattleUnitModel _model;

        public void SetData(BattleUnitModel model)
        {
            _model = model;
            Constants.Unit unit = Models.con.units[model.type];
            typeIcon.sprite = unit.typeIcon;
            typeIcon.color = (_model.partyType == BattlePartyType.OPPONENT) ? opponentIconColor : ownIconColor;

            sliderSmall.minValue = 0;
            // The sliders run from 0 to the start amount, so a full unit shows a full bar.
            sliderSmall.maxValue = model.startAmount;

            sliderFull.minValue = 0;
            sliderFull.maxValue = model.startAmount;

            UpdateAmountValue();
            model.DamageEvent += OnDamageEvent;
        }

        public void SetData(BattleUnitModel model, int maxUnits)
        {
            _model = model;
            sliderSmall.minValue = 0;
            // Here the maximum comes from the caller, so units of different sizes share one scale:
            // 20 units against a maxUnits of 80 fill a quarter.
            sliderSmall.maxValue = maxUnits;
            sliderSmall.value = _model.amount;

            sliderFull.minValue = 0;
            sliderFull.maxValue = maxUnits;
            sliderFull.value = _model.amount;

            count.text = _model.amount.ToString();
            Constants.Unit unit = Models.con.units[_model.type];
            typeIcon.sprite = unit.typeIcon;
            typeIcon.color = (_model.partyType == BattlePartyType.OPPONENT) ? opponentIconColor : ownIconColor;
            // This overload bypasses UpdateAmountValue, so the fill colour is not updated and the
            // sliders stay visible at zero.
            model.AmountChanged += (sender, e) =>
            {
                sliderSmall.value = e.newAmount;
                sliderFull.value = e.newAmount;
                count.text = e.newAmount.ToString();
            };
        }

        private void OnDamageEvent(Constants.Unit origin, int damage)
        {
            UpdateAmountValue();

            // Pop-ups whose fade has finished (alpha 0) are destroyed before a new one is added,
            // so the container grows only with hits that are still showing.
            foreach (GameObject gm in damageContainer.Children().ToList())
            {
                if (gm.GetComponent<CanvasGroup>().alpha != 0) continue;
                Destroy(gm);
            }

            var dmgui = damageContainer.AddInstance<UnitUiDamage>(damagePrefab);
            dmgui.SetData(origin, damage);
            // Each pop-up waits 500 ms per pop-up already present, so simultaneous hits show one
            // after another: with three existing ones the new one waits 1.5 s. Those destroyed
            // above stay children until the frame ends, so only the unfaded ones count.
            StartCoroutine(FadeOutDamage(dmgui, 500 * (damageContainer.Children().Count(c => c.GetComponent<CanvasGroup>().alpha != 0) - 1)));
        }

        private IEnumerator FadeOutDamage(UnitUiDamage damageUi, int waitForMilli)
        {
            // The pop-up stays hidden through its wait, then the amount wiggles as it appears and
            // starts fading.
            damageUi.SetActive(false);
            yield return new WaitForSeconds(waitForMilli * 0.001f);
            uiAnimator.SetTrigger("WiggleAmount");
            damageUi.SetActive(true);
            damageUi.FadeOut();
        }

        private void UpdateAmountValue()
        {
            // At zero the sliders are hidden, but the count still shows 0.
            if (_model.amount == 0)
            {
                sliderSmall.gameObject.SetActive(false);
                sliderFull.gameObject.SetActive(false);
            }
            else
            {
                sliderSmall.value = _model.amount;
                sliderFull.value = _model.amount;
            }

            count.text = _model.amount.ToString();

            // The fill runs from red at 0 to green at full: 30 of 60 gives 0.5, halfway between
            // the two.
            sliderFillSmall.color = Color.Lerp(Color.red, Color.green, (float) _model.amount / _model.startAmount);
            sliderFillFull.color = Color.Lerp(Color.red, Color.green, (float) _model.amount / _model.startAmount);
        }

        /*
        * Full info shown
        */
        public void ShowFullInfo()
        {
            smallContainer.SetActive(false);
            fullContainer.SetActive(true);
        }

        /*
        * Small info shown
        */
        public void ShowSmallInfo()
        {
            smallContainer.SetActive(true);
            fullContainer.SetActive(false);
        }


        /*
         * Hide amount units
         */
        public void HideAmount()
        {
            count.gameObject.SetActive(false);
        }

        /*
         * Show amount units
         */
        public void ShowAmount()
        {
            count.gameObject.SetActive(true);
        }

        /*
         * Set unit bonuses
        */
        public void SetUnitBonus(string unitBonus)
        {
            // An empty or "default" bonus leaves the icons as they are.
            if (string.IsNullOrEmpty(unitBonus) || unitBonus == "default")
            {
                return;
            }

            // The icons show at once, but their sprites are set only when ResourceHolder raises
            // LoadResourceEvent.
            unitBonusIconSmall.gameObject.SetActive(true);
            unitBonusIconFull.gameObject.SetActive(true);
            ResourceHolder.LoadResourceEvent += resources =>
            {
                unitBonusIconSmall.sprite = resources.unitBonusIconsNamed[unitBonus];
                unitBonusIconFull.sprite = resources.unitBonusIconsNamed[unitBonus];
            };
        }
    }
}
