/*
 * Shows one character image in a UITexture, picked by size, topic, type, pose, face variant
 * (pict_kind) and an optional costume. initialize stores size and topic with type 0, and type 0
 * keeps the texture hidden, so setType with a nonzero type is needed before anything appears.
 * setType, setPose, setFace and setCostume each change one value and go through setImage, which
 * stores every value and starts an async load whose callback swaps in the texture. A nonzero
 * costume pict id switches the load to the avatar icon path, with that id taking the place of the
 * type.
 */
using UnityEngine;
using ui;

namespace ui.common
{
    /// <summary>
    /// アーサーのイメージ表示用クラス
    /// </summary>
    public class ArthurImage : INSMonoBehaviour
    {
        /// <summary>
        /// 顔差分
        /// </summary>
        public enum FACE
        {
            /// <summary>
            /// 通常1
            /// </summary>
            NORMAL01 = 11,

            /// <summary>
            /// 通常2（ダウン？）
            /// </summary>
            NORMAL02 = 12,

            /// <summary>
            /// 笑い1
            /// </summary>
            GOOD01,

            /// <summary>
            /// 笑い2
            /// </summary>
            GOOD02,

            /// <summary>
            /// 笑い3
            /// </summary>
            GOOD03,

            /// <summary>
            /// 笑い4
            /// </summary>
            GOOD04,

            /// <summary>
            /// 怒り1
            /// </summary>
            BAD01,
            
            /// <summary>
            /// 怒り2
            /// </summary>
            BAD02,

            /// <summary>
            /// 怒り3
            /// </summary>
            BAD03,

            /// <summary>
            /// 驚き1
            /// </summary>
            AMAZED01,

            /// <summary>
            /// 驚き2
            /// </summary>
            AMAZED02,

            /// <summary>
            /// その他1：一緒（嬉しそう）
            /// </summary>
            OTHER01,
            
            /// <summary>
            /// その他2：ぼーっ
            /// </summary>
            OTHER02,

            /// <summary>
            /// その他3：いいなぁ
            /// </summary>
            OTHER03,

            /// <summary>
            /// その他4：ちょっと良さげ
            /// </summary>
            OTHER04,

            /// <summary>
            /// 驚き3
            /// </summary>
            AMAZED03,

            /// <summary>
            /// 驚き4
            /// </summary>
            AMAZED04,

            /// <summary>
            /// その他5
            /// </summary>
            OTHER05,
            
            /// <summary>
            /// バトル用：３つ
            /// バトル時は１～２の中でランダムで変化させてその場でループさせる
            /// </summary>
            BATTLE01 = 97,
            /// <summary>
            /// setFace casts these members straight to pict_kind, so their numbers go to the loader
            /// as they are: after NORMAL02 = 12 the members count on from GOOD01 = 13 to OTHER05 =
            /// 28, and the battle members are fixed at 97 to 99.
            /// </summary>
            BATTLE02 = 98,
            BATTLE03 = 99
        };

        #region association

        /// <summary>
        /// 表示するテクスチャ
        /// </summary>
        [SerializeField] protected UITexture m_img;

        #endregion
        #region member variable

        /// <summary>
        /// タイプ
        /// </summary>
        protected int m_type;
        /// <summary>
        /// Zero is the hidden state: while this is 0, setImage disables the texture and loads
        /// nothing.
        /// </summary>
        public int type { get { return this.m_type; } }

        /// <summary>
        /// ポーズ
        /// </summary>
        protected int m_pose;
        public UITexture img { get { return this.m_img; } }

        /// <summary>
        /// サイズ
        /// </summary>
        protected int m_size;

        /// <summary>
        /// トピック
        /// </summary>
        protected int m_topic;

        /// <summary>
        /// コスチュームのid
        /// </summary>
        protected int m_costume_pict_id;

        /// <summary>
        /// 顔差分用のpict_kind
        /// </summary>
        protected int m_pict_kind = -1;

        #endregion
        #region method

        /// <summary>
        /// 初期化
        /// </summary>
        public bool initialize(int size, int topic, int pict_kind = -1)
        {
            // Because the type is 0, the setImage call below only stores size, topic and face,
            // resets the pose to 0 and hides the texture.
            this.m_type = 0;
            this.setImage(size:size, topic:topic, pose:0, pict_kind:pict_kind);
            return true;
        }

        /// <summary>
        /// タイプの変更：同じサイズでタイプだけ変更
        /// </summary>
        public void setType(int type)
        {
            this.m_type = type;
            // setType, setPose and setFace all replay setImage with the stored values plus one
            // changed value, so size and topic must already have been stored by initialize or
            // setImage.
            this.setImage(m_size, m_topic, m_pose, m_pict_kind);
        }

        /// <summary>
        /// 設定：大きさ、画像種類、ポーズすべてを変更
        /// </summary>
        /// <param name="size"></param>
        /// <param name="topic"></param>
        /// <param name="pose"></param>
        public void setImage(int size, int topic, int pose, int pict_kind)
        {
            Loader loadManager = ServiceLocator<Loader>.getInstance;
            if(loadManager != null)
            {
                // removeRequest is called with this object before anything else, including ahead
                // of the type 0 return, so it runs even when the call only hides the image.
                loadManager.removeRequest(this);
            }

            // All four values are stored before the type check, so a later setType can redraw with
            // them even when this call only hid the image.
            this.m_size = size;
            this.m_topic = topic;
            this.m_pose = pose;
            this.m_pict_kind = pict_kind;

            // タイプが０だったら処理を抜ける
            if (m_type == 0)
            {
                // Only this branch disables the texture; a new load leaves the previous texture on
                // screen until its callback replaces it.
                m_img.enabled = false;
                return;
            }

            // コスチュームかどうかで画像読み込みを変更
            if (this.m_costume_pict_id != 0)
            {
                // コスチューム版: 今のままではロードされない場合が用意的にありえるので無限ループ防止のためにロードできない可能性はある
                TextureMgr.loadAvatarIconAsync(m_size, m_topic, m_costume_pict_id, m_pose, m_pict_kind, delegate(Texture2D tex)
                {
                    // A null texture is ignored, which keeps whatever texture and visibility the
                    // widget already had.
                    if (tex == null)
                    {
                        return;
                    }

                    m_img.mainTexture = tex;
                    m_img.enabled = true;

                }, this);
            }
            else
            {
                // 通常のアバターの場合
                TextureMgr.loadCharIconAsync(m_size, m_topic, m_type, m_pose, m_pict_kind, delegate(Texture2D tex)
                {
                    if(tex == null) return;
                    
                    m_img.mainTexture   = tex;
                    m_img.enabled       = true;
                }, this);
            }
        }
        
        /// <summary>
        /// ポーズの切り替え: 表面を変更するだけ
        /// </summary>
        public void setPose(int pose)
        {
            this.setImage(m_size, m_topic, pose, m_pict_kind);
        }

        /// <summary>
        /// アーサーの顔を切り替える
        /// </summary>
        public void setFace(FACE face)
        {
            // The enum value becomes pict_kind directly; for example FACE.GOOD01 loads with
            // pict_kind 13.
            this.setImage(m_size, m_topic, m_pose, (int)face);
        }
        /// <summary>
        /// コスチュームを変更したい場合に呼ぶ
        /// </summary>
        /// <param name="costume_id"></param>
        public void setCostume(int costume_id)
        {
            // コンテナが存在していない＝画像変更しない
            if (TSingleton<CostumeContainer>.getInstance == null)
            {
                // Without the costume container the call changes nothing: neither the costume id
                // nor the topic.
                return;
            }

            CostumeCsvData coCsv = TSingleton<CostumeContainer>.getInstance.getData(costume_id);
            this.m_costume_pict_id = coCsv == null ? 0 : coCsv.pict_id;

            if (coCsv != null)
            {
                this.m_costume_pict_id = coCsv.pict_id;
                // A found costume forces topic 70 and an unknown id forces topic 30, which
                // overwrites the topic given to initialize or setImage.
                m_topic = 70;
            }
            else
            {
                this.m_costume_pict_id = 0;
                m_topic = 30;
            }

            this.setImage(m_size, m_topic, m_pose, m_pict_kind);
        }

        #endregion
    }
}
