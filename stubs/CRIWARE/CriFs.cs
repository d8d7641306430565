// Stand-in for CRIWARE File System (CriFsBinder, CriFsUtility, CriFsRequest and its bind/install/load requests): works on real files; a CPK is a text file listing its members (no data in them).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

public class CriFsBinder : IDisposable
{
	// Every binding by id: the binder it belongs to and the bound file or folder.
	private static readonly Dictionary<uint, KeyValuePair<CriFsBinder, string>> s_bindings = new Dictionary<uint, KeyValuePair<CriFsBinder, string>>();
	private static uint s_last_id;

	internal uint Bind(string path)
	{
		s_last_id++;
		s_bindings[s_last_id] = new KeyValuePair<CriFsBinder, string>(this, path);
		return s_last_id;
	}

	public static void Unbind(uint bindId)
	{
		s_bindings.Remove(bindId);
	}

	/// <summary>
	/// Size of a file reachable through this binder's bindings (a bound folder's files, or the
	/// members a bound CPK lists); -1 when there is none. A stand-in CPK is a text file naming its
	/// members one a line ('#' starts a comment); their data is blank, so a member's size is 0.
	/// </summary>
	public long GetFileSize(string path)
	{
		foreach (KeyValuePair<CriFsBinder, string> binding in s_bindings.Values)
		{
			if (binding.Key != this)
			{
				continue;
			}
			string bound = binding.Value;
			string file = Path.Combine(bound, path);
			if (Directory.Exists(bound) && File.Exists(file))
			{
				return new FileInfo(file).Length;
			}
			if (File.Exists(bound) && Array.IndexOf(File.ReadAllLines(bound), path) >= 0)
			{
				return 0;
			}
		}
		return -1;
	}

	public void Dispose()
	{
		List<uint> ids = new List<uint>();
		foreach (KeyValuePair<uint, KeyValuePair<CriFsBinder, string>> binding in s_bindings)
		{
			if (binding.Value.Key == this)
			{
				ids.Add(binding.Key);
			}
		}
		foreach (uint id in ids)
		{
			s_bindings.Remove(id);
		}
	}
}

public class CriFsRequest : IDisposable
{
	public delegate void DoneDelegate(CriFsRequest request);

	public bool isDone { get; protected set; }

	/// <summary>
	/// Null when the request went well.
	/// </summary>
	public string error { get; protected set; }

	public virtual void Stop()
	{
	}

	public virtual void Dispose()
	{
		Stop();
	}

	// Called each frame by CriFsServer until isDone.
	internal virtual void Update()
	{
	}
}

public class CriFsBindRequest : CriFsRequest
{
	public string path { get; private set; }
	public uint bindId { get; private set; }

	internal CriFsBindRequest(CriFsBinder binder, string path)
	{
		this.path = path;
		if (File.Exists(path) || Directory.Exists(path))
		{
			bindId = binder.Bind(path);
		}
		else
		{
			error = "file not found : " + path;
		}
		isDone = true;
	}
}

/// <summary>
/// Copies one file from a local path, file:// or http(s) URL to the target path on a worker
/// thread; the next frame waits for it as for a WWW request, and done is reported then.
/// </summary>
public class CriFsInstallRequest : CriFsRequest
{
	private static readonly HttpClient s_http = new HttpClient();

	private readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
	private readonly Task m_task;
	private readonly DoneDelegate m_done;
	private float m_progress;

	public float progress
	{
		get { return isDone ? 1.0f : m_progress; }
	}

	internal CriFsInstallRequest(string srcPath, string dstPath, DoneDelegate doneDelegate)
	{
		m_done = doneDelegate;
		m_task = Task.Run(() => copy(srcPath, dstPath, m_cancel.Token));
		Engine.AddNetTask(m_task);
	}

	private async Task copy(string src, string dst, CancellationToken cancel)
	{
		string folder = Path.GetDirectoryName(dst);
		if (!string.IsNullOrEmpty(folder))
		{
			Directory.CreateDirectory(folder);
		}
		string tmp = dst + ".part";
		Uri uri;
		if (Uri.TryCreate(src, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https"))
		{
			using (HttpResponseMessage res = await s_http.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, cancel))
			{
				res.EnsureSuccessStatusCode();
				long total = res.Content.Headers.ContentLength ?? -1;
				using (Stream input = await res.Content.ReadAsStreamAsync(cancel))
				using (FileStream output = File.Create(tmp))
				{
					byte[] buf = new byte[81920];
					long done = 0;
					int n;
					while ((n = await input.ReadAsync(buf, 0, buf.Length, cancel)) > 0)
					{
						output.Write(buf, 0, n);
						done += n;
						if (total > 0)
						{
							m_progress = (float)done / total;
						}
					}
				}
			}
		}
		else
		{
			string file = (uri != null && uri.IsFile) ? uri.LocalPath : src;
			File.Copy(file, tmp, true);
		}
		File.Move(tmp, dst, true);
	}

	private bool m_stopped;

	/// <summary>
	/// A stopped request ends without calling its done delegate.
	/// </summary>
	public override void Stop()
	{
		m_stopped = true;
		m_cancel.Cancel();
	}

	internal override void Update()
	{
		if (m_stopped)
		{
			error = "stopped";
			isDone = true;
			return;
		}
		if (!m_task.IsCompleted)
		{
			return;
		}
		if (m_task.Exception != null)
		{
			error = m_task.Exception.GetBaseException().Message;
		}
		isDone = true;
		if (m_done != null)
		{
			m_done(this);
		}
	}
}

public class CriFsLoadFileRequest : CriFsRequest
{
}

public static class CriFsUtility
{
	/// <summary>
	/// Binds an existing CPK file (or folder); done at once, with error set when it is missing.
	/// </summary>
	public static CriFsBindRequest BindCpk(CriFsBinder targetBinder, string srcPath)
	{
		return new CriFsBindRequest(targetBinder, srcPath);
	}

	public static CriFsInstallRequest Install(CriFsBinder srcBinder, string srcPath, string dstPath, CriFsRequest.DoneDelegate doneDelegate)
	{
		CriFsInstallRequest request = new CriFsInstallRequest(srcPath, dstPath, doneDelegate);
		CriFsServer.Add(request);
		return request;
	}
}

/// <summary>
/// Drives the running requests once a frame, on the main thread.
/// </summary>
public class CriFsServer : MonoBehaviour
{
	private static CriFsServer s_instance;
	private static readonly List<CriFsRequest> s_requests = new List<CriFsRequest>();

	internal static void Add(CriFsRequest request)
	{
		if (s_instance == null)
		{
			GameObject obj = new GameObject("CriFsServer");
			DontDestroyOnLoad(obj);
			s_instance = obj.AddComponent<CriFsServer>();
		}
		s_requests.Add(request);
	}

	void Update()
	{
		foreach (CriFsRequest request in s_requests.ToArray())
		{
			request.Update();
			if (request.isDone)
			{
				s_requests.Remove(request);
			}
		}
	}
}
