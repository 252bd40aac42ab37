/*
 * Builds the game's scene by hand: each new GameObject adds itself to Engine.objects, so the order
 * of creation is the order in which Engine.Wake later calls Awake, OnEnable and Start. Public
 * inspector fields are wired by plain assignment, and private serialized ones through Inspector.
 * The last step wakes everything. Objects set inactive here are skipped by Wake and by the trigger
 * checks until something activates them.
 */
using System.Reflection;
using UnityEngine;
using VoxelBusters.NativePlugins;

/// <summary>
/// The engine's part of loading the game's scene: its objects, their inspector values, then the wake.
/// GameManager comes first, as RecordManager's Awake reads it.
/// </summary>
public static class Scene
{
	public static void Load() {
		GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
		game.mainCamera = new GameObject("Main Camera").AddComponent<Camera>();
		game.stageColors = new[] {
			new Color(0.2f, 0.2f, 0.2f), new Color(0.1f, 0.3f, 0.6f), new Color(0.6f, 0.1f, 0.3f),
			new Color(0.1f, 0.5f, 0.2f), new Color(0.5f, 0.3f, 0.1f),
		};
		new GameObject("NPBinding").AddComponent<NPBinding>();

		// The red line turns round the lock's centre; the pin sits at its tip, on the targets' circle.
		Transform redLine = new GameObject("RedLine").transform;
		// The pin is a child of the line at local (0,1,0), so its world position turns with the
		// line: at a line angle of 90 it sits at (-1,0,0).
		GameObject pinObject = new GameObject("RedPin", redLine);
		pinObject.transform.localPosition = new Vector3(0, 1, 0);
		Collider pinCollider = pinObject.AddComponent<Collider>();
		pinCollider.radius = 0.05f;
		RedPin pin = pinObject.AddComponent<RedPin>();
		pin._collider = pinCollider;

		Transform target = new GameObject("YellowCircleParent").transform;
		GameObject circle = new GameObject("YellowCircle", target) { tag = "realCircle" };
		circle.transform.localPosition = new Vector3(0, 1, 0);
		// Both circles lie at distance 1 from the centre. With radii 0.05 and 0.15, they overlap
		// while their angles differ by less than about 11.5 degrees, which is where the chord
		// 2·sin(Δ/2) stays under 0.2.
		circle.AddComponent<Collider>().radius = 0.15f;
		target.gameObject.SetActive(false);
		Transform fake = new GameObject("YellowCircleFakeParent").transform;
		// The fake ring gets no collider, so it never raises a trigger.
		new GameObject("YellowCircleFake", fake).transform.localPosition = new Vector3(0, 1, 0);

		UILabel remainLabel = new GameObject("RemainScore").AddComponent<UILabel>();
		TweenColor tapLabel = new GameObject("TapLabel").AddComponent<TweenColor>();
		tapLabel.gameObject.SetActive(false);
		GameObject bg = new GameObject("Bg");
		bg.SetActive(false);

		PlayLogic logic = new GameObject("PlayLogic").AddComponent<PlayLogic>();
		logic.redLine = redLine;
		logic.redLineCollider = pinCollider;
		logic.speed = 90;
		logic.maxAngle = 15;
		logic.yellowCircleParent = target;
		logic.yellowCircleFakeParent = fake;
		logic.redPin = pin;
		logic.yellowCircleMain = circle.AddComponent<TweenScale>();
		logic.tapLabel = tapLabel;
		logic.bg = bg;
		pin.playLogic = logic;

		RecordManager record = new GameObject("RecordManager").AddComponent<RecordManager>();
		record.remainScoreLabel = remainLabel;
		record.stageLabel = new GameObject("StageLabel").AddComponent<UILabel>();
		record.tweeLabelScale = remainLabel.gameObject.AddComponent<TweenScale>();
		record.playLogic = logic;

		GameObject soundObject = new GameObject("SoundManager");
		SoundManager sound = soundObject.AddComponent<SoundManager>();
		sound.mainAudio = soundObject.AddComponent<AudioSource>();
		// The clip order matches the MUSIC and SFX enums, which index these arrays, so MAIN and
		// BOUNCE are each index 0.
		sound.musics = new[] { new AudioClip { name = "MAIN" } };
		sound.sfx = new[] { new AudioClip { name = "BOUNCE" } };
		sound.sfx2dObj = new GameObject("Sfx2D");
		for (int i = 0; i < 3; i++)
			sound.sfx2dObj.AddComponent<AudioSource>();

		new GameObject("BillingManager").AddComponent<BillingManager>();
		GameServiceManager services = new GameObject("GameServiceManager").AddComponent<GameServiceManager>();
		// The field names must match exactly, or GetField gives null and Inspector throws.
		Inspector(services, "leaderBoardID_android", new[] { "best_score" });
		Inspector(services, "achievementIDList_android", new[] { "first_clear" });
		new GameObject("ShareManager").AddComponent<ShareManager>();

		UIDownloadTexture download = new GameObject("UIDownloadTexture").AddComponent<UIDownloadTexture>();
		download.targetTexture = new GameObject("NewGameTexture").AddComponent<UITexture>();
		download.mainObject = new GameObject("NewGameLink");
		download.mainObject.SetActive(false);

		Engine.Wake();
	}

	// A serialized private field, set as the inspector does.
	static void Inspector(object component, string field, object value) {
		component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
	}
}
