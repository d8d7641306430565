/*
 * Loads an effect from a binary TextAsset. InitBinary finds the asset, checks the header signature
 * and stamp, then parses the data section of name tables and sound infos, and after that the plug
 * tree that follows the header. Both sections are streams of records, each led by a ushort
 * DATA_TYPE and a ushort size. ParsePlug recurses for nested plugs until it reaches PLUG_END.
 * Inherited zenderiaFX fields (loop frames, culling sphere, extend flags, render queue, plugs) are
 * filled here. Particle objects go through the virtual O only while m_script is set, so an
 * override can build them from an id and a child list.
 */
using UnityEngine;

namespace weltador
{

[AddComponentMenu("EeL/zenderiaFXBinary")]
public class zenderiaFXBinary : zenderiaFX
{
    // data
    private uint		m_fx_version;
    private uint		m_data_version;
    /// <summary>
    /// Stamp of the last accepted binary; when m_check_binary is set, InitBinary compares a new
    /// stamp against it through GetStamp and refuses one that is not larger.
    /// </summary>
    private uint		m_stamp;

    /// <summary>
    /// Name tables filled by ParseData; each stays null if its record does not appear before the
    /// END record of the data section.
    /// </summary>
    protected string[]	m_objcet_names;
    protected string[]	m_shader_names;
    protected string[]	m_texture_names;
    private zenderiaFXSoundInfo[]	m_sound_infos;

    //------
    public override string[]			GetObjectNames() { return m_objcet_names; }
    public override string[]			GetShaderNames() { return m_shader_names; }
    public override string[]			GetTextureNames() { return m_texture_names; }
    public override zenderiaFXSoundInfo[]	GetSoundInfos() { return m_sound_infos; }
    public override uint GetStamp() { return m_stamp; }

    //------
    protected override bool InitBinary()
    {
        // binary
        TextAsset bin = BinaryData;
        // An asset already assigned wins; otherwise it is looked up by BinaryName through the
        // manager and stored back in BinaryData, so a later call skips the lookup. An empty name
        // leaves bin null and the method returns false.
        if(BinaryData == null){
            if(!string.IsNullOrEmpty(BinaryName)){
                bin = zenderiaFXManager.GetBinaryData(BinaryName);
            }
            BinaryData = bin;
        }
        if(null == bin) return false;

        // header
        zenderiaMemReader r = new zenderiaMemReader(bin.bytes);
        // A first word other than the signature constant rejects the asset before any field is
        // changed.
        uint sign = r.popUInt();                    // 0:
        if(sign!=0x004c6545){ // 0:EeL
            return false;
        }

        uint stamp = r.popUInt();
        // With m_check_binary set, a stamp equal to or below the current one returns false and
        // keeps the data already parsed; a larger stamp is recorded and parsing goes on.
        if(m_check_binary && stamp<=GetStamp()){
            return false; // 変更がないならやり直さない
        }
        m_stamp = stamp;

        m_fx_version		= r.popUInt();
        m_data_version		= r.popUInt();
        // Absolute byte position of the data section, used below to move the reader's cursor.
        int plug_offset		= (int)r.popUInt();
        r.popUInt(); // reserved0
        r.popUInt(); // reserved1
        r.popUInt(); // reserved2

        // data
        int cur = r.GetCur();
        r.SetCur(plug_offset);
        ParseData(r);
        r.SetCur(cur);

        // plug
        m_script = false;
        base.InitBinary();
        m_plugs = Parse(r);

        return true;
    }

    //------
    public enum DATA_TYPE : ushort
    {
        /// <summary>
        /// Values group by thousands: 10000s plugs, 11000s works, 12000s objects, 13000s triggers,
        /// 19990 closes a plug, 20000s data tables, 30000 ends a record stream; a trailing 1 marks
        /// the random variant.
        /// </summary>
        PLUG					= 10000,
        WORK					= 11000,
        WORK_FIX_POS			= 11100,
        WORK_FIX_POS_RND		= 11101,
        WORK_FIX_ROT			= 11110,
        WORK_FIX_ROT_RND		= 11111,
        WORK_FIX_SCALE			= 11120,
        WORK_FIX_SCALE_RND		= 11121,
        WORK_FIX_COLOR			= 11130,
        WORK_LINAER_POS			= 11200,
        WORK_LINAER_POS_RND		= 11201,
        WORK_LINAER_ROT			= 11210,
        WORK_LINAER_ROT_RND		= 11211,
        WORK_LINAER_SCALE		= 11220,
        WORK_LINAER_SCALE_RND	= 11221,
        WORK_LINAER_COLOR		= 11230,
        OBJECT					= 12000,
        OBJECT_SPRITE			= 12100,
        OBJECT_PARTICLE2		= 12200,
        OBJECT_P2CHILD			= 12210,
        OBJECT_TRAIL			= 12300,
        TRIGGER					= 13000,
        TRIGGER_SOUND			= 13100,
        PLUG_END				= 19990,
        DATA					= 20000,
        DATA_OBJECT_NAMES		= 20100,
        DATA_SHADER_NAMES		= 20200,
        DATA_TEXTURE_NAMES		= 20300,
        DATA_SOUND_INFOS		= 20400,
        END						= 30000,
    };

    /// <summary>
    /// Reads the effect header into inherited fields and then the top-level plug list. A count of
    /// zero, a record that is not PLUG, or any plug that fails to parse makes the whole result
    /// null, discarding plugs already built.
    /// </summary>
    protected zenderiaFXPlug[] Parse(zenderiaMemReader r)
    {
        m_end_frame		= r.popUInt();			// 0:終了フレーム数（以降は無視していい）。
        m_loop_top_frame		= r.popInt();			// 4:ループに戻るフレーム数
        m_loop_last_frame	= r.popInt();			// 8:ループの終端フレーム数
        // For example flags 3 sets both m_loop and m_plug_end_wait, while flags 1 sets only
        // m_loop.
        uint flags		= r.popUInt();			// 12:bit0:ループ / bit1:子プラグの終了待ち
        m_loop			= (flags & 1u) != 0;
        m_plug_end_wait	= (flags & 2u) != 0;

        //カリング
        m_cull_pos.x = r.popFloat();
        m_cull_pos.y = r.popFloat();
        m_cull_pos.z = r.popFloat();
        m_cull_radius = r.popFloat();

        //extend flags
        uint extendFlags	= r.popUInt();
        m_extend_pos		= (extendFlags & 2u) != 0;
        m_extend_rot		= (extendFlags & 4u) != 0;
        m_extend_scale		= (extendFlags & 8u) != 0;
        m_render_queue		= r.popInt();

        // Six bytes are passed over unread before the ushort plug count.
        r.Skip(6);

        //プラグ解析
        int max = r.popUShort();
        if(0==max){
            return null;
        }
        zenderiaFXPlug[] pa = new zenderiaFXPlug[max];
        for(int i=0;i<max;++i){
            //タイプとサイズ
            DATA_TYPE type = (DATA_TYPE)r.popUShort();
            // For a PLUG record the size field carries the number of direct child plugs, which
            // ParsePlug uses to size its child array.
            int size = r.popUShort();
            if(DATA_TYPE.PLUG!=type) return null;
            pa[i] = ParsePlug(r,size);
            if(pa[i]==null) return null;
        }

        return pa;
    }

    //--------
    private zenderiaFXPlug ParsePlug(zenderiaMemReader r,int child_plug_num)
    {
        // Reads one plug: a fixed head of start and end frame, cross flag, draw order and three
        // unread bytes, then records until PLUG_END. WORK, OBJECT and TRIGGER records carry only a
        // count and allocate the array that later entries fill in order through wi, oi and ti, so
        // each count record must come before its entries. Entry records are decoded by
        // constructors that read from r directly; their size field does not move the cursor.
        zenderiaFXWork[]	w = null;
        zenderiaFXObject[]	o = null;
        zenderiaFXTrigger[] t = null;
        zenderiaFXPlug[] p;
        // child_plug_num comes from the PLUG record's size; with zero no child array exists and pi
        // stays 0.
        if(child_plug_num>0){
            p = new zenderiaFXPlug[child_plug_num];
        }else{
            p = null;
        }
        int wi = 0;
        int oi = 0;
        int ti = 0;
        int pi = 0;

        float start_frame = r.popFloat();
        float end_frame = r.popFloat();
        // Any nonzero word counts as true.
        bool cross = 0!=r.popUInt();
        int order = r.popByte();
        r.Skip(3);

        //Worker
        while (true) {
            //タイプとサイズ
            DATA_TYPE type = (DATA_TYPE)r.popUShort();
            int size = r.popUShort();

            switch (type) {
            // Nested plugs recurse with their own child count and are stored in the order they
            // appear.
            case DATA_TYPE.PLUG:
                p[pi++] = ParsePlug(r,size);
                break;
            case DATA_TYPE.WORK:
                // Only the first WORK record allocates; a later one with a different size is
                // ignored and entries keep filling the same array.
                if(w==null){
                    w = new zenderiaFXWork[size];
                }
                break;
            case DATA_TYPE.WORK_FIX_POS:
                w[wi++] = new zenderiaFXWorkFixPos(
                        r.popFloatArray(3),null);
                break;
            case DATA_TYPE.WORK_FIX_POS_RND:
                {
                    // The minimum vector is read first and the maximum second; the plain FIX
                    // variants pass null for the maximum.
                    float[] min_v = r.popFloatArray(3);
                    w[wi++] = new zenderiaFXWorkFixPos(
                            min_v,											//min
                            r.popFloatArray(3));							//max
                }
                break;
            case DATA_TYPE.WORK_FIX_ROT:
                w[wi++] = new zenderiaFXWorkFixRot(
                        r.popFloatArray(3),null);
                break;
            case DATA_TYPE.WORK_FIX_ROT_RND:
                {
                    float[] min_v = r.popFloatArray(3);
                    w[wi++] = new zenderiaFXWorkFixRot(
                            min_v,											//min
                            r.popFloatArray(3));							//max
                }
                break;
            case DATA_TYPE.WORK_FIX_SCALE:
                w[wi++] = new zenderiaFXWorkFixScale(
                        r.popFloatArray(3),null);
                break;
            case DATA_TYPE.WORK_FIX_SCALE_RND:
                {
                    float[] min_v = r.popFloatArray(3);
                    w[wi++] = new zenderiaFXWorkFixScale(
                            min_v,											//min
                            r.popFloatArray(3));							//max
                }
                break;
            case DATA_TYPE.WORK_FIX_COLOR:
                w[wi++] = new zenderiaFXWorkFixColor(
                        r.popFloatArray(4));
                break;
            case DATA_TYPE.WORK_LINAER_POS:
                {
                    // Keyframe count, then one time per key and three floats per key; for example
                    // num 4 reads 4 times and 12 values, and the RND form reads 12 more random
                    // values.
                    uint num = r.popUInt();
                    float[] times_a = r.popFloatArray(num);
                    num *= 3;
                    float[] values_a = r.popFloatArray(num);
                    w[wi++] = new zenderiaFXWorkLinearPos(
                            times_a,										//times
                            values_a,										//values
                            null);											//random_values
                }
                break;
            case DATA_TYPE.WORK_LINAER_POS_RND:
                {
                    uint num = r.popUInt();
                    float[] times_a = r.popFloatArray(num);
                    num *= 3;
                    float[] values_a = r.popFloatArray(num);
                    float[] random_values_a = r.popFloatArray(num);
                    w[wi++] = new zenderiaFXWorkLinearPos(
                            times_a,										//times
                            values_a,										//values
                            random_values_a);								//random_values
                }
                break;
            case DATA_TYPE.WORK_LINAER_ROT:
                {
                    uint num = r.popUInt();
                    float[] times_a = r.popFloatArray(num);
                    num *= 3;
                    float[] values_a = r.popFloatArray(num);
                    w[wi++] = new zenderiaFXWorkLinearRot(
                            times_a,										//times
                            values_a,										//values
                            null);											//random_values
                }
                break;
            case DATA_TYPE.WORK_LINAER_ROT_RND:
                {
                    uint num = r.popUInt();
                    float[] times_a = r.popFloatArray(num);
                    num *= 3;
                    float[] values_a = r.popFloatArray(num);
                    float[] random_values_a = r.popFloatArray(num);
                    w[wi++] = new zenderiaFXWorkLinearRot(
                            times_a,										//times
                            values_a,										//values
                            random_values_a);								//random_values
                }
                break;
            case DATA_TYPE.WORK_LINAER_SCALE:
                {
                    uint num = r.popUInt();
                    float[] times_a = r.popFloatArray(num);
                    num *= 3;
                    float[] values_a = r.popFloatArray(num);
                    w[wi++] = new zenderiaFXWorkLinearScale(
                            times_a,										//times
                            values_a,										//values
                            null);											//random_values
                }
                break;
            case DATA_TYPE.WORK_LINAER_SCALE_RND:
                {
                    uint num = r.popUInt();
                    float[] times_a = r.popFloatArray(num);
                    num *= 3;
                    float[] values_a = r.popFloatArray(num);
                    float[] random_values_a = r.popFloatArray(num);
                    w[wi++] = new zenderiaFXWorkLinearScale(
                            times_a,										//times
                            values_a,										//values
                            random_values_a);								//random_values
                }
                break;
            case DATA_TYPE.WORK_LINAER_COLOR:
                {
                    uint num = r.popUInt();
                    float[] times_a = r.popFloatArray(num);
                    // Shifting by two multiplies by four, one RGBA set per key; num 4 reads 4
                    // times and 16 values.
                    num <<= 2;
                    float[] values_a = r.popFloatArray(num);
                    w[wi++] = new zenderiaFXWorkLinearColor(
                            times_a,										//times
                            values_a);										//values
                }
                break;
            case DATA_TYPE.OBJECT:
                if(o==null){
                    o = new zenderiaFXObject[size];
                }
                break;
            case DATA_TYPE.OBJECT_SPRITE:
                o[oi++] = new zenderiaFXSprite(r);
                break;
            // With m_script set the record goes through ParseParticle2, which reads a child list
            // and hands the size field to O as an id; otherwise the particle is built directly
            // with no child list.
            case DATA_TYPE.OBJECT_PARTICLE2:
                if(m_script){
                    o[oi++] = ParseParticle2(r,size);
                }else{
                    o[oi++] = new zenderiaFXParticle2(r,null);
                }
                break;
            case DATA_TYPE.OBJECT_TRAIL:
                o[oi++] = new zenderiaFXTrail(r,null);
                break;
            case DATA_TYPE.TRIGGER:
                if(t==null){
                    t = new zenderiaFXTrigger[size];
                }
                break;
            case DATA_TYPE.TRIGGER_SOUND:
                t[ti++] = new zenderiaFXSoundTrigger(r);
                break;
            // PLUG_END is the only successful exit; arrays whose count record never appeared are
            // passed as null.
            case DATA_TYPE.PLUG_END:
                return new zenderiaFXPlug(start_frame,end_frame,cross,order,w,o,t, p);
            // END aborts this plug, and Parse then returns null for the whole list.
            case DATA_TYPE.END:
                return null;
            // An unknown type also aborts the plug, logging the asset name and the cursor
            // position.
            default:
                zenderiaFXManager.LogError("Binary Error:ParsePlug:"+BinaryName+":"+r.GetCur()+":"+m_script);
                return null;
            }
        }
    }

    //--------
    protected void ParseData(zenderiaMemReader b)
    {
        // Reads data-section records until END, building each name table from size strings. An
        // unknown type logs and stops, so tables after it stay unset; a repeated table record
        // replaces the earlier array.
        while(true){
            //タイプとサイズ
            DATA_TYPE type = (DATA_TYPE)b.popUShort();
            int size = b.popUShort();
            switch(type){
            case DATA_TYPE.DATA:
                break;
            case DATA_TYPE.DATA_OBJECT_NAMES:
                m_objcet_names = new string[size];
                for(uint i = 0 ; i < size ; ++i){
                    m_objcet_names[i] = b.popString();
                }
                break;
            case DATA_TYPE.DATA_SHADER_NAMES:
                m_shader_names = new string[size];
                for(uint i = 0 ; i < size ; ++i){
                    m_shader_names[i] = b.popString();
                }
                break;
            case DATA_TYPE.DATA_TEXTURE_NAMES:
                m_texture_names = new string[size];
                for(uint i = 0 ; i < size ; ++i){
                    m_texture_names[i] = b.popString();
                }
                break;
            case DATA_TYPE.DATA_SOUND_INFOS:
                m_sound_infos = new zenderiaFXSoundInfo[size];
                for(uint i = 0 ; i < size ; ++i){
                    zenderiaFXSoundInfo info = new zenderiaFXSoundInfo();
                    // Each sound info is an int id, a byte type, a byte loop flag, two unread
                    // bytes, four floats and the clip name, read in that order.
                    info.id				= (int)b.popUInt();
                    info.type			= (zenderiaFXSoundInfo.SOUNDTYPE)b.popByte();
                    info.loop			= !(b.popByte()==0);
                    b.Skip(2);
                    info.ratio			= b.popFloat();
                    info.volume			= b.popFloat();
                    info.distance_min	= b.popFloat();
                    info.distance_max	= b.popFloat();
                    info.clip_name		= b.popString();
                    // 2D sounds have their distance range forced to float.MaxValue whatever the
                    // file holds.
                    if(info.type==zenderiaFXSoundInfo.SOUNDTYPE.ST_2D){
                        info.distance_min = float.MaxValue;
                        info.distance_max = float.MaxValue;
                    }
                    m_sound_infos[i] = info;
                }
                break;
            case DATA_TYPE.END:
                return;
            default:
                zenderiaFXManager.LogError("Binary Error:ParseData:"+BinaryName+":"+b.GetCur()+":"+m_script);
                return;
            }
        }
    }

    //--------
    private object[] ParseChildObjects(zenderiaMemReader r)
    {
        // The stored count is doubled before reading, so 2 yields 4 entries. Each entry has a
        // ushort type and a ushort id; the id is used only by nested particles, which recurse
        // through ParseParticle2. Zero returns null, and an unknown type returns null, dropping
        // entries already read.
        uint num = r.popUInt();
        if(0==num){
            return null;
        }
        num = num<<1;
        object[] o = new object[num];
        for(uint i=0;i<num;++i)
        {
            //タイプとサイズ
            DATA_TYPE type = (DATA_TYPE)r.popUShort();
            ushort ptcl_id = r.popUShort();

            switch(type)
            {
            case DATA_TYPE.OBJECT_P2CHILD:
                o[i] = new zenderiaFXParticle2ChildParam(r);
                break;
            case DATA_TYPE.OBJECT_PARTICLE2:
                o[i] = ParseParticle2(r,ptcl_id);
                break;
            case DATA_TYPE.OBJECT_TRAIL:
                o[i] = new zenderiaFXTrail(r,null);
                break;
            default:
                return null;
            }
        }

        return o;
    }

    private zenderiaFXObject ParseParticle2(zenderiaMemReader r,int ptcl_id)
    {
        // The child list is read before O is called, so the reader has passed the whole child
        // block by the time the object is built.
        object[] childs = ParseChildObjects(r);
        return O(ptcl_id,childs);
    }

    //--------
    virtual protected zenderiaFXObject O(int i,object[] o)
    {
        // Returns null here, so a particle built through this path stays null unless an override
        // supplies it.
        return null;
    }
};

} // namespace
