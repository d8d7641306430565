/*
 * Base component that, on destruction, drops its load requests from the Loader if one exists.
 */
using UnityEngine;


public class INSMonoBehaviour : MonoBehaviour
{
	// 破棄時処理
	virtual protected void OnDestroy()
	{
		// データのロードリクエスト削除
		Loader loader = ServiceLocator<Loader>.getInstance;
		if (loader != null)
		{
			loader.removeRequest(this);
		}
	}
}
