/*
 * Shows one entry of the town's queue: its class, type and value, a live countdown and a button
 * that finishes the entry for coins. SetData fills the texts, runs OnSecondTick once with the
 * seconds left, and then registers a one-second timer that keeps calling it until the end time.
 * OnDisable and the next SetData deregister that timer, so the item holds at most one. Complete
 * either opens the coin shop or runs FinishNext.
 */
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class NextListItem : MonoBehaviour
    {
        public Image _icon;
        public Sprite[] _nextListIcons;
        public Text _textClass;
        public Text _textType;
        public Text _textValue;
        public Text _textCountdown;
        public Button _buttonComplete;
        public Text _textComplete;
        
        private Town.NextEntry _next;
        private TimerController.Timer _timer;
        

        private void OnDisable()
        {
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

        public void SetData(Town.NextEntry next)
        {
            
            _next = next;

            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }

            // The icon is set when ResourceHolder raises its load event, using whatever _next
            // holds at that moment.
            ResourceHolder.LoadResourceEvent += resources =>
            {
                _icon.sprite = _nextListIcons[GetSpriteIndex(_next)];
            };

            _textClass.text = Models.i18n.Get("nextListClass_" + _next.clazz);

            switch (next.clazz)
            {
				case "building":
                    _textType.text = Models.i18n.Get(string.Format("building.{0}.name", _next.type));
                    _textValue.text = Models.i18n.Get("nextListValue_" + _next.clazz, "value", next.num.ToString());
                    break;
                case "unitBattle":
                case "unitDefense":
                    _textType.text = Models.i18n.Get("units");
                    // Unit entries show how many units are still to do: num 10 with 4 completed
                    // shows 6.
                    _textValue.text = Models.i18n.Get("nextListValue_" + _next.clazz, "value", (next.num - next.completed).ToString());
                    break;
                default:
                    _textType.text = string.Empty;
                    _textValue.text = string.Empty;
                    break;
            }

            // Seconds left by server time. Drawing it once here fills the texts before the first
            // timer tick.
            double remaining = (_next.dtEnd - App.ServerNow).TotalSeconds;
            OnSecondTick(remaining);

            _timer = TimerController.RegisterTimer(_next.dtEnd, OnSecondTick, 1);
        }

        private void OnSecondTick(double totalSecondsTillEnd)
        {
            // The completion price is fetched again on every tick, and each text is assigned only
            // when the new string differs.
            string completeText = Models.i18n.Get("nextListComplete", "price", _next.GetCompletionCoins());
            if (completeText != _textComplete.text)
            {
                _textComplete.text = completeText;
            }

            string countDownText = Utilities.FormatTime(totalSecondsTillEnd);
            if (countDownText != _textCountdown.text)
            {
                _textCountdown.text = countDownText;
            }
        }

        public void Complete()
        {
            // With too few coins the coin shop opens and nothing else runs.
            if (Models.user.coin < _next.GetCompletionCoins())
            {
                UiController.overlay.ShowCoinShop();
                return;
            }

            // The action runs only while the entry is still listed in Models.town.next. SetButton
            // passes it the complete button.
            if (Models.town.next.ContainsKey(_next.nextID))
            {
                new FinishNext(_next.nextID)
                    .SetButton(_buttonComplete)
                    .Run();
            }
        }
        
        public int GetSpriteIndex(Town.NextEntry next)
        {
            // Buildings use the first icon; every other class uses the second.
            return next.clazz == "building" ? 0 : 1;
        }
    }
}
