/*
 * Binds a character card's UI widgets by name. On Awake it indexes every descendant GameObject by
 * name in card_param. It then looks up the fixed names in OBJ_CHR_INFO to fill the DL_Chr_Info
 * struct with three image textures and the text labels. The large image stays visible while the
 * medium and small ones start hidden, so the code that reads info picks which size to show. The
 * info property returns a copy of the struct, but its fields still point at the same widgets.
 */
using System.Collections.Generic;
using UnityEngine;

public class DL_CharcterInfo : INSMonoBehaviour
{
	// キャラ情報の構造体
	public struct DL_Chr_Info
	{
		public UITexture	chr_image_L;		// キャラ画像(L)
		public UITexture	chr_image_M;		// キャラ画像(M)
		public UITexture	chr_image_S;		// キャラ画像(S)
		public UILabel		chr_name;			// キャラ名
		public UILabel		cv;					// CV
		public UILabel		cv_name;			// CV名
		public UILabel		chr_commnet;		// キャラコメント
		public UILabel		illustrator_name;	// イラストレーター名

		/// <summary>
		/// Puts the one texture in all three image slots and leaves every label null.
		/// </summary>
		public DL_Chr_Info(UITexture image)
		{
			chr_image_L			= image;
			chr_image_M			= image;
			chr_image_S			= image;
			chr_name			= null;
			cv					= null;
			cv_name				= null;
			chr_commnet			= null;
			illustrator_name	= null;
		}
	}

	private		DL_Chr_Info	m_info;
	public		DL_Chr_Info	info{ get{ return m_info; }}
	[SerializeField]
	public		Dictionary <string, GameObject>	card_param = new Dictionary <string, GameObject>();

	public enum	DL_CHR_INFO
	{
		Chr_Image_L,
		Chr_Image_M,
		Chr_Image_S,
		Chr_Name,
		Cv,
		Cv_Name,
		Chr_Comment,
		Chr_Info,
		Illustrator_Name,
	}

	/// <summary>
	/// Indexed by DL_CHR_INFO, so these names must stay in the enum's order; the first three name
	/// the L, M and S image objects.
	/// </summary>
	private string[]	OBJ_CHR_INFO = new string[] {	"Dmy_Chr_L",
														"Dmy_Chr_M",
														"Dmy_Chr_S",
														"Label_ChrName",
														"Label_Cv",
														"Label_CvName",
														"Label_ChrComment",
														"Label_ChrInfo",
														"Label_IllustName" };

	void initElements()
	{
		// Every enum value needs a name here; if the table is shorter, the lookup is skipped and
		// m_info keeps its null fields.
		if (OBJ_CHR_INFO.Length < System.Enum.GetValues(typeof(DL_CHR_INFO)).Length)
		{
			Dbg.LogError(" Initialize Error !! enum_value_over!!"); return;
		}

		Transform[] components = base.GetComponentsInChildren<Transform>();
		foreach (Transform component in components)
		{
			// Dictionary.Add throws if two descendants share a name, and the indexer lookups below
			// throw KeyNotFoundException when a listed name is missing.
			card_param.Add(component.name, component.gameObject);
			Dbg.Log("param_name:" + component.name);
		}
		if (false == card_param[OBJ_CHR_INFO[0]].activeSelf)
		{
			card_param[OBJ_CHR_INFO[0]].SetActive(true);
		}
		if (false == card_param[OBJ_CHR_INFO[1]].activeSelf)
		{
			card_param[OBJ_CHR_INFO[1]].SetActive(true);
		}
		if (false == card_param[OBJ_CHR_INFO[2]].activeSelf)
		{
			card_param[OBJ_CHR_INFO[2]].SetActive(true);
		}
		m_info.chr_image_L  = card_param[OBJ_CHR_INFO[0]].GetComponent<UITexture>();
		m_info.chr_image_M  = card_param[OBJ_CHR_INFO[1]].GetComponent<UITexture>();
		m_info.chr_image_S  = card_param[OBJ_CHR_INFO[2]].GetComponent<UITexture>();
		m_info.chr_name     = card_param[OBJ_CHR_INFO[3]].GetComponent<UILabel>();
		m_info.cv           = card_param[OBJ_CHR_INFO[4]].GetComponent<UILabel>();
		m_info.cv_name      = card_param[OBJ_CHR_INFO[5]].GetComponent<UILabel>();
		m_info.chr_commnet  = card_param[OBJ_CHR_INFO[6]].GetComponent<UILabel>();
		m_info.illustrator_name = card_param[OBJ_CHR_INFO[8]].GetComponent<UILabel>();

		if (m_info.chr_image_M != null)
		{
			m_info.chr_image_M.gameObject.SetActive(false);
		}
		if (m_info.chr_image_S != null)
		{
			m_info.chr_image_S.gameObject.SetActive(false);
		}
	}

	void Awake()
	{
		initElements();
	}
}
