/*
 * Global model holding trade prices by name, the next group war time and the current happening,
 * published through ChangeEventSource as type all.
 */
using System;
using System.Collections.Generic;

namespace drataVio.models {
   public sealed class All : ChangeEventSource< All > {
      public override Models.Types type { get { return Models.Types.all; } }

      public sealed class Happening {
         public int id;
         public string type;
         public string status;
         public DateTime dtEnd;

         /// <summary>
         /// Status is compared against exact lowercase strings.
         /// </summary>
         public bool IsActive () { return status == "active"; }
         public bool IsWarmup () { return status == "warmup"; }
         public bool IsCooldown () { return status == "cooldown"; }
      }

      public Dictionary< string, double > tradePrices;
      public DateTime? nextGroupWar;
      public Happening happening;
   }
}
