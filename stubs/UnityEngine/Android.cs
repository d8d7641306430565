// Stand-in for Unity's engine API: Android Java bridge (no Java here: each call is logged and answers the type's default; a Java object answer is another stand-in object).
using System;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		internal string m_className;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_className = className;
			Debug.Log("AndroidJavaObject: new " + className);
		}

		internal AndroidJavaObject(string className, bool quiet)
		{
			m_className = className;
		}

		static T Answer<T>(string what)
		{
			Debug.Log("AndroidJavaObject: " + what);
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(what, true);
			return default(T);
		}

		public void Call(string methodName, params object[] args) { Debug.Log("AndroidJavaObject: " + m_className + "." + methodName + "()"); }
		public T Call<T>(string methodName, params object[] args) { return Answer<T>(m_className + "." + methodName + "()"); }
		public void CallStatic(string methodName, params object[] args) { Debug.Log("AndroidJavaObject: " + m_className + "." + methodName + "()"); }
		public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(m_className + "." + methodName + "()"); }
		public T GetStatic<T>(string fieldName) { return Answer<T>(m_className + "." + fieldName); }
		/// <summary>
		/// Frees nothing here; Unity's Dispose releases the Java reference.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true)
		{
			Debug.Log("AndroidJavaClass: " + className);
		}
	}
}
