using System;
using drataVio.core.actions;
using UnityEngine;

namespace prefabs
{
    public class BattleReport : FullscreenWindow
    {
        public int battleID { get; private set; }

        public void Init(GetBattleInfo.Result result, bool isLive) { battleID = result.battleID; }
        public void SetCloseAction(Action closeAction) { }
    }
}
