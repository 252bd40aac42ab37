/*
 * Checks the scene's sound singleton: repeated requests for the playing track do not restart it, a
 * fade-out takes about two seconds and resets the volume, PlayMusic cancels a running fade,
 * effects rotate through a pool of three sources, and 2D one-shots are throttled to one per tenth
 * of a second.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SoundTests : SceneTest
{
	[Fact]
	public void MusicLoopsWithoutRestartAndFadesOut() {
		Start();
		SoundManager sound = SoundManager.instance;
		AudioSource music = sound.mainAudio;
		string log = Capture(() => { sound.PlayMusic(MUSIC.MAIN); sound.PlayMusic(MUSIC.MAIN); });
		// The second request for the track already playing logs no second play.
		Assert.Single(Regex.Matches(log, "plays MAIN loop=True"));
		sound.FadeOutMusic();
		Engine.Run(1);
		// About half volume after one second of fading; by 2.5 s the track has stopped and its
		// volume is back at 1.
		Assert.InRange(music.volume, 0.4f, 0.6f);
		Engine.Run(1.5f);
		Assert.False(music.isPlaying);
		Assert.Equal(1, music.volume);
	}

	[Fact]
	public void PlayMusicStopsARunningFade() {
		Start();
		SoundManager sound = SoundManager.instance;
		sound.PlayMusic(MUSIC.MAIN);
		sound.FadeOutMusic();
		Engine.Run(0.5f);
		// Stopping the source first makes the next request start it anew; the second half checks a
		// track that still plays.
		sound.mainAudio.Stop();
		sound.PlayMusic(MUSIC.MAIN);
		Engine.Run(3);
		Assert.True(sound.mainAudio.isPlaying);
		Assert.Equal(1, sound.mainAudio.volume);
		// The same track asked for while it still plays and fades.
		sound.FadeOutMusic();
		Engine.Run(0.5f);
		sound.PlayMusic(MUSIC.MAIN);
		Engine.Run(3);
		Assert.True(sound.mainAudio.isPlaying);
		Assert.Equal(1, sound.mainAudio.volume);
	}

	[Fact]
	public void EffectsGoRoundThePoolAndSfx2DPlaysOncePerTenthOfASecond() {
		Start();
		SoundManager sound = SoundManager.instance;
		string log = Capture(() => { for (int i = 0; i < 4; i++) sound.PlaySFX(SFX.BOUNCE); });
		// Four plays go to sources #1, #2, #3 and then #1 again.
		Assert.Equal("#1 #2 #3 #1", string.Join(" ", Regex.Matches(log, "#\\d")));
		Engine.Run(0.5f);
		// Two calls at the same moment give one one-shot; after 0.15 s another is allowed.
		Assert.Single(Regex.Matches(Capture(() => { sound.PlaySFX2D(SFX.BOUNCE); sound.PlaySFX2D(SFX.BOUNCE); }), "one-shot"));
		Engine.Run(0.15f);
		Assert.Single(Regex.Matches(Capture(() => sound.PlaySFX2D(SFX.BOUNCE)), "one-shot"));
	}
}
