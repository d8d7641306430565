/*
 * Keeps the children hidden for m_time seconds after each enable, then activates them all and
 * disables itself; a non-positive m_time disables it at once and leaves the children as they are.
 */
using UnityEngine;

public class DelayInspector : INSMonoBehaviour
{
	[SerializeField]
	protected float m_time = 0f;
	protected float m_elapsed_time = 0f;

	void Update () 
	{
		m_elapsed_time += Time.deltaTime;

		if(m_elapsed_time >= m_time)
		{
			for(int i = 0 ; i < transform.childCount ; ++i){
				Transform child = transform.GetChild(i);
				child.gameObject.SetActive (true);
			}
			enabled = false;
		}
	}

	void OnEnable()
	{
		if(m_time > 0f) {
			m_elapsed_time = 0f;
			for(int i = 0 ; i < transform.childCount ; ++i){
				Transform child = transform.GetChild(i);
				child.gameObject.SetActive (false);
			}
		}
		else {
			enabled = false;
		}
	}
}
