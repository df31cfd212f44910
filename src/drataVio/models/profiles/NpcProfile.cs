/*
 * NPC profile with a localized fixed name and a fixed image.
 */
using UnityEngine;

namespace drataVio.models.profiles {
public class NpcProfile : IProfile, INpcProfile
{
    public string name {
        get {
            return Models.i18n.Get("npc");
        }

        // The empty setter discards any assigned name.
        set { }
    }

    public string image {
        get {
            return "1.1.1";
        }

        set { }
    }

    public string faction { get; set; }
    public void Accept(IProfileView view) => view.Visit((INpcProfile) this);
}
}
