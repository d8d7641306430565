/*
 * Holds a window's title label, text label and three button objects.
 */
using JetBrains.Annotations;
using UnityEngine;

public class ScriptorWindowBase : INSMonoBehaviour
{
	public GameObject Label_Title;
	public GameObject Label_Text;
	public GameObject Btn01;
	public GameObject Btn02;
	public GameObject Btn03;

}
