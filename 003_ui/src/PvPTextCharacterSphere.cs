/*
 * A per-member component that, once PvPTest has finished initializing, copies its own position and
 * rotation each frame onto that member's model from PvPModelMgr, unless automatic_tracking is off.
 */
using battle;
using UnityEngine;

public class PvPTextCharacterSphere : INSMonoBehaviour
{
    public BATTLE5_MEMBER_TYPE member_type;
    public bool automatic_tracking = true;

    protected void Update()
    {
        if (PvPTest.Instance == null) return;
        if (!PvPTest.Instance.mp_initialized) return;
        if (this.automatic_tracking) this.setTracking();
    }

    public void setTracking()
    {
        battle.CharaModel chara_model = TSingleton<PvPModelMgr>.Instance.getPlayerModel(this.member_type);
        // Members without a loaded model are skipped.
        if (chara_model == null) return;

        GameObject chara_model_go = chara_model.model;

        chara_model_go.transform.position = this.gameObject.transform.position;
        chara_model_go.transform.rotation = this.gameObject.transform.rotation;
    }
}
