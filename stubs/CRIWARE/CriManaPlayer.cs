// Stand-in for CRIWARE Sofdec2 (CriManaPlayer): no video; a found movie is Ready for one frame, Playing for a fixed time, then PlayEnd.
using System.IO;
using UnityEngine;

public class CriManaPlayer : MonoBehaviour
{
	public enum Status
	{
		Stop,
		Ready,
		Playing,
		PlayEnd,
		Error,
	}

	// How long every movie counts as playing, in seconds: no movie data is read.
	private const float MOVIE_SECONDS = 2.0f;

	public bool playOnStart;
	public bool loop;

	private bool m_file_found;
	private string m_path;
	private bool m_paused;
	private float m_played;
	private int m_ready_frame;
	private Material m_material;

	public Status status { get; private set; }

	/// <summary>
	/// Made when the movie is Ready; it shows no picture.
	/// </summary>
	public Material movieMaterial
	{
		get { return m_material; }
	}

	/// <summary>
	/// The movie is looked up through the binder when one is given, else as a path.
	/// </summary>
	public void SetFile(CriFsBinder binder, string moviePath)
	{
		m_file_found = (binder != null) ? binder.GetFileSize(moviePath) != -1 : File.Exists(moviePath);
		m_path = moviePath;
	}

	public void Play()
	{
		m_played = 0.0f;
		m_paused = false;
		if (!m_file_found)
		{
			status = Status.Error;
			Debug.LogWarning("CriManaPlayer: no movie " + m_path);
			return;
		}
		if (m_material == null)
		{
			m_material = new Material(Shader.Find("Unlit/Transparent"));
		}
		status = Status.Ready;
		Debug.Log("CriManaPlayer: playing " + m_path);
		m_ready_frame = Time.frameCount;
	}

	public void Stop()
	{
		status = Status.Stop;
	}

	public void Pause(bool sw)
	{
		m_paused = sw;
	}

	public bool IsPaused()
	{
		return m_paused;
	}

	void Start()
	{
		if (playOnStart)
		{
			Play();
		}
	}

	void Update()
	{
		// Ready is kept through the frame it was reached in, so others see it once.
		if (status == Status.Ready && Time.frameCount > m_ready_frame)
		{
			status = Status.Playing;
		}
		else if (status == Status.Playing && !m_paused)
		{
			m_played += Time.unscaledDeltaTime;
			if (m_played >= MOVIE_SECONDS && !loop)
			{
				status = Status.PlayEnd;
				Debug.Log("CriManaPlayer: end of " + m_path);
			}
		}
	}
}
