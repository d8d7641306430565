/*
 * Builds child parts in Awake from a serialized list of prefab names and local positions, creating
 * each one asynchronously under this transform. Every callback, whether creation succeeded or
 * failed, counts down the outstanding creations, and the last one triggers OnCreateParts.
 * OnCreateParts marks the parts as created and runs a pending one-shot callback. OnDestroy
 * destroys whichever parts were created.
 */
using System;
using UnityEngine;

namespace ui.common
{
    public class Group : INSMonoBehaviour
    {
        [System.Serializable]
        protected class PartData
        {
            public string prefab_name;
            public Vector3 pos;
        }

        [SerializeField] protected PartData[] m_partdatas;

        protected GameObject[] m_parts;
        public GameObject[] parts{get{return this.m_parts;}}
        protected bool m_parts_create = false;
        protected Action m_parts_create_cb = null;

        protected virtual void Awake()
        {
            this.m_parts_create    = false;

            // With an empty list no callback runs, so OnCreateParts is never reached and
            // m_parts_create stays false.
            int create_num  = this.m_partdatas.Length;
            this.m_parts    = new GameObject[this.m_partdatas.Length];
            for (int i=0; i<this.m_partdatas.Length; ++i)
            {
                PartData data   = this.m_partdatas[i];
                
                // Each iteration gets its own copy, so each callback writes to its own slot and
                // not to the loop's final index.
                int idx         = i;
                // ASYNC
                UIMgr.create2DAsync(data.prefab_name, this.transform, delegate (GameObject obj)
                {
                    if(obj == null)
                    {
                        // A failed creation still counts toward completion and leaves a null slot
                        // in m_parts.
                        --create_num;
                        if(create_num <= 0) this.OnCreateParts();
                        return;
                    }

                    obj.transform.localPosition = data.pos;
                    this.m_parts[idx]           = obj;

                    --create_num;
                    if(create_num <= 0) this.OnCreateParts();
                }, this);
            }
        }

        protected override void OnDestroy()
        {
            for(int i = 0; i < this.m_parts.Length; i++)
            {
                if (this.m_parts[i] != null)
                    UnityEngine.Object.Destroy(this.m_parts[i]);
            }
            this.m_parts = null;

            base.OnDestroy();
        }

        protected virtual void OnCreateParts()
        {
            this.m_parts_create = true;
            if(this.m_parts_create_cb != null)
            {
                Action at           = this.m_parts_create_cb;
                // The field is cleared before the call, so the callback runs at most once even if
                // it triggers OnCreateParts again.
                this.m_parts_create_cb  = null;
                at();
            }
        }
    }
}
