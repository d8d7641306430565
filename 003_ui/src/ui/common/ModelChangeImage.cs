/*
 * Shows a character icon chosen by model number, leader type and pose, and hides the image when
 * the type is NULL.
 */
namespace ui.common {
	public class ModelChangeImage : PictImage {
		protected ARTHUR_TYPE m_arthur_type = ARTHUR_TYPE.NULL;
		protected int m_pose = -1;
		protected int m_model = -1;

		/// <summary>
		/// Because the fields start at -1, the first call always passes the unchanged check and
		/// hides the image.
		/// </summary>
		public bool initialize()
		{
			// 画像更新
			setImage(0, ARTHUR_TYPE.NULL, 0);
			return true;
		}
		
		public void setImage(int model, ARTHUR_TYPE type)
		{
			setImage(model, type, m_pose);
		}

		public void setImage(int model, ARTHUR_TYPE type, int pose)
		{
			// Unchanged inputs do nothing; otherwise pending loader requests for this image are
			// removed before the new values are stored.
			if(m_pose == pose && m_model == model && m_arthur_type == type) return;

			Loader mng = ServiceLocator<Loader>.getInstance;
			if (mng != null) {
				mng.removeRequest(this);
			}

			m_pose = pose;
			m_model = model;
			m_arthur_type = type;
			if (m_arthur_type == ARTHUR_TYPE.NULL) {
				m_img.enabled = false;
			}
			else {
				setImage();
			}
		}

		protected override string getLoadImageName() {
			// A positive model picks an avatar icon by model and pose; otherwise a character icon
			// is picked by leader type and pose.
			if( 0 < m_model ) {
				return TextureMgr.loadAvatarIconName( 80, 70, m_model, m_pose, -1 );
			} else {
				return TextureMgr.loadCharIconName( 80, 30, (int)m_arthur_type, m_pose, -1 );
			}
		}
	}
}
