// Pass-through: the stored-data cipher hides keys and saves from a reader; no cipher is written here,
// so both calls hand back the text they are given.
public static class AES2
{
	public static string EncryptRJ256(string text)
	{
		return text;
	}

	public static string DecryptRJ256(string text)
	{
		return text;
	}
}
