/*
 * Acts as a static hub that exposes each model singleton and broadcasts change notifications as a
 * Types bit mask. Each listener registers for a mask and is wrapped in an internal handler that
 * forwards only when the fired mask overlaps it. The wrapper is stored next to the original
 * delegate so that it can be found again for removal. A handler added to the event is called at
 * once if any listed model source reports something to fire, and MaybeFireChanged delivers later
 * changes to every wrapper.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using Newtonsoft.Json;
using drataVio;

namespace drataVio.models {

    // Provides a generic public type that can be used for listeners interested in a general change
    public abstract class Models {

        // ==[ CLASSES ]========================================================

        [Flags]
        public enum Types {
            /// <summary>
            /// Each value is its own bit, so several models can be reported in one mask, e.g. town
            /// | map = 6.
            /// </summary>
            none = 0,
            user = 1, town = 2, map = 4, group = 8, wares = 16, con = 32,
            i18n = 64, all = 128, payment = 256
        }

        public delegate void ChangeHandler(Types types);
        public delegate void ChangeHandlerSimple();


        protected Models() {}

        // ==[ FIELDS ]=========================================================
        private static ChangeHandler _changed;

        // Keep track of registered handlers (and their internal mappings)
        private static readonly LinkedList<DelegateMapping> _changeHandlers = new LinkedList<DelegateMapping>();

        private static event ChangeHandler Changed {
            add {
                _changed += value;

                // The CanFire results of the listed sources are OR-ed into one mask, so a new
                // subscriber is told about those types at once instead of waiting for the next
                // MaybeFireChanged.
                Types types = User.CanFire();
                types |= Town.CanFire();
                types |= Map.CanFire();
                types |= Group.CanFire();
                types |= Wares.CanFire();
                types |= Constants.CanFire();
                types |= Localization.CanFire();
                types |= All.CanFire();

                if (types != Types.none) {
                    value(types);
                }
            }
            remove { _changed -= value; }
        }


        // ==[ METHODS ]========================================================
        static Models() {}		// Ensures laziness and thread-safety


        private struct DelegateMapping {
            private readonly Delegate _userHandler;
            private readonly ChangeHandler _internalHandler;

            public DelegateMapping(Delegate userHandler, ChangeHandler internalHandler) {
                _userHandler = userHandler;
                _internalHandler = internalHandler;
            }

            public bool Handles(Delegate userHandler) {
                return _userHandler == userHandler;
            }

            public ChangeHandler internalHandler { get { return _internalHandler; } }
        }


        public static void AddListener(Types registeredTypes, ChangeHandlerSimple onChangedSimple) {
            // Example: for a registration on town | map, a fired mask of wares is ignored, while
            // user | map calls the handler.
            DoAddListener(onChangedSimple, types => { if ((types & registeredTypes) != Types.none) onChangedSimple(); });
        }

        public static void AddListener(Types registeredTypes, ChangeHandler onChanged) {
            // The handler receives the full fired mask, not just its overlap with the
            // registration.
            DoAddListener(onChanged, types => { if ((types & registeredTypes) != Types.none) onChanged(types); });
        }

        private static void DoAddListener(Delegate userHandler, ChangeHandler internalHandler) {
            _changeHandlers.AddLast(new DelegateMapping(userHandler, internalHandler));
            Changed += internalHandler;
        }

        public static void RemoveListener(ChangeHandlerSimple onChanged) {
            DoRemoveListener(onChanged);
        }

        public static void RemoveListener(ChangeHandler onChanged) {
            DoRemoveListener(onChanged);
        }

        private static void DoRemoveListener(Delegate onChanged) {
            // Searches from the newest entry and stops at the first match, so a delegate added
            // twice needs two removals; a delegate that was never added is ignored.
            for (var node = _changeHandlers.Last; node != null; node = node.Previous) {
                var mapping = node.Value;

                if (mapping.Handles(onChanged)) {
                    Changed -= mapping.internalHandler;
                    _changeHandlers.Remove(node);
                    break;
                }
            }
        }

        public static void MaybeFireChanged(Types types) {
            if (types == Types.none) return;
            // Copying the delegate to a local keeps the null check and the call on the same
            // invocation list.
            ChangeHandler changed = _changed;
            if (changed != null) changed(types);
        }


        // ==[ JSON - MODELS ]==================================================
        public static User user { get { return User.instance; } }
        public static Town town { get { return Town.instance; } }
        public static Group group { get { return Group.instance; } }
        public static Map map { get { return Map.instance; } }
        public static Wares wares { get { return Wares.instance; } }
        public static All all { get { return All.instance; } }
        public static Constants con { get { return Constants.instance; } }
        public static Localization i18n { get { return Localization.instance; } }
        public static Payment payment { get { return Payment.instance; } }
    }
}
