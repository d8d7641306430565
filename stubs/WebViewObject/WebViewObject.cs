// Stand-in for the WebView plug-in's WebViewObject: keeps URL, margins and visibility, shows no page.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	// Callbacks in the order Init receives them: message from the page, load started, load
	// finished, load error.
	private Action<string>[] m_callbacks;
	private bool m_load_pending;

	public string userAgent { get; private set; }
	public string url { get; private set; }
	public bool visibility { get; private set; }
	public int[] margins { get; private set; }
	public string lastJS { get; private set; }

	public void Init(Action<string>[] callbacks, string ua)
	{
		m_callbacks = callbacks;
		userAgent = ua;
	}

	public void SetSize(int width, int height)
	{
		margins = new int[] { 0, 0, width, height };
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		margins = new int[] { left, top, right, bottom };
	}

	/// <summary>
	/// Keeps the URL; the empty page reports its load start and end on the next frame.
	/// </summary>
	public void LoadURL(string url)
	{
		this.url = url;
		m_load_pending = true;
	}

	public void SetVisibility(bool v)
	{
		visibility = v;
	}

	/// <summary>
	/// No script runs; the text is kept and logged.
	/// </summary>
	public void EvaluateJS(string js)
	{
		lastJS = js;
		Debug.Log("WebViewObject.EvaluateJS " + js);
	}

	/// <summary>
	/// What the page would send to the game: handed to the first Init callback.
	/// </summary>
	public void CallFromJS(string message)
	{
		Call(0, message);
	}

	void Update()
	{
		if (m_load_pending)
		{
			m_load_pending = false;
			Call(1, url);
			Call(2, url);
		}
	}

	void Call(int index, string message)
	{
		if (m_callbacks != null && index < m_callbacks.Length && m_callbacks[index] != null)
		{
			m_callbacks[index](message);
		}
	}
}
