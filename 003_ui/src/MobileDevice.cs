/*
 * Reads the SIM operator name and SIM country code through an Android Java object, which is
 * created lazily on first use.
 */
using UnityEngine;

public class MobileDevice : TMonoBehaviourSingleton<MobileDevice>
{
	//メンバー変数.
	AndroidJavaObject					m_mobile_device_data								= null;												//デバイスデータ.

	//==================================================
	public string						CarrierName											()
	{
		//Unity側のシングルトンクラスからローカルのオブジェクトが見えない
		//nullだと問答無用raise するので
		if( m_mobile_device_data == null ) InitializeJavaObject();

		// Both getters return the same placeholder text when the Java object is still null after
		// the creation attempt.
		if( m_mobile_device_data == null ) return "no carriea data";

		// Each call invokes the Java method by name and returns its string; the result is not
		// cached.
		return m_mobile_device_data.Call<string>("GetSimOperatorName");
	}

	//==================================================
	public string						Country												()
	{
		//Unity側のシングルトンクラスからローカルのオブジェクトが見えない
		//nullだと問答無用raise するので
		if( m_mobile_device_data == null ) InitializeJavaObject();

		if( m_mobile_device_data == null ) return "no carriea data";

		return m_mobile_device_data.Call<string>("GetSimCountryIso");
	}

	//JavaObjectを確定.
	private void InitializeJavaObject()
	{
		// JARに渡す.
		this.m_mobile_device_data = new AndroidJavaObject( "com.hl.common.MobileDeviceData" );

		//デバック.
		if( this.m_mobile_device_data == null ) Dbg.LogError( "com.hl.common.MobileDeviceData" );

		return;
	}
}
