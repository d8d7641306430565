/*
 * Lists tutorial kinds as consecutive integers starting at zero.
 */
namespace tutorial
{
    public enum TutorialKind
    {
        ExpFusion,
        ExpFusion_BaseSelect,
        ExpFusion_MaterialSelect,
        EvoFusion,
        DeckEdit,
        TeamBt_SingleStageSelect,
        TeamBt_SingleFloorSelect,
        TeamBt_SingleDeckSelect,
        TeamBt_SinglePartnerSelect,
        TeamBt_MultiHost,
        TeamBt_MultiDeckSelect,
        TeamBt_MultiMember,
        Explore,
        /// <summary>
        /// Holds the count of the kinds above, 13, because values run from 0 to 12, so it can size
        /// per-kind arrays.
        /// </summary>
        sizeof_TutorialKind
    }
}
