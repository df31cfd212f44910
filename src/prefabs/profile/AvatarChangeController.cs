using System.Collections.Generic;
using static drataVio.models.Constants;
using UnityEngine;

namespace prefabs.profile
{
    public class AvatarChangeController : MonoBehaviour {
        public void SetData(Dictionary<string, AvatarItem> actives) { }
    }
}
