/*
 * カード合成用の入力保持用
 */
namespace fusion
{
    using proto;

    /// <summary>
    /// Keeps fusion inputs and results for the next scene: base and material IDs for enhancement
    /// and evolution, plus the reply data and the card info from before fusion. The arrays start
    /// empty rather than null, and the Clear methods reset them to empty.
    /// </summary>
    public class CardFusionDataPool : INSMonoBehaviour
    {
        //強化合成に使用する　ベースカードのカードごとのユニークID(ベースカードがない場合は0)
        private long[] _expBaseUniqueIDArray = new long[0];
        public long[] expBaseUniqueIDArray
        {
            get { return _expBaseUniqueIDArray; }
            set { this._expBaseUniqueIDArray = value; }
        }

        public long expBaseUniqueID
        {
            get
            {
                // Reads only the first entry. Any later entries are ignored here.
                return (expBaseUniqueIDArray.Length != 0) ? expBaseUniqueIDArray[0] : 0;
            }
        }

        public void ClearExpBaseArray()
        {
            expBaseUniqueIDArray = new long[0];
        }

        //進化合成に使用する　ベースカードのカードごとのユニークID(ベースカードがない場合は0)
        private long[] _evoBaseUniqueIDArray = new long[0];
        public long[] evoBaseUniqueIDArray
        {
            get { return _evoBaseUniqueIDArray; }
            set { this._evoBaseUniqueIDArray = value; }
        }

        public long evoBaseUniqueID
        {
            get
            {
                return (evoBaseUniqueIDArray.Length != 0) ? evoBaseUniqueIDArray[0] : 0;
            }
        }

        public void ClearEvoBaseArray()
        {
            evoBaseUniqueIDArray = new long[0];
        }

        //強化合成に使用する　素材カードのカードごとのユニークID
        private long[] _expMaterialUniqueIDArray = new long[0];
        public long[] expMaterialUniqueIDArray
        {
            get { return _expMaterialUniqueIDArray; }
            set { this._expMaterialUniqueIDArray = value; }
        }

        //強化合成に使用する　素材カードのカードID
        private int[] _expMaterialCardIDArray = new int[0];
        public int[] expMaterialCardIDArray
        {
            get { return _expMaterialCardIDArray; }
            set { this._expMaterialCardIDArray = value; }
        }

        /// <summary>
        /// The unique-ID array and the card-ID array are reset together.
        /// </summary>
        public void ClearExpMaterialArray()
        {
            expMaterialUniqueIDArray = new long[0];
            expMaterialCardIDArray = new int[0];
        }

        //進化合成に使用する　素材カードのカードごとのユニークID
        private long[] _evoMaterialUniqueIDArray = new long[0];
        public long[] evoMaterialUniqueIDArray
        {
            get { return _evoMaterialUniqueIDArray; }
            set { this._evoMaterialUniqueIDArray = value; }
        }

        //進化合成に使用する　素材カードのカードID
        private int[] _evoMaterialSelectCardIDArray = new int[0];
        public int[] evoMaterialSelectCardIDArray
        {
            get { return _evoMaterialSelectCardIDArray; }
            set { this._evoMaterialSelectCardIDArray = value; }
        }

        //進化合成に使用する　素材カードのインデックス
        private int[] _evoMaterialCardIDArray = new int[0];
        public int[] evoMaterialCardIDArray
        {
            get { return _evoMaterialCardIDArray; }
            set { this._evoMaterialCardIDArray = value; }
        }

        //次のシーンで必要な

        public int evoMaterialSelectIndex { get; set; }
        public int selectEvoFutureIndex { get; set; }

        /// <summary>
        /// evoMaterialSelectIndex and selectEvoFutureIndex are not reset here and keep their last
        /// values.
        /// </summary>
        public void ClearEvoMaterialArray()
        {
            evoMaterialUniqueIDArray = new long[0];
            evoMaterialCardIDArray = new int[0];
            evoMaterialSelectCardIDArray = new int[0];
        }

        //fusionSceneで使う
        public int useMaterialNum { set; get; }
        /// <summary>
        /// The result properties have no clear method. Each keeps its last value until it is set
        /// again.
        /// </summary>
        public CardFusionReceiveData expFusionReceiveData { set; get; }
        public CardEvolutionReceiveData evoFusionReceiveData { set; get; }
        public CardInfo oldCardInfo { set; get; }
        public FusionResultType fusionResultType { set; get; }
        public EVOLUTION_TYPE evolutionType { set; get; }

    }

}
