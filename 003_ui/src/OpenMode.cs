/// <summary>
/// How the download scene opens; read from the scene's page_data, so NORMAL is 0.
/// </summary>
public enum OpenMode
{
	NORMAL,
	MAINTENANCE,
	PATCH_CHECK
}
