/*
 * Sets the orthographic size on wake. In its first Update it refreshes screen globals, fills the
 * display area if device flag bit 0 is set, pushes script globals, and removes itself.
 */
using UnityEngine;


public class AutoOrthographicSize : INSMonoBehaviour
{
	[SerializeField]
		private	float	resolution_width = 1136.0f;
	[SerializeField]
		private	float	resolution_height = 640.0f;

	void Awake()
	{
		var		camera = this.gameObject.GetComponent<Camera>();
		var		logic_aspect = this.resolution_width / this.resolution_height;

		// At a 1136 by 640 screen this gives 640 × 1.775 / 1136 = 1.0.
		camera.orthographicSize = Screen.height * logic_aspect / Screen.width;
	}


	void Update()
	{
		Global.calcScreen();

		// 表示領域塗りつぶし色調整
		if((TMonoBehaviourSingleton<App>.Instance.device_init_flags & 0x0001) != 0){
			TSingleton<ScreenEffectMgr>.getInstance.alphaFill();
		}

		if(TSingleton<ScriptorMgr>.getInstance != null){
			TSingleton<ScriptorMgr>.getInstance.setGlobalValues();
		}

		Destroy( this );
	}
}
