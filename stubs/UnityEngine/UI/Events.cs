// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction): plain, written from its callers in src/.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>Listeners added from code, called in the order they were added.</summary>
	public abstract class UnityEventBase
	{
		internal readonly List<System.Delegate> listeners = new List<System.Delegate>();
		public void RemoveAllListeners() { listeners.Clear(); }
		// A copy, so a listener may add or remove listeners while the event runs.
		internal List<System.Delegate> Snapshot() { return new List<System.Delegate>(listeners); }

		/// <summary>
		/// The event of a copy (Instantiate): as Unity retargets the calls the editor set, a listener on an object
		/// of the copied hierarchy, or a closure over such objects, calls the copy's.
		/// </summary>
		internal UnityEventBase Copy(System.Func<object, object> remap)
		{
			var copy = (UnityEventBase)System.Activator.CreateInstance(GetType());
			foreach (var call in listeners)
			{
				var target = call.Target;
				if (target is Object)
					target = remap(target);
				else if (target != null)
				{
					target = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
					foreach (var f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
						f.SetValue(target, remap(f.GetValue(target)));
				}
				copy.listeners.Add(target == null ? call : System.Delegate.CreateDelegate(call.GetType(), target, call.Method));
			}
			return copy;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void Invoke() { foreach (UnityAction call in Snapshot()) call(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in Snapshot()) call(arg0); }
	}

	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { listeners.Remove(call); }
		public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> call in Snapshot()) call(arg0, arg1); }
	}
}
