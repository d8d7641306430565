using System.IO;

/// <summary>
/// Reads a whole file for Loader; start() reads it and then calls the callback with this loader.
/// getBuffer() is null when the file could not be read. val carries the caller's own object.
/// </summary>
public class AsyncLoader
{
	public object val;

	private string m_path;
	private System.Action<string, AsyncLoader> m_callback;
	private byte[] m_buffer;

	public AsyncLoader(string path, System.Action<string, AsyncLoader> callback)
	{
		m_path = path;
		m_callback = callback;
	}

	public void start()
	{
		try {
			m_buffer = File.ReadAllBytes(m_path);
		} catch(IOException) {
			m_buffer = null;
		} catch(System.UnauthorizedAccessException) {
			m_buffer = null;
		}
		if(m_callback != null) {
			m_callback(m_path, this);
		}
	}

	public byte[] getBuffer()
	{
		return m_buffer;
	}
}
