// Stand-in for Unity's art, sound and web assets (Sprite, Texture2D, Material, Shader, Mesh, AudioClip,
// AudioMixer, WWW) and the Analytics and CrashLog services: blank, holding names and values only.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Color GetPixel(int x, int y) { return Color.clear; }

		// Takes the size from a PNG header; the pixels stay blank.
		internal void LoadImage(byte[] data)
		{
			if (data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		/// <summary>Sprites are not sliced here: no borders.</summary>
		public Vector4 border { get { return new Vector4(0, 0, 0, 0); } }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, name = texture == null ? "" : texture.name };
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
		public void SetTextureOffset(string name, Vector2 offset) { mainTextureOffset = offset; }
	}

	public class Mesh : Object { }
	/// <summary>A blank clip: a name and the length it plays for.</summary>
	public class AudioClip : Object { public float length; }
	public class Font : Object { }

	/// <summary>Downloads with System.Net.Http; a coroutine that yields it waits until it is done.</summary>
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task<byte[]> download;
		public WWW(string url) { download = client.GetByteArrayAsync(url); }
		// As the engine's, a download is done at the earliest in the frame after it was started.
		readonly int startFrame = EngineLoop.frameCount;
		public bool isDone { get { return download.IsCompleted && EngineLoop.frameCount > startFrame; } }
		public override bool keepWaiting { get { return !isDone; } }
		public string error { get { return download.IsFaulted ? download.Exception.InnerException.Message : null; } }
		public byte[] bytes { get { return download.IsCompletedSuccessfully ? download.Result : new byte[0]; } }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public void LoadImageIntoTexture(Texture2D texture) { texture.LoadImage(bytes); }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();
		public bool SetFloat(string name, float value) { values[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null) { return AnalyticsResult.Ok; }
	}
}

namespace UnityEngine.CrashLog
{
	public static class CrashReporting
	{
		public static void Init(string cloudProjectId, string appVersion = "", string userMetadata = "") { }
	}
}
