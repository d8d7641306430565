/*
 * Test scene behaviour that registers a CRI cue sheet, starts one cue on a new CriAtomExPlayer,
 * and hands that player to a coroutine that disposes it once playback ends. PlaySound reads an
 * acb/awb pair from the install target's sound folder, while PlaySoundFromStreamingAssets
 * registers only an acb from streaming assets, with no awb.
 */
using UnityEngine;
using System.Collections;

public class CPKLoadTest : SceneBaseBehaviour
{
	private string acb_file_name1 = "600010010.acb";
	private string acb_file_name2 = "600010020.acb";

	private string bgm_acb = "10010.acb";
	private string bgm_awb = "10010.awb";

	private void PlaySound(GameObject btn)
	{
		Dbg.LogError("PlaySound");

		CriAtom.AddCueSheet(bgm_acb, System.IO.Path.Combine (CriWare.installTargetPath + "/sound", bgm_acb), System.IO.Path.Combine (CriWare.installTargetPath + "/sound", bgm_awb), null);
		// The cue sheet is looked up by the same name it was registered under, so the first
		// argument of AddCueSheet and this key must match.
		CriAtomExAcb acb_file = CriAtom.GetAcb(bgm_acb);
		Dbg.LogError("acb_file : " + (acb_file == null ? "null" : acb_file.ToString()));

		CriAtomExPlayer audio_player = new CriAtomExPlayer();
		audio_player.SetCue(acb_file, 10010);
		audio_player.Start();

		StartCoroutine(UpdateSound(audio_player));
	}

	private void PlaySoundFromStreamingAssets(GameObject btn)
	{
		Dbg.LogError("PlaySoundFromStreamingAssets");

		CriAtom.AddCueSheet(acb_file_name1, System.IO.Path.Combine (CriWare.streamingAssetsPath, acb_file_name1), null, null);
		CriAtomExAcb acb_file = CriAtom.GetAcb(acb_file_name1);
		Dbg.LogError("acb_file : " + (acb_file == null ? "null" : acb_file.ToString()));

		CriAtomExPlayer audio_player = new CriAtomExPlayer();
		audio_player.SetCue(acb_file, 600010010);
		audio_player.Start();

		StartCoroutine(UpdateSound(audio_player));
	}

	private IEnumerator UpdateSound (CriAtomExPlayer player)
	{
		// Polls once per frame until the status is PlayEnd; disposal waits for that status.
		while(player.GetStatus() != CriAtomExPlayer.Status.PlayEnd)
		{
			yield return null;
		}
		player.Dispose();
		player = null;

		Dbg.LogError("End.");
	}
}
