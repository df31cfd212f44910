/*
 * Renders one row of the battle report list: an outcome sprite, the opponent, the end time and a
 * result-colored button. SetData stores the entry and redraws the row. The opponent profile then
 * calls back into one of the Visit overloads, which fill the opponent fields according to the
 * profile kind. The outcome sprite is picked by index from the owning BattleReportsPage. Clicking
 * the button loads the battle's details and either replays a running battle or opens the full
 * report.
 */
namespace prefabs
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using drataVio;
    using drataVio.core;
    using drataVio.models.profiles;
    using drataVio.core.actions;

    public class BattleEntry : UIBehaviour, IProfileView
    {
        public Image stateImage;
        public Text stateText;

        public Logo opponentLogo;
        public Image opponentRankIcon;
        public Text opponentName;
        public Text opponentRankName;
        public Text opponentGroupName;

        public Text timeText;
        public Image stateButtonImage;
        public Text stateButtonText;

        public BattleReportsPage _page;

        private GetBattles.BattleEntry _battleEntry;

        private static readonly Color winColor = new Color32(1, 173, 239, 255);
        private static readonly Color loseColor = new Color32(195, 95, 95, 255);
        private static readonly Color activeColor = new Color32(0, 170, 61, 255);

        /// <summary>
        /// Reads the stored entry, so it is only valid after SetData.
        /// </summary>
        public int battleID { get { return _battleEntry.battleID; } }


        public void SetData(GetBattles.BattleEntry battleEntry)
        {
            _battleEntry = battleEntry;
            RenderView();
        }


        private void RenderView()
        {
            stateImage.sprite = GetStateSprite();
            // This is cleared before the opponent is visited because only the challenge branch of
            // the NPC visit writes it. Without the reset, a pooled row would keep the number of a
            // previous entry.
            stateText.text = string.Empty;

            _battleEntry.opponent.Accept(this);

            var dtEnd = _battleEntry.dtEnd.ToLocalTime();
            // The end time is converted to local time first, so "today" is judged by the device's
            // local date. A battle that ended today shows only HH:mm, and any other shows
            // dd.MM.yyyy.
            if (dtEnd.Date == System.DateTime.Today)
            {
                timeText.text = dtEnd.ToString("HH:mm");
            }
            else
            {
                timeText.text = dtEnd.ToString("dd.MM.yyyy");
            }

            stateButtonImage.color = GetButtonColor();
            stateButtonText.text = GetButtonText();
        }


        public void Visit(IUserProfile profile)
        {
            opponentRankIcon.SetActive(true);
            opponentRankName.SetActive(true);
            opponentGroupName.SetActive(true);
            opponentLogo.SetData(profile, true);

            opponentName.text = profile.name;
            opponentRankIcon.sprite = profile.RankIcon();
            opponentRankName.text = profile.RankText();
            opponentGroupName.text = profile.GroupText();
        }
        public void Visit(INpcProfile profile)
        {
            opponentRankIcon.SetActive(false);
            opponentRankName.SetActive(false);
            opponentGroupName.SetActive(false);

            // For challenge battles the label is the sector's offset from the first challenge
            // sector. For example, a sector ID three above CHALLENGE_SECTOR_START_ID shows "3".
            if (_battleEntry.IsChallenge())
            {
                stateText.text = (_battleEntry.sectorID - drataVio.models.Constants.Sector.CHALLENGE_SECTOR_START_ID).ToString();
            }

            opponentName.text = profile.name;
            opponentLogo.SetData(profile, true);
        }
        public void Visit(IGroupProfile profile)
        {
            throw new System.NotImplementedException();
        }
        public void Visit(IAdminProfile profile)
        {
            throw new System.NotImplementedException();
        }


        private Sprite GetStateSprite()
        {
            // The value -1 survives only if no branch matches, and
            // BattleReportsPage.GetStateSprite then throws for it.
            var index = -1;

            // Defender branches are tested first, so a defender entry is classified by role and
            // result even if it is also a group war or a challenge.
            if (_battleEntry.role == "defender" && _battleEntry.result == "lose")
            {
                if (_battleEntry.revengeID == 0)
                {
                    // The revenge window runs revengeSeconds from the battle's end and is compared
                    // with server time. With an end of 10:00 and 3600 seconds, the entry gets
                    // index 7 until 11:00 and index 0 afterwards.
                    if (_battleEntry.dtEnd.AddSeconds(drataVio.models.Models.con.game.revengeSeconds) >= App.ServerNow)
                    {
                        index = 7;
                    }
                    else
                    {
                        index = 0;
                    }
                }
                else if (_battleEntry.revengeID > 0)
                {
                    // When the revenge battle's ID is greater than this battle's ID the index is
                    // 0, otherwise 8. A negative revengeID reaches the final else and gives 9.
                    if (_battleEntry.battleID < _battleEntry.revengeID)
                    {
                        index = 0;
                    }
                    else
                    {
                        index = 8;
                    }
                }
                else
                {
                    index = 9;
                }
            }
            else if (_battleEntry.role == "defender" && _battleEntry.result == "win")
            {
                // A defender win uses the same ID comparison: no revenge or a later revenge battle
                // gives 2, otherwise 9.
                if (_battleEntry.revengeID == 0 || _battleEntry.battleID < _battleEntry.revengeID)
                {
                    index = 2;
                }
                else
                {
                    index = 9;
                }
            }
            else if (_battleEntry.IsGroupWar() && _battleEntry.result == "win")
            {
                index = 5;
            }
            else if (_battleEntry.IsGroupWar() && _battleEntry.result == "lose")
            {
                index = 6;
            }
            else if (_battleEntry.IsChallenge() && _battleEntry.result == "win")
            {
                index = 10;
            }
            else if (_battleEntry.IsChallenge() && _battleEntry.result == "lose")
            {
                index = 11;
            }
            else if (_battleEntry.role == "attacker" && _battleEntry.result == "lose")
            {
                index = 1;
            }
            else if (_battleEntry.role == "attacker" && _battleEntry.result == "win")
            {
                index = 3;
            }
            else if (_battleEntry.result == "none")
            {
                index = 4;
            }

            return _page.GetStateSprite(index);
        }


        private Color GetButtonColor()
        {
            // Any result other than "win" or "lose", such as "none", gets the active color, and
            // the button text below uses the same split.
            switch (_battleEntry.result)
            {
                case "win":
                    return winColor;
                case "lose":
                    return loseColor;
                default:
                    return activeColor;
            }
        }


        private string GetButtonText()
        {
            switch (_battleEntry.result)
            {
                case "win":
                    return drataVio.models.Models.i18n.Get("win");
                case "lose":
                    return drataVio.models.Models.i18n.Get("lose");
                default:
                    return drataVio.models.Models.i18n.Get("active");
            }
        }


        public void OnButtonClicked()
        {
            new GetBattleInfo(_battleEntry.battleID).Run(delegate(GetBattleInfo.Result result)
            {
                // A winner of "none" means the battle is still running. The scene then fades to
                // the battle play view built from this result, passing a callback that shows the
                // battleReports window.
                if (result.winner == "none") // show active battle
                {
                    scene.transitions.Transitions.FadeTo(scene.Controllers.battle.GetBattlePlay(result), delegate()
                    {
                        Window.Show("battleReports");
                    });
                }
                else
                {
                    // Finished battles open as a fullscreen BattleReport overlay, initialised with
                    // the fetched result and false.
                    scene.ui.UiController.overlay.ShowFullscreen<BattleReport>("battleReport", delegate(BattleReport p)
                    {
                        p.Init(result, false);
                    });
                }
            });
        }
    }
}
