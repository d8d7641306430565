/*
 * Evaluates animated float, vector and array values from a packed key table of up to four keys per
 * component, with optional per-key randomness. Param decodes the table from a zenderiaMemReader.
 * InitParam turns a loop frame or a ratio into a position on the key time axis, and GetKeyValue
 * then finds the surrounding segment once, eases it and reuses that result for every component
 * read afterwards. Randomness is either drawn live from a zenderiaXorShift in the rand_gen
 * overloads, or drawn once by Param.InitWork into a WorkAccess buffer that the WorkAccess
 * overloads later read back in the same order. A single key skips interpolation entirely.
 */
using UnityEngine;

namespace weltador
{
    class zenderiaFX4KeyAnimValue
    {
        /// <summary>
        /// Decoded animation parameters; the layout of datas depends on the flags. With rand off it
        /// is value_num groups of key_num keys. With rand on and rand_share off, each value has its
        /// key_num base keys followed by key_num range keys. With rand_share on, all base keys come
        /// first and one shared set of key_num range keys follows.
        /// </summary>
        public class Param
        {
            /// <summary>
            /// Frame length of one loop; when above zero, InitParam derives the ratio from the
            /// frame and ignores the ratio passed in.
            /// </summary>
            public uint      loop;
            public float[]   datas;
            /// <summary>
            /// Times of the second and third keys on the 0..1 axis; the first key sits at 0 and the
            /// last key at 1.
            /// </summary>
            public float[]   ratios = new float[2];
            /// <summary>
            /// Easing type of each segment, indexed by the segment's starting key.
            /// </summary>
            public byte[]    types = new byte[3];
            public byte      value_num;
            public byte      key_num;
            /// <summary>
            /// Nonzero when datas carries random range keys.
            /// </summary>
            public byte      rand;
            /// <summary>
            /// Nonzero when one random draw is applied to all values instead of one draw per value.
            /// </summary>
            public byte      rand_share;
            /// <summary>
            /// Zero adds a GetFloatSymmetry offset; nonzero scales the base by one minus a GetFloat
            /// fraction.
            /// </summary>
            public byte      rand_ratio;
            public Param(zenderiaMemReader r)
            {
                Init(r);
            }
            public void Init(zenderiaMemReader r)
            {
                // Fields are read in a fixed stream order: loop, float count, two ratios, three
                // types, five bytes, then the key data. Reordering these reads would misalign
                // every later field.
                loop = r.popUInt();
                uint num = r.popUInt();
                ratios[0] = r.popFloat();
                ratios[1] = r.popFloat();
                types[0] = r.popByte();
                types[1] = r.popByte();
                types[2] = r.popByte();
                value_num = r.popByte();
                key_num = r.popByte();
                rand = r.popByte();
                rand_share = r.popByte();
                rand_ratio = r.popByte();
                // The length of datas comes from the count read earlier, not from value_num or
                // key_num.
                datas = new float[num];
                for (uint i = 0; i < num; ++i)
                {
                    datas[i] = r.popFloat();
                }
            }

            /// <summary>
            /// Draws randomness once per key and writes the finished keys through wa, value by
            /// value. Later WorkAccess overloads can then interpolate them without touching the
            /// generator. It writes exactly GetWorkCount() floats, so wa needs that much room from
            /// its cursor.
            /// </summary>
            public void InitWork(WorkAccess wa, zenderiaXorShift rand_gen)
            {
                // With no randomness there is nothing to store, which matches GetWorkCount
                // returning 0.
                if (rand == 0)
                {
                    return;
                }
                int cur = 0;
                if (rand_share == 0)
                {
                    if (rand_ratio == 0)
                    {
                        for (int j = 0; j < value_num; ++j)
                        {
                            for (int i = 0; i < key_num; ++i)
                            {
                                // Each base key is paired with the range key key_num slots later.
                                // For example, with key_num 2 and i 1 on the first value, datas[1]
                                // is paired with datas[3].
                                wa.Write(datas[cur + i] + rand_gen.GetFloatSymmetry(datas[cur + i + key_num]));
                            }
                            // Skips both the base keys and the range keys of this value; for
                            // example, key_num 3 moves cur by 6.
                            cur += (key_num << 1);
                        }
                    }
                    else
                    {
                        for (int j = 0; j < value_num; ++j)
                        {
                            for (int i = 0; i < key_num; ++i)
                            {
                                wa.Write(datas[cur + i] * (1 - rand_gen.GetFloat(datas[cur + i + key_num])));
                            }
                            cur += (key_num << 1);
                        }
                    }
                }
                else
                {
                    // The shared range keys sit after all value_num * key_num base keys.
                    int rand_cur = cur + key_num * value_num;

                    // One draw per key position, reused for every value; the four slots match the
                    // four key slots this class supports.
                    float[] rand_datas = new float[4] { 0, 0, 0, 0 };
                    if (rand_ratio == 0)
                    {
                        for (int i = 0; i < key_num; ++i)
                        {
                            rand_datas[i] = rand_gen.GetFloatSymmetry(datas[rand_cur + i]);
                        }
                        for (int j = 0; j < value_num; ++j)
                        {
                            for (int i = 0; i < key_num; ++i)
                            {
                                wa.Write(datas[cur + i] + rand_datas[i]);
                            }
                            // Only base keys are stored here, so the stride is key_num.
                            cur += key_num;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < key_num; ++i)
                        {
                            rand_datas[i] = 1 - rand_gen.GetFloat(datas[rand_cur + i]);
                        }
                        for (int j = 0; j < value_num; ++j)
                        {
                            for (int i = 0; i < key_num; ++i)
                            {

                                wa.Write(datas[cur + i] * rand_datas[i]);
                            }
                            cur += key_num;
                        }
                    }
                }
            }
            /// <summary>
            /// Size of the buffer InitWork fills; for example, value_num 3 and key_num 2 need 6
            /// floats.
            /// </summary>
            public uint GetWorkCount()
            {
                if (rand == 0)
                {
                    return 0;
                }

                return (uint)value_num * (uint)key_num;
            }
            /// <summary>
            /// True when every key value is exactly zero, and also for an empty datas.
            /// </summary>
            public bool IsZero()
            {
                int n = datas.Length;
                for (int i = 0; i < n; ++i)
                {
                    if (datas[i] != 0.0f)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        /// <summary>
        /// Cursor over a float array. Read and Write consume one slot and advance, while Get and
        /// Set address slots relative to the cursor without moving it. The order of Read calls must
        /// therefore mirror the order of the writes that filled the array.
        /// </summary>
        public class WorkAccess
        {
            public float[] m_works;
            public int m_cur;

            public WorkAccess()
            {
            }
            public WorkAccess(float[] works, int cur)
            {
                SetWork(works, cur);
            }

            public void SetWork(float[] works, int cur)
            {
                m_works = works;
                m_cur = cur;
            }

            public void Write(float f)
            {
                m_works[m_cur++] = f;
            }

            public float Read()
            {
                return m_works[m_cur++];
            }

            public float Get()
            {
                return m_works[m_cur];
            }
            public float Get(int offset)
            {
                return m_works[m_cur + offset];
            }
            public void Set(int offset, float value)
            {
                m_works[m_cur + offset] = value;
            }
        }

        /// <summary>
        /// State set by InitParam and consumed by the GetValue calls that follow it. m_init_work
        /// walks datas from the start, so successive calls read successive values.
        /// </summary>
        Param m_param;
        float m_ratio;
        WorkAccess m_init_work;
        WorkAccess m_rand_work;
        /// <summary>
        /// Keys of the value currently being interpolated; the four slots cap key_num at four.
        /// </summary>
        float[] m_key_values = new float[4];
        /// <summary>
        /// m_key_times[0] is never assigned, so the first key always sits at time 0.
        /// </summary>
        float[] m_key_times = new float[4];
        /// <summary>
        /// Easing type per segment: three segments lie between four keys.
        /// </summary>
        byte[] m_key_types = new byte[3];

        /// <summary>
        /// Segment cache. An m_key_ratio of -1 means the segment is not yet computed for the
        /// current InitParam. Otherwise these two indices and the eased ratio are reused by every
        /// component.
        /// </summary>
        int m_key_idx0;
        int m_key_idx1;
        float m_key_ratio;

        public zenderiaFX4KeyAnimValue() {
        }

        /// <summary>
        /// Live-random float. With one key it returns the base directly, or randomises it using
        /// datas[1] as its range. With more keys it interpolates through InitParam and
        /// GetValue(rand_gen).
        /// </summary>
        public void GetValue(out float out_, Param param, float raito, float frame, zenderiaXorShift rand_gen)
        {
            if (param.key_num == 1)
            {
                if (param.rand == 0)
                {
                    out_ = param.datas[0];
                    return;
                }

                float[] datas = param.datas;
                float rand = datas[1];
                if (param.rand_ratio == 0)
                {
                    out_ = datas[0] + rand_gen.GetFloatSymmetry(rand);
                    return;
                }
                else
                {
                    out_ = datas[0] * (1 - rand_gen.GetFloat(rand));
                    return;
                }
            }
            InitParam(param, raito, frame, null);
            // With rand_share off this already includes the per-value random; with it on, this is
            // only the interpolated base.
            out_ = GetValue(rand_gen);

            // In shared mode the next key_num keys in datas form the range curve, which is
            // interpolated at the same time and applied once.
            if (m_param.rand_share != 0)
            {
                float rand = GetValue(rand_gen);
                if (m_param.rand_ratio == 0)
                {
                    out_ += rand_gen.GetFloatSymmetry(rand);
                    return;
                }
                else
                {
                    out_ *= 1 - rand_gen.GetFloat(rand);
                    return;
                }
            }
        }

        public void GetValue(out Vector3 out_, Param param, float raito, float frame, zenderiaXorShift rand_gen)
        {
            // For one key, the unshared layout is base/range pairs for x, y and z in datas 0..5.
            // The shared layout is three bases followed by the range at datas[3].
            if (param.key_num == 1)
            {
                if (param.rand == 0)
                {
                    out_.x = param.datas[0];
                    out_.y = param.datas[1];
                    out_.z = param.datas[2];
                    return;
                }

                float[] datas = param.datas;
                if (param.rand_share == 0)
                {
                    if (param.rand_ratio == 0)
                    {
                        out_.x = datas[ 0 ] + rand_gen.GetFloatSymmetry( datas[ 1 ] );
                        out_.y = datas[ 2 ] + rand_gen.GetFloatSymmetry( datas[ 3 ] );
                        out_.z = datas[ 4 ] + rand_gen.GetFloatSymmetry( datas[ 5 ] );
                        return;
                    }
                    else
                    {
                        out_.x = datas[0] * (1 - rand_gen.GetFloat(datas[1]));
                        out_.y = datas[2] * (1 - rand_gen.GetFloat(datas[3]));
                        out_.z = datas[4] * (1 - rand_gen.GetFloat(datas[5]));
                        return;
                    }

                }
                else
                {
                    float rand = datas[3];
                    if (param.rand_ratio == 0)
                    {
                        rand = rand_gen.GetFloatSymmetry(rand);
                        out_.x = datas[0] + rand;
                        out_.y = datas[1] + rand;
                        out_.z = datas[2] + rand;
                        return;
                    }
                    else
                    {
                        rand = 1 - rand_gen.GetFloat(rand);
                        out_.x = datas[0] * rand;
                        out_.y = datas[1] * rand;
                        out_.z = datas[2] * rand;
                        return;
                    }
                }

            }
            InitParam(param, raito, frame, null);
            // Each GetValue call consumes the next component's keys, so x, y and z must be read in
            // this order.
            out_.x = GetValue(rand_gen);
            out_.y = GetValue(rand_gen);
            out_.z = GetValue(rand_gen);

            if (m_param.rand_share != 0)
            {
                float rand = GetValue(rand_gen);
                if (m_param.rand_ratio == 0)
                {
                    rand = rand_gen.GetFloatSymmetry(rand);
                    out_.x += rand;
                    out_.y += rand;
                    out_.z += rand;
                    return;
                }
                else
                {
                    // Scales all three components by the same factor.
                    out_ *= 1 - rand_gen.GetFloat(rand);
                    return;
                }
            }
        }

        /// <summary>
        /// Fills the first value_num entries of out_, so out_ must be at least that long.
        /// </summary>
        public void GetValue(float[] out_, Param param, float raito, float frame, zenderiaXorShift rand_gen)
        {
            int cur = 0;
            if (param.key_num == 1)
            {
                float[] datas = param.datas;
                if (param.rand == 0)
                {
                    for (int i = 0; i < param.value_num; ++i)
                    {
                        out_[cur++] = datas[i];
                    }
                    return;
                }
                else
                {
                    if (param.rand_share == 0)
                    {
                        if (param.rand_ratio == 0)
                        {
                            for (int i = 0; i < param.value_num; ++i)
                            {
                                // Pairs are interleaved, so value i has its base at 2i and its
                                // range at 2i+1; for example, i 2 reads datas[4] and datas[5].
                                out_[ cur++ ] = datas[ i << 1 ] + rand_gen.GetFloatSymmetry( datas[ (i << 1) + 1 ] );
                            }
                        }
                        else
                        {
                            for (int i = 0; i < param.value_num; ++i)
                            {
                                // Like the other ratio paths this scales the base value by the
                                // random fraction.
                                out_[cur++] = datas[i<<1] * (1-rand_gen.GetFloat(datas[(i << 1) + 1]));
                            }
                        }
                        return;
                    }
                    else
                    {
                        // The single shared range follows the value_num bases.
                        float rand = datas[ param.value_num ];
                        if (param.rand_ratio == 0)
                        {
                            rand = rand_gen.GetFloatSymmetry(rand);
                            for( int i=0; i<param.value_num; ++i )
                            {
                                out_[ cur++ ] = datas[ i ] + rand;
                            }
                        }
                        else
                        {
                            rand = 1 - rand_gen.GetFloat(rand);
                            for (int i = 0; i < param.value_num; ++i)
                            {
                                out_[ cur++ ] = datas[ i ] * rand;
                            }
                        }
                        return;
                    }
                }
            }
            InitParam(param, raito, frame, null);
            // cur_bk restarts at the first output so the shared draw can be applied after all
            // values are filled.
            int cur_bk = 0;
            for (int i = 0; i < param.value_num; ++i)
            {
                out_[cur++] = GetValue(rand_gen);
            }
            if (m_param.rand_share != 0)
            {
                float rand = GetValue(rand_gen);
                if (m_param.rand_ratio == 0)
                {
                    rand = rand_gen.GetFloatSymmetry(rand);
                    for (int i = 0; i < param.value_num; ++i)
                    {
                        out_[ cur_bk++ ] += rand;
                    }
                    return;
                }
                else
                {
                    float rand_ratio = 1 - rand_gen.GetFloat(rand);
                    for (int i = 0; i < param.value_num; ++i)
                    {
                        out_[ cur_bk++ ] *= rand_ratio;
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Reads back randomised keys stored by InitWork instead of drawing them. With no wa, or
        /// with no randomness, it falls back to the base keys in datas.
        /// </summary>
        public void GetValue(out float out_, Param param, float raito, float frame, WorkAccess wa)
        {
            if (param.key_num == 1)
            {
                if (param.rand == 0 || wa == null)
                {
                    out_ = param.datas[0];
                    return;
                }
                // With one key, InitWork wrote exactly one float per value, so each component
                // takes one Read.
                out_ = wa.Read();
                return;
            }
            InitParam(param, raito, frame, wa);
            out_ = GetValue();
        }

        public void GetValue(out Vector2 out_, Param param, float raito, float frame, WorkAccess wa)
        {
            if (param.key_num == 1)
            {
                if (param.rand == 0 || wa == null)
                {
                    out_.x = param.datas[0];
                    out_.y = param.datas[1];
                    return;
                }
                out_.x = wa.Read();
                out_.y = wa.Read();
                return;
            }
            // Each GetValue() call consumes one component's keys from the same cursor, in x then y
            // order.
            InitParam(param, raito, frame, wa);
            out_.x = GetValue();
            out_.y = GetValue();
        }

        public void GetValue(out Vector3 out_, Param param, float raito, float frame, WorkAccess wa)
        {
            if (param.key_num == 1)
            {
                if (param.rand == 0 || wa == null)
                {
                    out_.x = param.datas[0];
                    out_.y = param.datas[1];
                    out_.z = param.datas[2];
                    return;
                }
                out_.x = wa.Read();
                out_.y = wa.Read();
                out_.z = wa.Read();
                return;
            }
            InitParam(param, raito, frame, wa);
            out_.x = GetValue();
            out_.y = GetValue();
            out_.z = GetValue();
        }

        /// <summary>
        /// Fixes the evaluation time and resets the cursors for a fresh sequence of GetValue calls.
        /// With loop set, frame overrides ratio and wraps: loop 30 and frame 75 give 2.5, which
        /// wraps to 0.5. Frame 30 gives exactly 1, which is kept and holds the last key.
        /// </summary>
        void InitParam(Param param, float ratio, float frame, WorkAccess wa)
        {
            if( param.loop > 0 )
            {
                ratio = frame / (float)param.loop;
                if( ratio > 1 )
                {
                    ratio = ratio - (int)ratio;
                }
            }


            // Key times are written only up to key_num, and the last key is always at 1. Other key
            // counts leave the arrays as they were.
            switch (param.key_num)
            {
                case 2:
                {
                    m_key_times[ 1 ] = 1;

                    m_key_types[0] = param.types[ 0 ];
                    break;
                }
                case 3:
                {
                    m_key_times[ 1 ] = param.ratios[ 0 ];
                    m_key_times[ 2 ] = 1;

                    m_key_types[0] = param.types[ 0 ];
                    m_key_types[1] = param.types[ 1 ];
                    break;
                }
                case 4:
                {
                    m_key_times[ 1 ] = param.ratios[ 0 ];
                    m_key_times[ 2 ] = param.ratios[ 1 ];
                    m_key_times[ 3 ] = 1;

                    m_key_types[0] = param.types[ 0 ];
                    m_key_types[1] = param.types[ 1 ];
                    m_key_types[2] = param.types[ 2 ];
                    break;
                }
                default:break;
            }
            m_param = param;
            m_ratio = ratio;
            // A new cursor at 0 each time, so the following GetValue calls read datas from the
            // first value.
            m_init_work = new WorkAccess(param.datas, 0);
            m_rand_work = wa;

            // Invalidates the segment cache because the time may have changed.
            m_key_ratio = -1;
        }

        /// <summary>
        /// Interpolates the next value from datas. With per-value randomness it reads the value's
        /// base keys and then its range keys, interpolates both at the same time and combines them.
        /// Otherwise it consumes only key_num keys.
        /// </summary>
        public float GetValue(zenderiaXorShift rand_gen)
        {
            // Shared randomness is applied by the caller after all values, so only the base keys
            // are read here.
            if (m_param.rand == 0 || (m_param.rand_share != 0) )
            {
                for (int i = 0; i < m_param.key_num; ++i)
                {
                    m_key_values[ i ] = m_init_work.Read();
                }
                float value = GetKeyValue();
                return value;
            }
            else
            {
                for (int i = 0; i < m_param.key_num; ++i)
                {
                    m_key_values[ i ] = m_init_work.Read();
                }
                float value = GetKeyValue();

                // The range keys follow immediately and reuse the segment and eased ratio already
                // computed for the base keys.
                for( int i=0; i<m_param.key_num; ++i )
                {
                    m_key_values[i] = m_init_work.Read();
                }
                float rand = GetKeyValue();
                if( m_param.rand_ratio == 0 )
                {
                    return value + rand_gen.GetFloatSymmetry(rand);
                }
                return value * (1 - rand_gen.GetFloat(rand));
            }
        }

        /// <summary>
        /// WorkAccess counterpart: keys come from m_rand_work when InitWork stored them, and
        /// otherwise from datas.
        /// </summary>
        public float GetValue()
        {
            if( m_param.rand == 0 || m_rand_work == null )
            {
                for (int i = 0; i < m_param.key_num; ++i)
                {
                    m_key_values[i] = m_init_work.Read();
                }
                // The unshared layout places range keys after each value's base keys; skipping
                // them keeps the cursor on the next value's bases.
                if (m_param.rand != 0 && m_param.rand_share == 0)
                {
                    m_init_work.m_cur += m_param.key_num;
                }
            }
            else
            {
                for (int i = 0; i < m_param.key_num; ++i)
                {
                    m_key_values[ i ] = m_rand_work.Read();
                }
            }
            return GetKeyValue();
        }

        /// <summary>
        /// Linear interpolation between two keys, with optional easing. The segment search and
        /// easing run only on the first call after InitParam, because the time is the same for all
        /// components.
        /// </summary>
        float GetKeyValue()
        {
            if( m_key_ratio == -1)
            {
                int idx_max = m_param.key_num -1;
                int i=0;
                // Finds the first key whose time is beyond m_ratio. For example, key_num 3,
                // ratios[0] 0.4 and m_ratio 0.7 select keys 1 and 2, with a raw ratio of
                // (0.7-0.4)/(1-0.4) = 0.5.
                for (; i < idx_max; ++i)
                {
                    if (m_ratio < m_key_times[i + 1])
                    {
                        m_key_idx0 = i;
                        m_key_idx1 = i + 1;
                        break;
                    }
                }
                // No later key time exceeds m_ratio (for example, an m_ratio of 1), so the last
                // key is held. The cached zero ratio makes later calls return the last key too.
                if( i == idx_max )
                {
                    m_key_ratio = 0;
                    m_key_idx0 = idx_max;
                    m_key_idx1 = idx_max;
                    return m_key_values[ m_key_idx0 ];
                }
                m_key_ratio = (m_ratio - m_key_times[ m_key_idx0 ] ) / ( m_key_times[ m_key_idx1 ] - m_key_times[ m_key_idx0 ] );

                // The idx0 < 3 check keeps the lookup within the three segment types.
                if( (m_key_idx0 != m_key_idx1) && (m_key_idx0 < 3) )
                {
                    switch( m_key_types[ m_key_idx0 ] )
                    {
                        // Type 1 holds the starting key for the whole segment.
                        case 1:
                            m_key_ratio = 0;
                            break;
                        case 2:     // S in
                            // Continuing the example, 0.5 eases to 0.25.
                            m_key_ratio = m_key_ratio * m_key_ratio;
                            break;
                        case 3:     // S out
                            // Continuing the example, 0.5 eases to 0.75.
                            m_key_ratio = -m_key_ratio * (m_key_ratio - 2);
                            break;
                        default:break;
                    }
                }
            }

            // An m_key_ratio of 0 yields the start key and 1 yields the end key.
            return m_key_values[ m_key_idx0 ] + (m_key_values[ m_key_idx1 ] - m_key_values[ m_key_idx0 ]) * m_key_ratio;
        }
    }
}
