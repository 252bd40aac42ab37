using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.Storage;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

// The engine's clock, scene and events are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the start's scene with a prefs file of the test's own, and unloads it after.
/// </summary>
public abstract class SceneTest : IDisposable
{
	protected readonly string prefs = Path.GetTempFileName();

	protected void Start(string saved = "") {
		File.WriteAllText(prefs, saved);
		ObscuredPrefs.FilePath = prefs;
		Scene.Load();
	}

	public void Dispose() {
		Engine.Unload();
		NPSettings.Billing.Products.Clear();
		NPSettings.Billing.Android.PublicKey = "";
		File.Delete(prefs);
	}

	protected static T Find<T>() => Engine.objects.Select(o => o.GetComponent<T>()).First(c => c != null);

	protected static string Capture(Action action) {
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try {
			action();
		} finally {
			Console.SetOut(console);
		}
		return log.ToString();
	}

	protected static void FramesUntil(Func<bool> done) {
		for (int i = 0; i < 1000 && !done(); i++)
			Engine.Frame();
		Assert.True(done());
	}
}
