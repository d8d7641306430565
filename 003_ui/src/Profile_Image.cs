/*
 * Shows a card picture with a loading indicator beside it. Awake asynchronously creates both
 * objects under the two serialized anchors. Either object may arrive after callers act, so the
 * requested picture id and the indicator's on/off state are kept in fields and applied when each
 * object is created. The picture's load callbacks turn the indicator on and off, and OnDestroy
 * destroys both created objects.
 */
using System;
using UnityEngine;

public class Profile_Image : UI_InOutObject
{
	protected override void OnDestroy(){
		if( m_image != null ){
			GameObject.Destroy( m_image.gameObject );
			m_image = null;
		}
		if( m_load != null ){
			GameObject.Destroy( m_load );
			m_load = null;
		}
		base.OnDestroy();
	}
	protected override void Awake(){
		base.Awake();
		UIMgr.create2DAsync("Card/Card60_00",m_imagelink,new Action<GameObject>(this.OnImageCreate2D),this);
		UIMgr.create2DAsync("Loading_Load02",m_loadlink,new Action<GameObject>(this.OnLoadingCreate2D),this);
	}
	private void OnImageCreate2D(GameObject obj){
		if( obj != null ){
			m_image = obj.GetComponent<ui.common.PictImage>();
			if( m_image == null ){
				return;
			}
			m_image.postLoadingDisplayFunc += new Action(OnLoad);
			m_image.postLoadCardIconFunc += new Action(OnLoadEnd);
			// -1 means no picture has been requested yet; an id passed to SetImage before the
			// picture existed is applied here.
			if( m_image_pictid != -1 ){
				m_image.setImage(m_image_pictid);
			}
		}
	}
	private void OnLoadingCreate2D(GameObject obj){
		if( obj != null ){
			m_load = obj;
			m_load.SetActive(m_load_active);
		}
	}
	public void SetImage(int pict_id){
		m_image_pictid = pict_id;
		if( m_image != null ){
			m_image.setImage(pict_id);
		}
	}
	private void OnLoad(){
		m_load_active = true;
		if( m_load != null ){
			m_load.SetActive(true);
		}
	}
	private void OnLoadEnd(){
		m_load_active = false;
		if( m_load != null ){
			m_load.SetActive(false);
		}
	}

	[SerializeField] protected Transform m_imagelink = null;

	private ui.common.PictImage m_image = null;

	private int m_image_pictid = -1;

	[SerializeField] protected Transform m_loadlink = null;

	private GameObject m_load = null;

	private bool m_load_active = false;

}
