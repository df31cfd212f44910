/*
 * Keeps one static instance per model type, plus a static Changed event, so loaders can swap in
 * newer data and notify listeners. A version of -1 marks data that is not loaded, and data with
 * that version fires no events.
 */
using System;
using System.Diagnostics;

namespace drataVio.models {
   public abstract class ChangeEventSource< T > where T : ChangeEventSource< T > {
      public abstract Models.Types type { get; }
      public int version = -1;

      static EventHandler< ChangedArgs< T > > _changed;
      public static event EventHandler< ChangedArgs< T > > Changed {
         add {
            // A late subscriber gets the current data at once, with Old set to null.
            _changed += value;
            if (instance != null && instance.version != -1) {
               value(null, new ChangedArgs< T >(null, instance));
            }
         } remove { _changed -= value; }
      }

      public static T instance { get; protected set; }

      /// <summary>
      /// Returns type that will be fired if Fire...() is called.
      /// </summary>
      public static Models.Types CanFire () {
         if (instance == null || instance.version == -1)
            return Models.Types.none;

         return instance.type;
      }

      /// <summary>
      /// The result pairs with FireIfUpdated: null on the first store, the current instance when
      /// now is null, now itself when it is stale, and otherwise the instance it replaced.
      /// </summary>
      public static T MaybeUpdate (T now) {
         if (now == null)  // nothing provided
            return instance;

         if (instance == null) {  // first instance
            instance = now;
            return null;
         }

         // stored version is fresher: the passed object comes back, so FireIfUpdated fires nothing
         if (now.version < instance.version && now.version != 0)
            return now;

         // Example: with stored version 5, incoming 3 is rejected, while 7 or 0 is accepted, since
         // version 0 is never treated as stale.
         T old = instance;
         instance = now;
         return old;
      }

      public static Models.Types FireIfUpdated (T old, T now) {
         if (now == null || now.version == -1) // no data provided
            return Models.Types.none;

         if (now == old) { // data not changed
            Debug.Assert(old != null && !(now.version < old.version && now.version != 0));
            return Models.Types.none;
         }

         var eventHandler = _changed;
         if (eventHandler != null) {
            eventHandler(null, new ChangedArgs< T >(old, now));
         }

         return now.type;
      }

      /// <summary>
      /// Fires with Old set to null whether or not the data changed, and passes the sender through.
      /// </summary>
      public static Models.Types MaybeFireChanged (T now, object sender = null) {
         if (now == null || now.version == -1)  // no data provided
            return Models.Types.none;

         var eventHandler = _changed;
         if (eventHandler != null) {
            eventHandler(sender, new ChangedArgs< T >(null, now));
         }

         return now.type;
      }
   }

   public class ChangedArgs< T > : EventArgs where T : ChangeEventSource< T > {
      T _old;
      T _now;

      public ChangedArgs (T old, T now) {
         _old = old;
         _now = now;
      }

      public T Old { get { return _old; } }
      public T Now { get { return _now; } }
   }
}
