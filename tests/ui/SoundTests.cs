/*
 * Exercises the sound manager over the installed light packages: music changes, one-shot effects,
 * unknown ids and category volumes read from PlayerPrefs. StartSound installs the packages, starts
 * CriWare, initialises the manager and runs briefly so that loading reaches FINISH. Each test
 * resets the world first.
 */
using UnityEngine;
using Xunit;

namespace tests.uiparts
{
	[Collection("Engine")]
	public class SoundTests
	{
		/// <summary>
		/// A second track, so the test can check a change away from HOME.
		/// </summary>
		const int BGM2 = (int)Sound.BGM_ID.EXPLORE_STAGE00;

		SoundMgr StartSound()
		{
			World.InstallCpk("bgm_e.cpk", "se_e.cpk");
			World.StartCriWare();
			SoundMgr mgr = ServiceLocator<SoundMgr>.Instance;
			Assert.True(mgr.initialize());
			World.Run(0.2f);
			Assert.Equal(SoundMgr.LOAD_STATUS.FINISH, mgr.load_status);
			return mgr;
		}

		[Fact]
		public void BgmAndSeCallsChangeTheSoundState()
		{
			World.Reset();
			SoundMgr mgr = StartSound();
			Assert.True(Sound.changeBGM(Sound.BGM_ID.HOME));
			Assert.Equal((int)Sound.BGM_ID.HOME, Sound.getBGMID());
			Assert.True(Sound.changeBGM(BGM2, 0.5f));
			Assert.Equal(BGM2, mgr.current_bgm_id);
			SoundData2D se = Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00);
			Assert.NotNull(se);
			Assert.False(se.isEnd());
			World.Run(1.5f);			// a cue lasts a second: the one-shots end and are let go
			Assert.True(se.isEnd());
			Assert.Null(se.player);
			Assert.False(Sound.changeBGM(20000));	// not in the downloaded packages: the music goes on
			Assert.Equal(BGM2, Sound.getBGMID());
			Assert.Null(Sound.onShotSE(2000000));
			Assert.False(Sound.isPlayableSound(424242));
			Assert.True(Sound.changeBGM(-1));	// silence
			Assert.Equal(-1, Sound.getBGMID());
		}

		[Fact]
		public void VolumesComeFromPlayerPrefs()
		{
			World.Reset();
			PlayerPrefs.SetFloat("BGMVolume", 0.5f);
			PlayerPrefs.SetFloat("SEVolume", 0.25f);
			PlayerPrefs.SetFloat("VoiceVolume", 0.75f);
			StartSound();
			// Expected volumes are the saved value times 0.8: BGM 0.5 gives 0.4, SE 0.25 gives
			// 0.2, while VOICE keeps its 0.75 unscaled. The last argument is the precision in
			// decimal places.
			Assert.Equal(0.5f * 0.8f, CriAtom.GetCategoryVolume("BGM"), 3);
			Assert.Equal(0.25f * 0.8f, CriAtom.GetCategoryVolume("SE"), 3);
			Assert.Equal(0.75f, CriAtom.GetCategoryVolume("VOICE"), 3);
			Sound.setVolumeSE(1f);
			// JINGLE reads 0.8 after the SE volume is set to 1, the same 0.8 scale.
			Assert.Equal(0.8f, CriAtom.GetCategoryVolume("JINGLE"), 3);
			PlayerPrefs.SetInt("Volume", 1);	// muted in the options
			// Initialising again reapplies the saved volumes; with Volume set, BGM and VOICE read
			// exactly 0.
			Assert.True(ServiceLocator<SoundMgr>.getInstance.initialize());
			Assert.Equal(0f, CriAtom.GetCategoryVolume("BGM"));
			Assert.Equal(0f, CriAtom.GetCategoryVolume("VOICE"));
		}
	}
}
