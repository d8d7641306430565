// Stand-in for CRIWARE ADX2 (CriAtom, CriAtomExAcb, CriAtomExPlayer, CriAtomExPlayback, CriAtomEx, CriAtomSource): keeps cue sheets, volumes and player status; a cue plays silently for a fixed time (the log tells what starts and each category's volume).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CriAtom : MonoBehaviour
{
	// How long every cue counts as playing, in seconds: no sound data is read.
	internal const float CUE_SECONDS = 1.0f;

	private static readonly Dictionary<string, CriAtomExAcb> s_cue_sheets = new Dictionary<string, CriAtomExAcb>();
	private static readonly Dictionary<string, float> s_category_volumes = new Dictionary<string, float>();

	/// <summary>
	/// Registers the cue sheet when its acb file is found, through the binder when one is given,
	/// else as a path; a missing acb leaves it unregistered, so GetAcb gives null.
	/// </summary>
	public static void AddCueSheet(string name, string acbFile, string awbFile, CriFsBinder binder)
	{
		bool found = (binder != null) ? binder.GetFileSize(acbFile) != -1 : File.Exists(acbFile);
		if (!found)
		{
			Debug.LogWarning("CriAtom.AddCueSheet: acb not found : " + acbFile);
			return;
		}
		s_cue_sheets[name] = new CriAtomExAcb(acbFile, awbFile);
	}

	public static void RemoveCueSheet(string name)
	{
		s_cue_sheets.Remove(name);
	}

	public static CriAtomExAcb GetAcb(string cueSheetName)
	{
		CriAtomExAcb acb;
		s_cue_sheets.TryGetValue(cueSheetName, out acb);
		return acb;
	}

	public static void SetCategoryVolume(string name, float volume)
	{
		Debug.Log("CriAtom: category " + name + " volume " + volume);
		s_category_volumes[name] = volume;
	}

	// 1 for a category never set.
	public static float GetCategoryVolume(string name)
	{
		float volume;
		return s_category_volumes.TryGetValue(name, out volume) ? volume : 1.0f;
	}
}

public class CriAtomExAcb
{
	public readonly string acbPath;
	public readonly string awbPath;

	internal CriAtomExAcb(string acbPath, string awbPath)
	{
		this.acbPath = acbPath;
		this.awbPath = awbPath;
	}

	public override string ToString()
	{
		return "CriAtomExAcb(" + acbPath + ")";
	}
}

public struct CriAtomExPlayback
{
	public uint id;
}

public static class CriAtomEx
{
	public enum ResumeMode
	{
		PausedPlayback = 1,
	}
}

/// <summary>
/// Plays the set cue from Start for CUE_SECONDS of real time (paused time not counted), then
/// reports PlayEnd; with no cue sheet it reports Error.
/// </summary>
public class CriAtomExPlayer : IDisposable
{
	public enum Status
	{
		Stop,
		Playing,
		PlayEnd,
		Error,
	}

	private static uint s_last_id;

	private CriAtomExAcb m_acb;
	private int m_cue_id;
	private Status m_status = Status.Stop;
	private float m_played;
	private float m_since;
	private bool m_paused;
	private float m_volume = 1.0f;
	private int m_priority;

	public void SetCue(CriAtomExAcb acb, int id)
	{
		m_acb = acb;
		m_cue_id = id;
	}

	public void SetVoicePriority(int priority)
	{
		m_priority = priority;
	}

	public void SetVolume(float volume)
	{
		m_volume = volume;
	}

	public CriAtomExPlayback Start()
	{
		m_status = (m_acb == null) ? Status.Error : Status.Playing;
		Debug.Log("CriAtomExPlayer: " + m_acb + " cue " + m_cue_id + " " + m_status + " at volume " + m_volume);
		m_played = 0.0f;
		m_since = Time.realtimeSinceStartup;
		m_paused = false;
		CriAtomExPlayback playback = new CriAtomExPlayback();
		playback.id = ++s_last_id;
		return playback;
	}

	public void Stop()
	{
		if (m_status == Status.Playing)
		{
			m_status = Status.Stop;
		}
	}

	public void Pause()
	{
		if (!m_paused)
		{
			m_played += Time.realtimeSinceStartup - m_since;
			m_paused = true;
		}
	}

	public bool IsPaused()
	{
		return m_paused;
	}

	public void Resume(CriAtomEx.ResumeMode mode)
	{
		if (m_paused)
		{
			m_since = Time.realtimeSinceStartup;
			m_paused = false;
		}
	}

	public Status GetStatus()
	{
		if (m_status == Status.Playing && !m_paused && m_played + (Time.realtimeSinceStartup - m_since) >= CriAtom.CUE_SECONDS)
		{
			m_status = Status.PlayEnd;
		}
		return m_status;
	}

	public void UpdateAll()
	{
		GetStatus();
	}

	public void Dispose()
	{
		m_status = Status.Stop;
		m_acb = null;
	}
}

/// <summary>
/// A cue played on a scene object; plays for CUE_SECONDS of real time, then PlayEnd.
/// </summary>
public class CriAtomSource : MonoBehaviour
{
	public enum Status
	{
		Stop,
		Playing,
		PlayEnd,
		Error,
	}

	public float volume = 1.0f;

	private Status m_status = Status.Stop;
	private float m_start;

	public Status status
	{
		get
		{
			if (m_status == Status.Playing && Time.realtimeSinceStartup - m_start >= CriAtom.CUE_SECONDS)
			{
				m_status = Status.PlayEnd;
			}
			return m_status;
		}
	}

	public CriAtomExPlayback Play(int cueId)
	{
		m_status = Status.Playing;
		m_start = Time.realtimeSinceStartup;
		return new CriAtomExPlayback();
	}
}
