namespace proto
{
    public class AvatarPartsDeckInfo
    {
        public sbyte arthur_type;                       // 変更するデッキのアーサー
        public sbyte deck_idx;                          // 変更するデッキの番号
        /// <summary>
        /// -1 marks an empty slot, so skip it instead of looking it up.
        /// </summary>
        public int[] avatar_partsids;        // アバターパーツマスタ の PRIMARY ID リスト（未設定なら -1)
    }
}
