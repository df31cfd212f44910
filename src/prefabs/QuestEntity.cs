/*
 * One quest row: SetData shows title, description, icon, progress and reward, plus a per-second
 * countdown for quests with an end time. The row can be given new quests repeatedly, so any
 * previous timer is deregistered first, and again on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.models;
using static drataVio.models.Constants;

using scene;
using drataVio;
using drataVio.core;

namespace prefabs {
	public class QuestEntity: MonoBehaviour {
		public Image _imgQuest;
		public Text _textTitle;
		public Text _textDescription;
		public Image _imgReward;
		public Text _textRewardVal;
		public Slider _progress;
		public Text _progressText;
		public Sprite _defaultReward;
		public Text _timerText;

		TimerController.Timer _timer;

		void OnDisable() {
			if (_timer != null) {
				TimerController.DeregisterTimer(_timer);
				_timer = null;
			}
		}

		public void SetData(User.UserQuest quest) {
			if (_timer != null) {
				TimerController.DeregisterTimer(_timer);
				_timer = null;
			}

			Quest con = quest.GetCon();

			_textTitle.text = con.GetTitle(quest.level);
			_textDescription.text = con.GetDescription(quest.required);
			
			con.GetIcon(delegate(Sprite sprite){
				_imgQuest.sprite = sprite;
			});

			// The slider holds a percentage; 30 of 120 gives 25.
			_progress.value = ((float)quest.progress / (float)quest.required) * 100f;
			_progressText.text = quest.progress.ToString("N0") + " / " + quest.required.ToString("N0");

			// A positive acvID means the reward is an achievement: its icon loads asynchronously
			// and is shown at 96×96 without a number; otherwise the default reward sprite at 70×70
			// shows the numeric reward for the quest level.
			if (con.acvID > 0){
				Models.con.achievements[con.acvID].GetIcon(delegate(Sprite sprite){
					_imgReward.sprite = sprite;
					_imgReward.rectTransform.sizeDelta = new Vector2(96f, 96f);
				});
				_textRewardVal.gameObject.SetActive(false);
			} else {
				_imgReward.sprite = _defaultReward;
				_imgReward.rectTransform.sizeDelta = new Vector2(70f, 70f);
				_textRewardVal.text = con.GetReward(quest.level).ToString();
				_textRewardVal.gameObject.SetActive(true);
			}

			if (quest.dtEnd != null){
				_timer = TimerController.RegisterTimer(quest.dtEnd.Value, OnSecondTick, TimerController.Timer.TickInterval.Second);

				_timerText.gameObject.SetActive(true);
				// Sets the text right away so it is not empty until the first tick.
				_timerText.text = Utilities.FormatTime(quest.dtEnd.Value - App.ServerNow);
			} else {
				_timerText.gameObject.SetActive(false);
			}
		}

		void OnSecondTick(double remaining) {
			_timerText.text = Utilities.FormatTime(remaining);
		}
	}

}
