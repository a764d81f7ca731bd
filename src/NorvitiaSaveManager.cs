using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Norvitia
{
	public class NorvitiaSave
	{
		public enum SaveType { Local, Cloud }
	}

	/// <summary>
	/// Writes Globals.savegame to the device and reads it back at start-up.
	/// </summary>
	public class NorvitiaSaveManager
	{
		private static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		private string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "savegame.json"); }
		}

		public void Save(bool immediate)
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Globals.savegame, options));
		}

		/// <summary>
		/// Replaces Globals.savegame with the saved one, when there is one.
		/// </summary>
		public void Load()
		{
			if (!File.Exists(FilePath))
			{
				return;
			}

			Globals.savegame = JsonSerializer.Deserialize<Savegame>(File.ReadAllText(FilePath), options);
			Globals.savegame.firstLaunch = false;
		}
	}
}
