/*
 * Checks the game's rules by driving the scene frame by frame and reading its visible state: the
 * level countdown and stage clear, death on a wrong tap or a passing pin, the endless speed bonus,
 * the tutorial's pause, and progress kept across a restart. Each test calls Start, most with saved
 * prefs given as key=value lines. Taps come from Engine.Frame(true) and waits from FramesUntil.
 * Because Frame runs the trigger checks before Update, a tap sees the pin's current overlap.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class PlayTests : SceneTest
{
	static GameManager Game => GameManager.instance;
	static RecordManager Record => RecordManager.instance;
	static PlayLogic Logic => Find<PlayLogic>();
	static float LineAngle => Logic.redLine.localEulerAngles.z;

	static void HitTarget() {
		FramesUntil(() => Logic.redPin.enter);
		Engine.Frame(true);
	}

	static void TutorialHit() {
		FramesUntil(() => Logic.tapLabel.gameObject.activeSelf);
		Engine.Frame(true);
	}

	[Fact]
	public void LevelCountsDownClearsAndIsSaved() {
		Start("tutorial=1\nlevel=2");
		Color colour = Game.mainCamera.backgroundColor;
		Engine.Frame(true);
		Assert.Equal(GAMESTATE.PLAYGAME, Game.state);
		Assert.Contains("one-shot BOUNCE", Capture(HitTarget));
		// Remaining hits start at the level number: level 2 starts at 2, one hit leaves 1, and the
		// second clears the stage and saves level=3.
		Assert.Equal("1", Record.remainScoreLabel.text);
		HitTarget();
		Assert.Equal(GAMESTATE.STAGECLEAR, Game.state);
		Assert.Equal("LEVEL 3", Record.stageLabel.text);
		Assert.NotEqual(colour, Game.mainCamera.backgroundColor);
		Assert.Contains("level=3", File.ReadAllText(prefs));
		Engine.Frame(true);
		Assert.Equal("3", Record.remainScoreLabel.text);
	}

	[Fact]
	public void TapOffTargetOrLettingThePinPassEndsTheRun() {
		Start("tutorial=1\nlevel=3");
		Engine.Frame(true);
		Engine.Frame();
		// Tapping one frame after the start, with the pin still off the target, ends the run.
		Engine.Frame(true);
		Assert.Equal(GAMESTATE.DEAD, Game.state);
		Record.remainScore = 1;
		Engine.Frame(true);
		Assert.Equal(GAMESTATE.PLAYGAME, Game.state);
		// Restarting resets the count to the level's 3, replacing the 1 set above.
		Assert.Equal("3", Record.remainScoreLabel.text);
		FramesUntil(() => Logic.redPin.enter);
		FramesUntil(() => Game.state == GAMESTATE.DEAD);
		Assert.True(Logic.redPin.dead);
	}

	[Theory]
	[InlineData(0, true)]
	[InlineData(180, false)]
	public void AHitNeedsTheAngleWindowAndThePinOnTarget(float maxAngle, bool pinOnTarget) {
		Start("tutorial=1\nlevel=3");
		Logic.maxAngle = maxAngle;
		Engine.Frame(true);
		if (pinOnTarget)
			FramesUntil(() => Logic.redPin.enter);
		Engine.Frame(true);
		Assert.Equal(GAMESTATE.DEAD, Game.state);
	}

	[Fact]
	public void EndlessCountsUpAndEveryTenthHitRaisesTheBonus() {
		Start("tutorial=1\nlevel=3");
		Game.gameMode = GAMEMODE.ENDLESS;
		Engine.Frame(true);
		Assert.Equal("ENDLESS", Record.stageLabel.text);
		Assert.Equal("0", Record.remainScoreLabel.text);
		HitTarget();
		Assert.Equal("1", Record.remainScoreLabel.text);
		Record.remainScore = 9;
		HitTarget();
		Assert.Equal(125, Logic.endlessAddSpeed);
		// The tenth hit adds 125 to the scene's speed of 90; only the size of realSpeed is
		// checked, not its sign.
		Assert.Equal(90 + 125, Math.Abs(Logic.realSpeed));
	}

	[Fact]
	public void TutorialPausesOnTheTargetAndIgnoresTapsWhileSpinning() {
		Start();
		Assert.Equal("TUTORIAL", Record.stageLabel.text);
		Engine.Frame(true);
		Engine.Frame(true);
		Assert.Equal(GAMESTATE.PLAYGAME, Game.state);
		FramesUntil(() => Logic.tapLabel.gameObject.activeSelf);
		float paused = LineAngle;
		Engine.Run(1);
		Assert.Equal(paused, LineAngle);
		Engine.Frame(true);
		Assert.Equal("1", Record.remainScoreLabel.text);
		TutorialHit();
		Assert.Equal("LEVEL 1", Record.stageLabel.text);
		Engine.Frame(true);
		Assert.Equal("1", Record.remainScoreLabel.text);
	}

	[Fact]
	public void ProgressSurvivesARestart() {
		Start();
		Engine.Frame(true);
		TutorialHit();
		TutorialHit();
		Engine.Unload();
		// Setting FilePath drops the cached prefs, so the reloaded scene reads only what was saved
		// to the file.
		CodeStage.AntiCheat.Storage.ObscuredPrefs.FilePath = prefs;
		Scene.Load();
		Assert.True(Record.tutorialExecuted);
		Assert.Equal("LEVEL 1", Record.stageLabel.text);
	}

	[Theory]
	[InlineData("level=5", "TUTORIAL", "2")]
	[InlineData("tutorial=1\nlevel=5", "LEVEL 5", "5")]
	public void SavedLevelCountsOnlyWithTheTutorialDone(string saved, string stage, string remain) {
		// Without tutorial=1 the saved level is ignored, and the tutorial starts with 2 hits to
		// make.
		Start(saved);
		Assert.Equal(stage, Record.stageLabel.text);
		Assert.Equal(remain, Record.remainScoreLabel.text);
	}
}
