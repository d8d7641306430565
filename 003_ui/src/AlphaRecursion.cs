/*
 * Each physics step, takes alpha from the object's TweenAlpha, or from its UIWidget when no tween
 * is present, and pushes it down the whole hierarchy. apply recurses depth-first through every
 * descendant, setting material colour alpha, UIPanelAlpha alpha and UIWidget alpha on each.
 */
using UnityEngine;

public class AlphaRecursion : INSMonoBehaviour
{
	TweenAlpha m_tween = null;
	UIWidget m_widget = null;
	float m_last_alpha = 0.0f;

	void Start()
	{
		m_tween = GetComponent<TweenAlpha>();
		m_widget = GetComponent<UIWidget>();
	}

	void FixedUpdate()
	{
		if(m_tween==null && m_widget==null) {
			Dbg.Log("AlphaRecursion : not found! tween or widget");
			Destroy(this);
			return;
		}
		float alpha = (!m_tween) ? m_widget.alpha : m_tween.alpha;
		apply(gameObject, alpha);
		// Stored only after the whole tree is done, so every node compares against the previous
		// step; since m_last_alpha starts at 0, the first positive step toggles active objects
		// once.
		m_last_alpha = alpha;
	}

	void apply(GameObject obj,float alpha)
	{
		if(!obj) {
			return;
		}
		if( alpha>0.0f && m_last_alpha<=0.0f && obj.activeSelf)
		{//パーティクルが再生されない時があるので、Active=falseして再度もどす
			obj.SetActive(false);
			obj.SetActive(true);
		}
		if( obj.renderer )
		{
			for(int i=0;i<obj.renderer.materials.Length;i++) {
				Material mat = obj.renderer.materials[i];
				mat.color = new Color(mat.color.r,mat.color.g,mat.color.b,alpha);
			}
		}
		UIPanelAlpha[] panel_alphas = obj.GetComponents<UIPanelAlpha>();
		foreach(UIPanelAlpha panel_alpha in panel_alphas )
		{
			panel_alpha.alpha = alpha;
		}
		UIWidget[] widgets = obj.GetComponents<UIWidget>();
		foreach(UIWidget widget in widgets )
		{
			widget.alpha = alpha;
		}
		for(int i=0;i<obj.transform.childCount;i++) {
			apply(obj.transform.GetChild(i).gameObject,alpha);
		}
	}

}
