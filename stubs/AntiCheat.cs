// Stand-in for the anti-cheat library: ObscuredInt keeps its number plainly, and ObscuredPrefs keeps
// its values in a plain text file (one "key=value" a line) so that they survive a restart.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		int value;

		public void SetEncrypted(int encrypted) { value = encrypted; }
		public static implicit operator ObscuredInt(int value) => new ObscuredInt { value = value };
		public static implicit operator int(ObscuredInt obscured) => obscured.value;
		public static ObscuredInt operator ++(ObscuredInt obscured) => obscured.value + 1;
		public override string ToString() => value.ToString();
	}
}

namespace CodeStage.AntiCheat.Storage
{
	public static class ObscuredPrefs
	{
		static string path = Path.Combine(System.AppContext.BaseDirectory, "prefs.txt");
		static Dictionary<string, int> values;

		// Setting the file reads it anew, as a program that starts again does.
		public static string FilePath {
			get { return path; }
			set { path = value; values = null; }
		}

		static Dictionary<string, int> Values => values ?? (values = !File.Exists(path) ? new Dictionary<string, int>() :
			File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])));

		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out int v) ? v : defaultValue;
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static bool GetBool(string key, bool defaultValue) => GetInt(key, defaultValue ? 1 : 0) != 0;
		public static void SetBool(string key, bool value) { SetInt(key, value ? 1 : 0); }
		public static void Save() { File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value)); }
	}
}
