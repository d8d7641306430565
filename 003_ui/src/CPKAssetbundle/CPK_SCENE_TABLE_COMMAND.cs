/*
 * Three command kinds, Scene, LoadInfo and None, numbered 0 to 2.
 */
namespace CPKAssetbundle
{
	public enum CPK_SCENE_TABLE_COMMAND
	{
		Scene,
		LoadInfo,
		None
	}
}
