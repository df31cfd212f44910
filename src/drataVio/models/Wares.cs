/*
 * Holds ware counts and limits per building key and per decoration ID, and stamps each
 * deserialized instance with a new version.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace drataVio.models {
    public sealed class Wares : ChangeEventSource<Wares> {
        public Dictionary<string, BuildingWares> buildings;
        public Dictionary<int, DecorationWares> decorations;

        private static int _versionCounter = 0;
        /// <summary>
        /// Each deserialization increments the shared static counter and stores the result as this
        /// instance's version, so later loads get higher numbers.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext ctx)
        {
            version = ++_versionCounter;
        }

        public override Models.Types type => Models.Types.wares;

        public class BuildingWares {
            public int wares;
            public int maxWares;
        }

        public class DecorationWares {
            public int wares;
            public int maxWares;
        }
    }
}
