/*
 * Shows a PvP rank number and a row of stars for progress inside that rank. setPvPPoint looks the
 * rank up by total points, then lights, dims or hides each PvP_Star, either at once or through the
 * star's effect, which swaps the sprite later. isPlay reports whether any star is still in an
 * effect.
 */
using UnityEngine;

public class PvP_RankStar : INSMonoBehaviour
{
	public string mp_on_sprite_name {
		get { return m_on_sprite_name; }
		set { m_on_sprite_name = value; }
	}
	public string mp_off_sprite_name {
		get { return m_off_sprite_name; }
		set { m_off_sprite_name = value; }
	}

	// 演出中の判定
	public bool isPlay()
	{
		if( m_rank_star != null ) {
			for( int i=0; i<m_rank_star.Length; i++ ) {
				if( m_rank_star[i].mp_is_busy == true ) {
					return true;
				}
			}
		}
		return false;
	}

	public void setPvPPoint( int pvp_point, bool is_anim_play=false )
	{
		// SetActive(False→True)に対応するため、消す際はプレーンに設定しておく
		if( is_anim_play == false && m_rank_star != null ) {
			for( int i=0; i<m_rank_star.Length; i++ ) {
				m_rank_star[i].clear();
			}
		}
		//PvPランク設定
		if( TSingleton<PvPRankContainer>.getInstance != null ) {
			PvPRankCsvData data = TSingleton<PvPRankContainer>.getInstance.getRankDataByTotalPoint( pvp_point );
			if( data != null ) {
				// ランク表示
				if( m_rank_label != null ) {
					m_rank_label.text = data.rank.ToString();
				}
				// Points earned inside this rank; star i is ON while i < value. Example:
				// total_rank_point 100, next_rank_point 4 and pvp_point 102 give value 2, so stars
				// 0 and 1 are ON, star 2 is OFF, and star 3 and above are hidden.
				int value = pvp_point - data.total_rank_point;
				// 星表示
				int count = m_rank_star.Length;
				for( int i=0; i<count; i++ ) {
					if( i < data.next_rank_point - 1 ) {
						// A star still in an effect is left as it is, so its pending sprite swap
						// is not overwritten.
						if( m_rank_star[i].mp_is_busy == false ) {	// 演出中ではない時
							m_rank_star[i].gameObject.SetActive( true );
							if( i < value ) {	// ON
								if( is_anim_play == true && m_rank_star[i].mp_sprite.spriteName != m_on_sprite_name ) {
									playOn( i );
								}
								else {
									m_rank_star[i].mp_sprite.spriteName = m_on_sprite_name;
								}
							}
							else {	// OFF
								if( is_anim_play == true && m_rank_star[i].mp_sprite.spriteName != m_off_sprite_name ) {
									playOff( i );
								}
								else {
									m_rank_star[i].mp_sprite.spriteName = m_off_sprite_name;
								}
							}
						}
					}
					else {
						m_rank_star[i].gameObject.SetActive( false );
					}
				}
			}
		}
		//取得できない
		else {
			// Without the rank container the label is blanked and all stars are hidden; a null
			// rank lookup above leaves the display unchanged.
			if( m_rank_label != null ) {
				m_rank_label.text = string.Empty;
			}
			int count = m_rank_star.Length;
			for( int i=0; i<count; i++ ) {
				m_rank_star[i].gameObject.SetActive( false );
			}
		}
	}

	private void playOn( int idx )
	{
		if( m_rank_star == null ) return;
		if( m_rank_star.Length <= idx ) return;
		m_rank_star[idx].playEffect( "ef_Cmn_AddStar00", m_on_sprite_name, 0.5f );
	}

	private void playOff( int idx )
	{
		if( m_rank_star == null ) return;
		if( m_rank_star.Length <= idx ) return;
		m_rank_star[idx].playEffect( "ef_Cmn_LoseStar00", m_off_sprite_name, 0.5f );
	}


	[SerializeField] private UILabel m_rank_label = null;
	[SerializeField] private PvP_Star[] m_rank_star = null;
	
	[SerializeField] private string m_on_sprite_name = string.Empty;	// ON時のスプライト名
	[SerializeField] private string m_off_sprite_name = string.Empty;	// OFF時のスプライト名
}
