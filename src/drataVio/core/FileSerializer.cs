using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace drataVio.core {

	/// <summary>
	/// Keeps one object as JSON in a file under Application.persistentDataPath.
	/// </summary>
	public class FileSerializer<T> where T : class {

		static readonly JsonSerializerSettings SETTINGS = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

		/// <summary>Null when the file is missing or can't be read.</summary>
		public T Load(string file) {
			try {
				return JsonConvert.DeserializeObject<T>(File.ReadAllText(Path.Combine(Application.persistentDataPath, file)), SETTINGS);
			}
			catch (IOException) {
				return null;
			}
			catch (JsonException) {
				return null;
			}
		}

		/// <summary>Writes the file and deletes the other files matching the pattern (older versions).</summary>
		public void SaveOne(string file, string pattern, T obj) {
			Directory.CreateDirectory(Application.persistentDataPath);
			foreach (var old in Directory.GetFiles(Application.persistentDataPath, pattern))
				if (Path.GetFileName(old) != file)
					File.Delete(old);
			File.WriteAllText(Path.Combine(Application.persistentDataPath, file), JsonConvert.SerializeObject(obj, SETTINGS));
		}
	}
}
