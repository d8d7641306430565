/*
 * Builds the enemy target markers for a battle UI from enemy party data. initialize clears any
 * previous set, looks up the party's enemies and a UI position layout keyed by their sizes, then
 * creates one holder object per enemy. It loads a size-specific prefab into each holder
 * asynchronously and registers each loaded Enemy in m_enemy_list. It then switches targets on and
 * moves existing target effects from the top-left anchor onto the first enemy; release tears the
 * set down, and getEnemyForMemberType looks enemies up by member type.
 */
namespace ui.battle
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class EnemyTargetSet : TMonoBehaviourSingleton<EnemyTargetSet>
    {
        private static readonly string TARGET00_FX_NAME = "ef_Btl_Target_00";
        private static readonly string TARGET01_FX_NAME = "ef_Btl_Target_01";
        private static readonly string CONNECT_OBJ_NAME = "EnemyPos";
        private static readonly string[][] ENEMY_PREFAB_NAME = new string[][] { new string[] { "Battle_EnemyS", "Battle_EnemyM", "Battle_EnemyL", "Battle_EnemyPart" }, new string[] { "TeamBt_EnemyS", "TeamBt_EnemyM", "TeamBt_EnemyL", "TeamBt_EnemyPart" }, new string[] { "Battle_EnemyArthur" } };
        private List<Enemy> m_enemy_list = new List<Enemy>();

        protected override void OnDestroy()
        {
            this.release();
            base.OnDestroy();
        }

        public bool initialize(int enemy_party_id, bool is_2d, BATTLE5_MODE battle_mode)
        {
            this.release();
            base.gameObject.SetActive(true);
            // Only EXPLORE, TEAMBATTLE and STORY build enemies; any other mode skips to the later
            // steps with an empty list and still returns true.
            switch (battle_mode)
            {
                case BATTLE5_MODE.EXPLORE:
                case BATTLE5_MODE.TEAMBATTLE:
                case BATTLE5_MODE.STORY:
                {
                    EnemyPartyDataContainer instance = TSingleton<EnemyPartyDataContainer>.getInstance;
                    EnemyDataContainer container = TSingleton<EnemyDataContainer>.getInstance;
                    List<EnemyCsvData> list = new List<EnemyCsvData>();
                    List<int> slot_list = new List<int>();
                    EnemyPartyCsvData enemy_party_data = instance.getEnemyPartyCsvData(enemy_party_id);
                    if (enemy_party_data == null)
                    {
                        return false;
                    }
                    // Slots whose enemy id has no data are skipped, so list holds the found
                    // enemies in slot order and slot_list remembers each one's original slot.
                    for (int i = 0; i < Const.ENEMY_BATTLE_MAX; i++)
                    {
                        EnemyCsvData item = container.getEnemyCsvData(enemy_party_data.enemy[i].id);
                        if (item != null)
                        {
                            list.Add(item);
                            slot_list.Add(i);
                        }
                    }
                    // The layout key joins each found enemy's size, as ToString renders it, in
                    // list order; a key with no EnemyUIPos entry makes initialize return false.
                    string paths_name = string.Empty;
                    for (int j = 0; j < list.Count; j++)
                    {
                        EnemyCsvData data3 = list[j];
                        paths_name = paths_name + data3.size.ToString();
                    }
                    EnemyUIPosCsvData data4 = TSingleton<EnemyUIPosDataContainer>.getInstance.getEnemyUIPosCsvData(paths_name);
                    if (data4 == null)
                    {
                        return false;
                    }
                    // An index of 0 for 2D and 1 otherwise selects both the position set in
                    // data4.poss and the prefab row in ENEMY_PREFAB_NAME, whose columns are
                    // indexed by size.
                    int index = !is_2d ? 1 : 0;
                    for (int k = 0; k < list.Count; k++)
                    {
                        // Values the load callback needs are copied into per-iteration locals, so
                        // each callback sees its own enemy rather than the loop's last one.
                        int _i = slot_list[k];
                        BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE) (5 + k);
                        EnemyCsvData enemy_data = list[k];
                        GameObject obj2 = new GameObject(CONNECT_OBJ_NAME + k.ToString("D2"));
                        GameObjectMgr.setTransform(ref obj2, base.transform);
                        obj2.transform.localPosition = data4.poss[index][k];
                        string name = ENEMY_PREFAB_NAME[index][(int) enemy_data.size];
                        UIMgr.create2DAsync(name, obj2.transform, delegate (GameObject obj) {
                            if (obj != null)
                            {
                                Enemy component = obj.GetComponent<Enemy>();
                                if (component != null)
                                {
                                    // parent_idx is treated as counting from 1, with 0 or less
                                    // meaning no parent. A parent_idx of 2 gives enemy_idx 1 and
                                    // parent_type 5 + 1 = 6, and no parent gives 0.
                                    int enemy_idx = (enemy_party_data.enemy[_i].parent_idx <= 0) ? -1 : (enemy_party_data.enemy[_i].parent_idx - 1);
                                    BATTLE5_MEMBER_TYPE parent_type = (BATTLE5_MEMBER_TYPE) ((enemy_idx >= 0) ? (5 + enemy_idx) : 0);
                                    component.initialize(member_type, parent_type, enemy_data.id, null);
                                    this.m_enemy_list.Add(component);
                                }
                            }
                        }, this);
                    }
                    break;
                }
            }
            // These steps act on m_enemy_list as it stands now; enemies that a load callback adds
            // later are not switched on or given effects here.
            for (int m = 0; m < this.m_enemy_list.Count; m++)
            {
                Enemy enemy2 = this.m_enemy_list[m];
                enemy2.setTarget(Enemy.TARGET_STATE.ON);
            }
            GameObject gameObject = Global.getAnchor(Global.ANCHOR.LT);
            int num6 = 0;
            // The counter advances only when nothing is moved, because reparenting removes the
            // child from the anchor and shifts the next child into the same index.
            while (num6 < gameObject.transform.childCount)
            {
                Transform transform = gameObject.transform.GetChild(num6);
                if (this.m_enemy_list.Count > 0 && (transform.name.Contains(TARGET00_FX_NAME) || transform.name.Contains(TARGET01_FX_NAME)))
                {
                    // Needs at least one loaded enemy; with an empty list the effect is left in place.
                    Enemy enemy3 = this.m_enemy_list[0];
                    transform.parent = enemy3.obj.transform;
                }
                else
                {
                    num6++;
                }
            }
            return true;
        }

        public void release()
        {
            for (int i = 0; i < this.m_enemy_list.Count; i++)
            {
                Enemy enemy = this.m_enemy_list[i];
                enemy.release();
                // The enemy's parent is the holder object made in initialize, so destroying it
                // removes the position holder too.
                UnityEngine.Object.Destroy(enemy.transform.parent.gameObject);
                UnityEngine.Object.Destroy(enemy.gameObject);
            }
            this.m_enemy_list.Clear();
        }

        public Enemy getEnemyForMemberType(BATTLE5_MEMBER_TYPE member_type)
        {
            // Linear search that returns the first enemy with the member type, or null if none is
            // loaded.
            for (int i = 0; i < this.m_enemy_list.Count; i++)
            {
                Enemy enemy = this.m_enemy_list[i];
                if (enemy.member_type == member_type)
                {
                    return enemy;
                }
            }
            return null;
        }
    }
}
