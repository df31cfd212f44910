// Stand-in for Unity's player loop: the host and the tests drive frames through EngineLoop.
// A frame runs posted work (the main-thread SynchronizationContext), Start, Update, coroutines,
// invokes, LateUpdate and the end-of-frame destroys; Time advances with it. Scenes are registered
// by name with a builder that creates their objects.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<(Object obj, float time)> pendingDestroys = new List<(Object, float)>();
		static readonly FrameContext context = new FrameContext();
		static readonly List<Action> frameHooks = new List<Action>();

		/// <summary>Seconds of game time one frame advances.</summary>
		public static float frameTime = 1f / 30f;
		/// <summary>Real milliseconds to wait between frames in RunUntil (0 runs as fast as it can).</summary>
		public static int frameSleep = 1;
		public static bool quit { get; internal set; }
		public static int frameCount { get; private set; }

		internal static IEnumerable<GameObject> AllObjects() { return objects.Where(o => !o.destroyed).ToList(); }

		/// <summary>Registers what builds the scene of that name when it is loaded.</summary>
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>Runs once at the start of every frame (libraries that pump their callbacks).</summary>
		public static void AddFrameHook(Action hook) { frameHooks.Add(hook); }

		/// <summary>Destroys every object and forgets scenes, time and posted work: a fresh engine for the next test.</summary>
		public static void Reset()
		{
			context.Clear();
			foreach (var o in AllObjects()) o.DestroyNow();
			objects.Clear();
			pendingDestroys.Clear();
			scenes.Clear();
			SceneManager.active = new Scene();
			Time.time = 0;
			frameCount = 0;
			quit = false;
			Input.Reset();
		}

		public static void Frame()
		{
			SynchronizationContext.SetSynchronizationContext(context);
			frameCount++;
			Time.deltaTime = frameTime;
			Time.time += frameTime;
			foreach (var hook in frameHooks.ToList()) hook();
			context.RunPosted();
			SceneManager.RunPendingLoads();

			var behaviours = AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
			foreach (var b in behaviours)
				if (!b.started && Live(b)) { b.started = true; Messages.Send(b, "Start"); }
			foreach (var b in behaviours) if (Live(b)) Messages.Send(b, "FixedUpdate");
			foreach (var b in behaviours) if (Live(b)) Messages.Send(b, "Update");
			foreach (var t in AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<ITicked>().ToList())
				if (t is Behaviour tb && Live(tb)) t.Tick();
			foreach (var b in behaviours) if (!b.destroyed) RunInvocations(b);
			foreach (var b in behaviours) if (!b.destroyed) foreach (var c in b.coroutines.ToList()) c.Resume(false);
			foreach (var b in behaviours) if (Live(b)) Messages.Send(b, "LateUpdate");
			foreach (var b in behaviours) if (!b.destroyed) foreach (var c in b.coroutines.ToList()) c.Resume(true);

			foreach (var d in pendingDestroys.Where(d => d.time <= Time.time).ToList())
			{
				pendingDestroys.Remove(d);
				d.obj.DestroyNow();
			}
			context.RunPosted();
		}

		static bool Live(Behaviour b) { return !b.destroyed && (b.awoken || !(b is MonoBehaviour)) && b.enabled && b.gameObject.activeInHierarchy; }

		/// <summary>Runs frames until the condition holds, the program quits or the real time runs out; true if it held.</summary>
		public static bool RunUntil(Func<bool> condition, double timeoutSeconds)
		{
			var end = DateTime.UtcNow.AddSeconds(timeoutSeconds);
			while (!condition())
			{
				if (quit || DateTime.UtcNow > end) return false;
				Frame();
				if (frameSleep > 0) Thread.Sleep(frameSleep);
			}
			return true;
		}

		/// <summary>Runs the given number of frames.</summary>
		public static void RunFrames(int count) { for (int i = 0; i < count && !quit; i++) Frame(); }

		internal static void ScheduleDestroy(Object obj, float delay) { pendingDestroys.Add((obj, Time.time + delay)); }

		internal sealed class Invocation
		{
			internal readonly string method;
			internal float due;
			internal readonly float repeat;
			internal Invocation(string method, float due, float repeat) { this.method = method; this.due = due; this.repeat = repeat; }
		}

		static void RunInvocations(MonoBehaviour b)
		{
			foreach (var inv in b.invocations.ToList())
			{
				if (inv.due > Time.time || !b.gameObject.activeInHierarchy) continue;
				if (inv.repeat < 0) b.invocations.Remove(inv); else inv.due += Math.Max(inv.repeat, frameTime);
				Messages.Send(b, inv.method);
			}
		}

		/// <summary>Work posted from other threads (await continuations, network replies) runs inside the frame.</summary>
		sealed class FrameContext : SynchronizationContext
		{
			readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
			public override void Post(SendOrPostCallback d, object state) { queue.Enqueue((d, state)); }
			public override void Send(SendOrPostCallback d, object state) { d(state); }
			internal void Clear() { while (queue.TryDequeue(out _)) { } }
			internal void RunPosted()
			{
				int n = queue.Count;
				while (n-- > 0 && queue.TryDequeue(out var item))
				{
					try { item.Item1(item.Item2); }
					catch (Exception e) { Debug.LogException(e); }
				}
			}
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0f; } }
		public bool allowSceneActivation = true;
	}

	/// <summary>A running coroutine: nested IEnumerators, null, WaitForSeconds, WaitForEndOfFrame and other coroutines.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingFor;
		float resumeAt;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
			stack.Push(routine);
		}

		internal void Stop() { done = true; owner.coroutines.Remove(this); }

		internal void Resume(bool endOfFrame)
		{
			if (done || (waitingFor is WaitForEndOfFrame) != endOfFrame) return;
			if (waitingFor is WaitForSeconds && Time.time < resumeAt) return;
			if (waitingFor is Coroutine c && !c.done) return;
			if (waitingFor is AsyncOperation op && !op.isDone) return;
			Step();
		}

		internal void Step()
		{
			waitingFor = null;
			while (stack.Count > 0)
			{
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Stop(); return; }
				if (done) return;
				if (!more) { stack.Pop(); continue; }
				var current = top.Current;
				if (current is IEnumerator nested) { stack.Push(nested); continue; }
				waitingFor = current;
				if (current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				return;
			}
			Stop();
		}
	}
}
