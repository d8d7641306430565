/// <summary>
/// Platform codes sent with the login request (os, carrier, market).
/// </summary>
public static class PlatformConstant
{
	public enum PlatformId
	{
		Ios = 1
	}

	public enum CarrierType
	{
		Docomo = 1
	}

	public enum StoreId
	{
		Ios = 1,
		IosDevelop = 2,
		IosReview = 3
	}
}
