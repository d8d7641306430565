/*
 * Declares the edge setting, ring event callback, and center and edge values of a DynamicList
 * subclass; the constructor zeroes the vectors, and the callback type takes an item index.
 */
namespace ui.common
{
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class RingList : DynamicList
    {
        [SerializeField]
        protected float m_edge;
        protected notifyRingListEventFunc m_ring_ev_func;
        protected bool m_move_scroll;
        protected Vector2 m_edge_val;
        protected Vector3 m_min_center;
        protected Vector3 m_max_center;

        public RingList()
        {
            this.m_edge_val = Vector2.zero;
            this.m_min_center = Vector3.zero;
            this.m_max_center = Vector3.zero;
        }

        public delegate void notifyRingListEventFunc(int item_idx);
    }
}
