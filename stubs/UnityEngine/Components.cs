// Stand-in for Unity's engine components (Animator, NavMeshAgent, Camera, Physics and colliders,
// renderers, audio): plain, written from the callers in src/. Nothing renders or sounds; what a
// battle needs to progress is kept: NavMeshAgent walks to its destination each frame and arrives,
// and Animator runs the StateMachineBehaviours of the state it enters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Behaviours of the engine that tick once a frame after the scripts' Update.</summary>
	internal interface ITicked { void Tick(); }

	public struct AnimatorStateInfo
	{
		public float normalizedTime;
		public float length;
		public int shortNameHash;
		public bool IsName(string name) { return Animator.StringToHash(name) == shortNameHash; }
	}

	public struct AnimatorClipInfo
	{
		public float weight;
	}

	public abstract class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	/// <summary>
	/// Stands in for an animator controller: the scene (host or test) adds states with AddState. A state
	/// is entered by Play or SetTrigger with its name, or while the bool parameter of its name is true
	/// (the first such state added wins); otherwise the animator idles in no state. Each frame the
	/// current state's time advances and its behaviours get OnStateUpdate; when it reaches the state's
	/// length, the function its clip calls at its end (an animation event) runs on the animator's object.
	/// </summary>
	public class Animator : Behaviour, ITicked
	{
		sealed class State
		{
			internal string name;
			internal float length;
			internal StateMachineBehaviour[] behaviours;
			internal string endEvent;
		}

		readonly List<State> states = new List<State>();
		readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		State current;
		float stateTime, time;
		bool parametersSet;

		public static int StringToHash(string name) { return name == null ? 0 : name.Aggregate(17, (h, c) => unchecked(h * 31 + c)); }

		public void AddState(string name, float length, params StateMachineBehaviour[] behaviours)
		{
			AddState(name, length, null, behaviours);
		}

		/// <summary>A state whose clip ends by calling the function of that name, as SendMessage with an AnimationEvent.</summary>
		public void AddState(string name, float length, string endEvent, params StateMachineBehaviour[] behaviours)
		{
			states.Add(new State { name = name, length = Mathf.Max(length, 0.01f), behaviours = behaviours, endEvent = endEvent });
		}

		/// <summary>An instantiated copy gets the states with behaviours of its own, as each animator has in Unity.</summary>
		internal void CopyStatesTo(Animator copy)
		{
			foreach (var s in states) copy.AddState(s.name, s.length, s.endEvent, s.behaviours.Select(b => Instantiate(b)).ToArray());
		}

		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		/// <summary>Only sets the parameter, as in Unity: the animator's own update makes the transition.</summary>
		public void SetBool(int id, bool value) { bools[id] = value; parametersSet = true; }
		public bool GetBool(string name) { return bools.TryGetValue(StringToHash(name), out var v) && v; }
		public void SetTrigger(string name) { Play(name); }
		public void Play(string stateName)
		{
			var state = states.FirstOrDefault(s => s.name == stateName);
			if (state != null) Enter(state);
		}

		/// <summary>Seconds the animator has played.</summary>
		public float GetTime() { return time; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return Info(); }
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			return current == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { weight = 1 } };
		}

		AnimatorStateInfo Info()
		{
			return current == null ? new AnimatorStateInfo()
				: new AnimatorStateInfo { normalizedTime = stateTime / current.length, length = current.length, shortNameHash = StringToHash(current.name) };
		}

		void Enter(State state)
		{
			if (current != null) foreach (var b in current.behaviours) b.OnStateExit(this, Info(), 0);
			current = state;
			stateTime = 0;
			if (current != null) foreach (var b in current.behaviours) b.OnStateEnter(this, Info(), 0);
		}

		void ITicked.Tick()
		{
			time += Time.deltaTime;
			if (enabled && parametersSet)
			{
				parametersSet = false;
				var wanted = states.FirstOrDefault(s => bools.TryGetValue(StringToHash(s.name), out var on) && on);
				if (wanted != current && (wanted != null || current != null && bools.ContainsKey(StringToHash(current.name)))) Enter(wanted);
			}
			if (current == null) return;
			var state = current;
			bool ending = stateTime < state.length && stateTime + Time.deltaTime >= state.length;
			stateTime += Time.deltaTime;
			foreach (var b in current.behaviours.ToList()) if (enabled) b.OnStateUpdate(this, Info(), 0);
			if (ending && state.endEvent != null && current == state)
				gameObject.SendMessage(state.endEvent, new AnimationEvent { animatorStateInfo = Info() });
		}
	}

	/// <summary>Walks straight to its destination at its speed; there is no navigation mesh.</summary>
	public class NavMeshAgent : Behaviour, ITicked
	{
		public float speed = 3.5f;
		public float stoppingDistance;
		public bool hasPath { get; private set; }
		public bool pathPending { get { return false; } }
		public Vector3 destination { get; private set; }
		public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, destination) : 0f; } }

		public bool SetDestination(Vector3 target) { destination = target; hasPath = true; return true; }
		public void ResetPath() { hasPath = false; }
		public bool Warp(Vector3 newPosition) { transform.position = newPosition; hasPath = false; return true; }
		public void CompleteOffMeshLink() { }

		void ITicked.Tick()
		{
			if (!hasPath) return;
			transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public int cullingMask = -1;

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
		}

		public Ray ScreenPointToRay(Vector3 pos)
		{
			float x = (pos.x / Screen.width) * 2f - 1f, y = (pos.y / Screen.height) * 2f - 1f;
			float aspect = (float)Screen.width / Screen.height;
			if (orthographic)
				return new Ray(transform.TransformPoint(new Vector3(x * orthographicSize * aspect, y * orthographicSize, 0)), transform.forward);
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Ray(transform.position, transform.rotation * new Vector3(x * h * aspect, y * h, 1f).normalized);
		}

		public Ray ViewportPointToRay(Vector3 pos) { return ScreenPointToRay(new Vector3(pos.x * Screen.width, pos.y * Screen.height, 0)); }

		/// <summary>The reverse of ScreenPointToRay; z is the depth in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 pos)
		{
			var v = Quaternion.Inverse(transform.rotation) * (pos - transform.position);
			float aspect = (float)Screen.width / Screen.height, x, y;
			if (orthographic) { x = v.x / (orthographicSize * aspect); y = v.y / orthographicSize; }
			else { float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * v.z; x = v.x / (h * aspect); y = v.y / h; }
			return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, v.z);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
	}

	/// <summary>Raycasts hit the box colliders placed in the scene; there are no others.</summary>
	public static class Physics
	{
		/// <summary>Every layer but "Ignore Raycast" (2), as in Unity.</summary>
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			float best = maxDistance;
			bool hit = false;
			foreach (var c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.bounds.IntersectRay(ray, out var d) && d <= best)
				{
					best = d;
					hit = true;
					hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c };
				}
			}
			return hit;
		}
		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray, out _, maxDistance, layerMask);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material((Shader)null);
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { return new[] { material }; } set { material = value.FirstOrDefault(); } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool mute, loop;
		bool played;
		float end;
		/// <summary>Its clip plays for the clip's length after Play, a looping one until Stop.</summary>
		public bool isPlaying { get { return played && clip != null && (loop || Time.time < end); } }
		public void Play() { played = true; end = Time.time + (clip != null ? clip.length : 0); }
		public void Stop() { played = false; }
		public void PlayOneShot(AudioClip audioClip) { }
	}

	public class Light : Behaviour { }

	public sealed class AnimationEvent
	{
		public AnimatorStateInfo animatorStateInfo;
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}
}
