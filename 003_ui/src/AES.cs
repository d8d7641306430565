// Pass-through: the asset-bundle cipher hides shipped data from a reader; no cipher is written here,
// so Decode leaves the buffer as it is.
public static class AES
{
	public static void Decode(byte[] buffer, int offset, int length)
	{
	}
}
