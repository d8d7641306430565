/// <summary>
/// Asset bundle definitions: the kind of asset a load asks for, and the extension of the csv
/// tables, which keep their extension in bundle paths.
/// </summary>
public static class AssetBundleDef
{
	public const string CSVTABLE_EXTENSION = ".csv";

	public enum RESOURCE_TYPE
	{
		GameObject,
		TextAsset,
		Other,
		Texture,
		Model,
		Font,
		Script,
		Material,
		ResidentModel
	}
}
