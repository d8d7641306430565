/*
 * Fills the status panel of a profile from the given profile data: the Arthur face, job name, four
 * stat numbers, deck rank, leader card fame and PvP rank number, each written to its own
 * serialized widget.
 */
using UnityEngine;
using ui.common;
using ui.decksl;

namespace profile
{
	public class Profile_Status : INSMonoBehaviour
	{
		public void Setup( Profile.USER open_user, proto.UserProfileInfo info )
		{
			SetArthurFace( info.deck.arthur_type );
			SetJob( info.deck.job_type );
			SetHpNum( info.hp );
			SetAtkNum( info.atkp );
			SetIntNum( info.intp );
			SetMndNum( info.mndp );
			SetRank( info.deck.deck_rank );
			SetFameNum( info.deck.leader_card_fame );
			SetPvPPoint( info.pvp_point );
		}

		private void SetActiveInfoGroup( bool b )
		{
			m_info_group.SetActive( b );
		}

		private void SetArthurFace( int arthur_type )
		{
			// The face sprite name is rebuilt from its current value: the last five characters are
			// replaced with the type as two digits plus _00. Example: Face03_00 with arthur_type 7
			// becomes Face07_00. The current name must have at least five characters, or Substring
			// throws.
			string sprite = m_arthur_face.spriteName;
			m_arthur_face.spriteName = string.Format( "{0}{1:D2}_00",sprite.Substring(0,sprite.Length - 5), arthur_type );
		}

		private void SetJob( int job )
		{
			// The job name comes from the string table under the ARTHUR id, indexed by the job
			// value.
			m_job_label.text = StrTable.getString( StrTable.MAIN_ID.ARTHUR, 0, job );
		}

		private void SetHpNum( int num )
		{
			m_hp_label.text = num.ToString();
		}

		private void SetAtkNum( int num )
		{
			m_atk_label.text = num.ToString();
		}

		private void SetIntNum( int num )
		{
			m_int_label.text = num.ToString();
		}

		private void SetMndNum( int num )
		{
			m_mnd_label.text = num.ToString();
		}

		private void SetRank( int rank )
		{
			m_deck_rank.SetRank( rank );
		}

		private void SetFameNum( int num )
		{
			m_fame_label.text = num.ToString();
		}

		private void SetPvPPoint( int pvp_point )
		{
			// Only the rank number is shown; with no container or no matching rank, the label
			// keeps its previous text.
			if( TSingleton<PvPRankContainer>.getInstance != null ) {
				PvPRankCsvData data = TSingleton<PvPRankContainer>.getInstance.getRankDataByTotalPoint( pvp_point );
				if( data != null ) {
					m_pvp_rank_label.text = data.rank.ToString();
				}
			}
		}

		[SerializeField] private GameObject m_info_group = null;
		[SerializeField] private UISprite m_arthur_face = null;
		[SerializeField] private UILabel m_job_label = null;
		[SerializeField] private UILabel m_hp_label = null;
		[SerializeField] private UILabel m_atk_label = null;
		[SerializeField] private UILabel m_int_label = null;
		[SerializeField] private UILabel m_mnd_label = null;
		[SerializeField] private Rank m_deck_rank = null;
		[SerializeField] private UILabel m_fame_label = null;
		[SerializeField] private UILabel m_pvp_rank_label = null;
	}
}
