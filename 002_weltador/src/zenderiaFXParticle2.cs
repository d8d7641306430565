/*
 * Runs one particle emitter and turns its live particles into a single quad mesh. The constructor
 * that takes a zenderiaMemReader reads the parameter block and any nested child effects; Init then
 * sizes the particle pool and the mesh, and this must happen before the first Update. Each Update
 * advances the emitter, which may emit batches of particles into pooled 16-slot blocks, and then
 * calls _AddPkt; _AddPkt ages every live particle, evaluates its curves, writes its quad, and
 * drives any child effects attached to it. Draw uploads the arrays and submits the mesh.
 * CreateChild makes lightweight copies that write their quads into the shared mesh of a child
 * sample.
 */
using UnityEngine;

using System.Collections.Generic;

namespace weltador {
	/// <summary>
	/// 2世代目のパーティクル
	/// </summary>
	public class zenderiaFXParticle2 : zenderiaFXParticle2Base {
		/// <summary>
		/// Values fixed once per emission batch in UpdateEmitter and shared by every Emit call in
		/// that batch. These are the area size and angle range, the overshoot of the emit timer,
		/// and the emitter frame and ratio at which the curves are sampled.
		/// </summary>
		private class EmitParam {
			public Vector3	area_size;
			public float	rot_s;
			public float	rot_e;
			/// <summary>
			/// How far the emit timer had run past zero when this batch fired. Emit drops any
			/// particle whose life is shorter than this. Otherwise it stores the value as a
			/// negative particle frame, so the particle starts already aged by that amount.
			/// </summary>
			public float	elapsed_frame; //!< 経過フレーム
			public float	now_frame; //!< エミッターのフレーム
			public float	ratio; //!< emitの割合
		}

		/// <summary>
		/// Parameter block for the emitter. Init reads its fields in a fixed order straight from
		/// the reader, so any field added or moved must match the binary stream byte for byte.
		/// </summary>
		private class Param {
			public enum AM {
				CLAMP = 0,
				REPEAT = 1,
				MIRROR = 2,

				MAX_AM
			}

			public enum AREA {
				POINT = 0,	// 点
				RECT,		// 矩形
				CIRCLE,		// 円
				SPHERE,		// 球
				BOX,		// 直方体
				PILLAR,		// 円柱
				MESH,		// メッシュ
				
				MAX_AREA,
			}

			/// <summary>
			/// InitRender turns the mode into two flags. L1D2S and L2D1S set the first priority to
			/// 1, L2D1 and L2D1S set the second priority to 1, and NONE skips two-colour setup.
			/// </summary>
			public enum C2 {
				NONE = 0,
				L1D2,			// 寿命の1/2で２色目に
				L2D1,			// 寿命の1/2で１色目に
				L1D2S,			// 寿命の1/2でスムーズに２色目に
				L2D1S,			// 寿命の1/2でスムーズに１色目に
			}

			/// <summary>
			/// Chooses the starting direction in Emit. PARAM uses the precomputed m_dir_vec,
			/// RADIATE uses the normalised spawn position, NORMAL uses the vector the area shape
			/// produced, and DIR_INIT_ROT_Y uses the up axis of the initial rotation.
			/// </summary>
			public enum DIR {
				PARAM = 0,
				RADIATE,
				NORMAL,
				DIR_INIT_ROT_Y,

				MAX_DIR
			}

			/// <summary>
			/// Chooses how _AddPkt builds each quad's right and up vectors. BILLBOARD_MOVEDIR also
			/// reserves six extra work floats per particle to remember the last position and the
			/// last movement direction.
			/// </summary>
			public enum DM {
				NORMAL = 0,												// 平面
				BILLBOARD,												// ビルボード
				BILLBOARD_MOVEDIR,										// 移動方向をＺとするビルボード
				BILLBOARD_YAXIS,										// Ｙ軸回転ビルボード

				MAX_DM
			}

			/// <summary>
			/// RAND_PLAY hashes the advancing frame index, so the chosen cell jumps around as the
			/// particle ages. RAND_SEL always hashes index 0, so each slot keeps one random cell
			/// for its whole life.
			/// </summary>
			public enum TA {	// テクスチャアニメの種類
				NONE = 0,		// アニメなし
				NORMAL_PLAY,	// 標準再生
				RAND_PLAY,		// ランダム再生
				RAND_SEL,		// ランダム一致

				MAX_TA
			}

			/// <summary>
			/// RAND_REVERSE is resolved per particle in _AddPkt. Bit 1 of the particle's unique
			/// value flips U, and bit 2 flips V.
			/// </summary>
			public enum UM {
				NORMAL = 0,
				REVERSE,
				RAND_REVERSE,

				MAX_UM
			}

			/// <summary>
			/// Bit set tested against the FLAG_* constants of the outer class.
			/// </summary>
			public uint		flags;
			/// <summary>
			/// Emitter time to simulate ahead, spread over the first skip_calc_frame real frames.
			/// Example: skip_frame 60 and skip_calc_frame 2 give 30 simulated frames per real frame
			/// until frame 2, then one per frame.
			/// </summary>
			public float	skip_frame;
			public float	skip_calc_frame;

			/// <summary>
			/// Used as a power of two: InitRender passes 1 &lt;&lt; color_mag, so 2 becomes 4.
			/// </summary>
			public byte		color_mag;
			public C2		col2_mode;
			public Vector3	color2;

			public UM		uv_mode_u;
			public UM		uv_mode_v;
			public AM		addr_mode_u;
			public AM		addr_mode_v;

			public float	uv_rate_u;
			public float	uv_rate_v;

			public DM		draw_mode;
			public Vector2	pivot; // 板ポリのピボット

			public TA		ta_type;	// テクスチャアニメの種類

			public byte		ta_div_u;	// TAの分割数
			public byte		ta_div_v;

			public byte		ta_top;
			public byte		ta_num; // TAの個数
			/// <summary>
			/// Frames per texture-animation cycle. A value of 0 plays the cells once across the
			/// particle's life.
			/// </summary>
			public uint		ta_loop; // TAのループ時間

			public DIR		dir;		// 発射方向属性
			public Vector3	dir_rot;	// 発射方向
			public float	dir_rand;	// 発射方向ランダム

			/// <summary>
			/// Maximum number of emission batches, where 0 means no limit. Batches whose count
			/// rounds down to zero still count toward it.
			/// </summary>
			public int		emit_count; // 発射回数
		
			public AREA	area_type;
			/// <summary>
			/// Each curve below is read by its own constructor in this order. InitBase and _AddPkt
			/// later depend on the work sizes these curves report.
			/// </summary>
			public zenderiaFX4KeyAnimValue.Param area_param;	// エリアパラメータ
			public zenderiaFX4KeyAnimValue.Param pos_rnd;	// 発射位置乱数
			public zenderiaFX4KeyAnimValue.Param emit_num;	// 発射数
			public zenderiaFX4KeyAnimValue.Param emit_span;	// 発射周期
			public zenderiaFX4KeyAnimValue.Param life;		// 寿命
			public zenderiaFX4KeyAnimValue.Param init_speed;	// 初期速度
			public zenderiaFX4KeyAnimValue.Param init_rot;	// 初期角度
			public zenderiaFX4KeyAnimValue.Param init_scale;	// 初期サイズ
			public zenderiaFX4KeyAnimValue.Param speed_rate;	// 速度割合
			public zenderiaFX4KeyAnimValue.Param rot;		// 角度
			public zenderiaFX4KeyAnimValue.Param scale;		// スケール
			public zenderiaFX4KeyAnimValue.Param color;		// 色
			public zenderiaFX4KeyAnimValue.Param alpha;		// アルファ
			public zenderiaFX4KeyAnimValue.Param uv_move;	// UV移動開始位置 0..1
			public zenderiaFX4KeyAnimValue.Param uv_rot;		// UV回転 -0.5..0.5

			/// <summary>
			/// Upper bound for this emitter's particles. InitPtclBlocks rounds it up to whole
			/// 16-slot blocks.
			/// </summary>
			public uint max_ptcl_num; // エミッター単体の最大数
			public zenderiaFXParticleForceBase[] forces; // 力場

			// ------------------------------------------
			// 構築
			public Param( zenderiaMemReader r ) {
				Init( r );
			}

			/// <summary>
			/// Reads the header scalars and byte enums first, then skips the padding after
			/// color_mag, then reads the fifteen curve blocks, then the particle cap, then a list
			/// of force fields prefixed by its count.
			/// </summary>
			public void Init( zenderiaMemReader r ) {
				//!< フラグ
				flags = r.popUInt();

				skip_frame = r.popFloat();
				skip_calc_frame = r.popFloat();

				uv_rate_u = r.popFloat();
				uv_rate_v = r.popFloat();

				// ピボット
				pivot.x = r.popFloat();
				pivot.y = r.popFloat();

				// 発射方向
				dir_rot.x = r.popFloat();
				dir_rot.y = r.popFloat();
				dir_rot.z = r.popFloat();

				// 発射方向ランダム
				dir_rand = r.popFloat();

				uv_mode_u = (UM)r.popByte();
				uv_mode_v = (UM)r.popByte();
				addr_mode_u = (AM)r.popByte();
				addr_mode_v = (AM)r.popByte();

				draw_mode = (DM)r.popByte();
				dir = (DIR)r.popByte();
				area_type = (AREA)r.popByte();

				// TAの個数
				ta_num = r.popByte();

				// テクスチャアニメの種類
				ta_type = (TA)r.popByte();

				// TAの分割数
				ta_div_u = r.popByte();
				ta_div_v = r.popByte();

				// TAの開始位置
				ta_top = r.popByte();

				// TAのループ時間
				ta_loop = r.popUInt();

				// 発生回数
				emit_count = r.popInt();

				// ２色目
				color2.x = r.popFloat();
				// The three floats are the second colour's RGB. It is used only when col2_mode is
				// not NONE.
				color2.y = r.popFloat();
				color2.z = r.popFloat();
				col2_mode = (C2)r.popByte();
				color_mag = r.popByte();

				// align
				r.Skip( 14 );

				// エリアパラメータ
				area_param = new zenderiaFX4KeyAnimValue.Param( r );

				// 発射位置
				pos_rnd = new zenderiaFX4KeyAnimValue.Param( r );

				// 発射数
				emit_num = new zenderiaFX4KeyAnimValue.Param( r );

				// 発射周期
				emit_span = new zenderiaFX4KeyAnimValue.Param( r );

				// 寿命
				life = new zenderiaFX4KeyAnimValue.Param( r) ;

				// 初期速度
				init_speed = new zenderiaFX4KeyAnimValue.Param( r );

				// 初期角度
				init_rot = new zenderiaFX4KeyAnimValue.Param( r );

				// 初期スケール
				init_scale = new zenderiaFX4KeyAnimValue.Param( r );

				// 速度割合
				speed_rate = new zenderiaFX4KeyAnimValue.Param( r );

				// 角度
				rot = new zenderiaFX4KeyAnimValue.Param( r );

				// スケール
				scale = new zenderiaFX4KeyAnimValue.Param( r );

				// 色RGB
				color = new zenderiaFX4KeyAnimValue.Param( r );

				// 色A
				alpha = new zenderiaFX4KeyAnimValue.Param( r );

				// UV移動
				uv_move = new zenderiaFX4KeyAnimValue.Param( r );

				// UV回転
				uv_rot = new zenderiaFX4KeyAnimValue.Param( r );

				// 最大数
				max_ptcl_num = r.popUInt();

				// 力場
				uint forces_num = r.popUInt();
				// The array is sized from the count read just before it, and each entry is built
				// by zenderiaFXParticleForceBase.Create from the same reader.
				forces = new zenderiaFXParticleForceBase[forces_num];
				for ( uint i = 0; i < forces_num; ++i ) {
					forces[i] = zenderiaFXParticleForceBase.Create( r );
				}

				// UpdateEmitter divides by skip_calc_frame while skipping. Raising it to at least
				// 1 keeps that division finite; with 0 the first ratio would be now_frame / 0.
				if ((skip_frame > 0.0f) && (skip_calc_frame < 1.0f)) {
					skip_calc_frame = 1.0f;
				}
			}
		}

		/// <summary>
		/// State of one pooled particle. A slot counts as in use only while life is above zero, and
		/// Reset frees it just by zeroing life. base_pos, base_rot and base_scale capture the
		/// emitter transform at the moment of emission.
		/// </summary>
		private class PtclWork {
			public Vector3		base_pos;		//!< エミッターの位置
			public Quaternion	base_rot;		//!< エミッターの角度
			public Vector3		base_scale;		//!< エミッターのスケール

			public float		life;			//!< 寿命
			public float		inv_life;		//!< 1.0f/寿命
			public float		frame;			//!< 現在粒子フレーム
			public Vector3		speed;			//!< 速度
			public Vector3		pos;			//!< 位置
			public Quaternion	rot;			//!< 角度
			public Vector3		scale;			//!< スケール
			/// <summary>
			/// Random value fixed at emission. Its bits choose the random UV flips.
			/// </summary>
			public uint			unique;			//!< 粒子固有の乱数値
			public float[]		works;
			/// <summary>
			/// One entry per child sample. null means the child has not been created yet, and
			/// INVALID means it was handed to the root's detached list and must not be created
			/// again.
			/// </summary>
			public zenderiaFXObjectBase[] child_objects; //!< 子粒子FXの個別ワーク

			public PtclWork() {}

			/// <summary>
			/// Both AllocPtclWork and the _AddPkt loop decide whether a slot is free by this test
			/// alone.
			/// </summary>
			public bool IsValid() {
				return life > 0.0f;
			}

			public void Reset() {
				life = 0.0f;
			}
		}

		/// <summary>
		/// Fixed group of 16 particle slots. use_count lets AllocPtclWork skip full blocks and lets
		/// _AddPkt stop scanning once it has seen every live slot.
		/// </summary>
		private class PtclWorkBlock {
			public uint use_count; //!< 使用数
			public PtclWork[] ptcls = new PtclWork[16];

			public PtclWorkBlock() {}
		}

		// パーティクルのフラグ
		private const uint FLAG_KEEP_POSITION		= 1u;
		/// <summary>
		/// KEEP_POSITION, KEEP_ROTATE and KEEP_SCALE make live particles follow the emitter's
		/// current transform instead of the one captured at emission. MIRROR_ROT negates the
		/// rotation curve on odd slots, and AREA_BORDER emits on edges or surfaces instead of
		/// inside the area. The two draw flags control child drawing order and whether the parent
		/// mesh is hidden.
		/// </summary>
		private const uint FLAG_KEEP_ROTATE			= 2u;
		private const uint FLAG_KEEP_SCALE			= 4u;
		private const uint FLAG_MIRROR_ROT			= 8u;
		private const uint FLAG_AREA_BORDER			= 16u;
		private const uint FLAG_PRE_DRAW_CHILD		= 64u;
		private const uint FLAG_NO_DRAW_FOR_CHILD	= 128u;

		// 子パーティクルのフラグ
		private const uint CHILD_FLAG_KEEP_COLOR		= 1u;
		/// <summary>
		/// KEEP_COLOR and KEEP_ALPHA copy the particle's clamped colour into each child's plug.
		/// INHERIT_ROTATE and INHERIT_SCALE pass on its rotation and scale, and INHERIT_SCALE also
		/// picks which scale the child's emitter and forces use.
		/// </summary>
		private const uint CHILD_FLAG_KEEP_ALPHA		= 2u;
		private const uint CHILD_FLAG_INHERIT_ROTATE	= 4u;
		private const uint CHILD_FLAG_INHERIT_SCALE		= 8u;

		// 力場のフラグ
		private const uint FORCE_FLAG_ENABLE = 1u;

		// データタグ
		private const uint TAG_PARTICLE_FX2	= 12200u;
		/// <summary>
		/// During loading, every child entry is preceded by TAG_P2CHILD, followed by a tag that
		/// selects a nested particle (TAG_PARTICLE_FX2) or a trail (TAG_TRAIL_FX).
		/// </summary>
		private const uint TAG_P2CHILD		= 12210u;
		private const uint TAG_TRAIL_FX		= 12300u;

		/// <summary>
		/// ResetEmitter reseeds this generator from m_rand_seed, so after a reset the emitter draws
		/// the same random sequence again.
		/// </summary>
		private zenderiaXorShift	m_rand_gen; //!< 汎用乱数ジェネレーター
		private uint		m_rand_seed;
		/// <summary>
		/// Fixed random offset mixed into the texture-animation hash, so separate instances with
		/// the same data pick different cells.
		/// </summary>
		private uint		m_rand_unique;

		/// <summary>
		/// Single shared evaluator used for every curve lookup in this class.
		/// </summary>
		private zenderiaFX4KeyAnimValue	m_calc = new zenderiaFX4KeyAnimValue();

		private List<PtclWorkBlock> m_works; //!< 粒子ワークブロック
		private Param				m_param; //!< パラメータ
		private float				m_update_frame;
		/// <summary>
		/// The step recorded by UpdateEmitter for _AddPkt to consume. _AddPkt zeroes it afterwards,
		/// so a second pass without a new update only redraws.
		/// </summary>
		private float				m_elapsed_frame;

		private uint				m_param_work_size;
		/// <summary>
		/// Number of floats in every particle's works array. Emit's InitWork calls and _AddPkt's
		/// reads must fill exactly this many, in the same order.
		/// </summary>
		private uint				m_work_size; //!< 作業用ワークのフロート数
		/// <summary>
		/// The rotation curve's work starts right after the speed_rate floats. _AddPkt jumps here
		/// after the speed step and reads rot, scale, color, alpha, uv_move and uv_rot in sequence.
		/// </summary>
		private int					m_rot_work_offset; //!< 角度が始まるワークのオフセット

		private Vector3				m_dir_vec; //!< 発射方向属性がPARAMの時の発射方向ベクトル

		private float				m_ta_w; //!< テクスチャアニメの幅個別サイズ
		private float				m_ta_h; //!< テクスチャアニメの高さ個別サイズ
		private byte				m_ta_num; //!< テクスチャアニメの個数
		private byte				m_ta_div_u; //!< テクスチャアニメの幅分割数

		/// <summary>
		/// When a UV curve is all zero, no work floats are reserved for it and it is never
		/// evaluated. InitBase, Emit and _AddPkt must all test these same two flags.
		/// </summary>
		private bool				m_is_uv_move; //!< UV移動が動くパーティクルであるか
		private bool				m_is_uv_rot;  //!< UV回転が動くパーティクルであるか

		/// <summary>
		/// True only after a time step. It gates the movement-direction update for
		/// BILLBOARD_MOVEDIR quads.
		/// </summary>
		private bool				m_update_render;

		/// <summary>
		/// 子パーティクル生成用のコンストラクタ。
		/// </summary>
		public zenderiaFXParticle2() {
			// 汎用乱数ジェネレーター
			m_rand_gen = m_rand;
			// Used by CreateChild, which fills in the remaining fields by copying them from the
			// sample. Only the generator and the two random values are set here.
			m_rand_seed = (uint)Random.Range(0.0f,(float)uint.MaxValue);
			m_rand_unique = (uint)Random.Range(0.0f,(float)uint.MaxValue);
		}

		/// <summary>
		/// Loads one emitter from the stream: resource id, then the Param block, then the child
		/// list. A null work means this is a top-level emitter; otherwise it is itself a child
		/// sample of work.root.
		/// </summary>
		public zenderiaFXParticle2( zenderiaMemReader r,zenderiaFXParticle2ChildWork work ) {
			m_p2child_work = work;

			int res_id = (int)r.popUInt();

			SetResID( res_id );

			m_param = new Param( r );
			
			// 汎用乱数ジェネレーター
			m_rand_gen = m_rand;
			m_rand_seed = (uint)Random.Range(0.0f,(float)uint.MaxValue);
			m_rand_unique = (uint)Random.Range(0.0f,(float)uint.MaxValue);

			//!< 子FX
			uint num = r.popUInt();
			if (0 < num) {
				m_child_samples = new zenderiaFXObject[num];

				zenderiaFXParticle2Base root;
				// Only the top-level emitter owns m_child_objs. Every nested level passes its root
				// down, so all detached children at any depth are collected in one list.
				if (work == null) {
					root = this;
					m_child_objs = new LinkedList<zenderiaFXObject>();
				} else {
					root = work.root;
				}

				for (uint i = 0; i < num; ++i) {
					uint tag = r.popUInt();
					// On an unexpected tag the error is logged and the constructor returns at
					// once, so nothing after that point in the stream is read.
					if (tag != TAG_P2CHILD) {
						zenderiaFXManager.LogError( "tag != zenderiaFXBinary.DATA_TYPE.OBJECT_P2CHILD" );
						return;
					}

					zenderiaFXParticle2ChildWork c = new zenderiaFXParticle2ChildWork( r, root );

					tag = r.popUInt();
					if (tag == TAG_PARTICLE_FX2) {
						// Recursive load. The nested emitter receives c as its child work, which
						// marks it as a sample and not a top-level emitter.
						c.sample = new zenderiaFXParticle2( r, c );
					} else if (tag == TAG_TRAIL_FX) {
						c.sample = new zenderiaFXTrail( r, c );
					} else {
						zenderiaFXManager.LogError( "tag = ???" );
						return;
					}

					m_child_samples[i] = c.sample;
				}
			}
		}

		/// <summary>
		/// Draw uses this to decide whether children are drawn before the parent mesh.
		/// </summary>
		protected override bool GetDrawChildBeforeFlag() {
			return ((m_param.flags & FLAG_PRE_DRAW_CHILD) != 0);
		}

		protected override bool GetNoDrawForChildFlag() {
			return ((m_param.flags & FLAG_NO_DRAW_FOR_CHILD) != 0);
		}

		// ------------------------------------------
		// 初期化

		public override void Init()
		{
			// Order matters. InitBase computes m_work_size, which AddPtclWorkBlock needs for each
			// slot's works array. InitRender then sizes the mesh to the pool's quad count. Finally
			// the child samples are sized from this emitter's maximum particle count.
			InitBase();
			InitRender( InitPtclBlocks() );

			if (m_child_samples != null) {
				InitSamples( m_child_samples, (int)GetMaxPtclNum() );
			}
		}

		// ------------------------------------------
		// 基本部分の初期化のみを行う。
		void InitBase(){
			// Derives everything that does not depend on the mesh. InitChildSample reuses it for
			// child samples, which render into a shared mesh.
			m_max_ptcl_num = m_param.max_ptcl_num;

			// スキップ初期化
			m_is_skip_calc_now = (m_param.skip_frame > 0.0f);

			// IsZero decides whether the UV curves take part at all. This has to be settled before
			// the work size below is summed.
			m_is_uv_move = !m_param.uv_move.IsZero();
			m_is_uv_rot = !m_param.uv_rot.IsZero();

			// Adds up the work floats that each curve reports. Example: if speed_rate, rot, scale,
			// color and alpha reported 1, 3, 3, 3 and 1, and the draw mode is BILLBOARD_MOVEDIR,
			// the total is 11 + 6 = 17.
			m_param_work_size = 0;
			m_param_work_size += m_param.speed_rate.GetWorkCount();
			m_param_work_size += m_param.rot.GetWorkCount();
			m_param_work_size += m_param.scale.GetWorkCount();
			m_param_work_size += m_param.color.GetWorkCount();
			m_param_work_size += m_param.alpha.GetWorkCount();
			if (m_is_uv_move) {
				m_param_work_size += m_param.uv_move.GetWorkCount();
			}
			if (m_is_uv_rot) {
				m_param_work_size += m_param.uv_rot.GetWorkCount();
			}
			// Six floats: the last recorded position and the last movement direction, in that
			// order.
			if (m_param.draw_mode == Param.DM.BILLBOARD_MOVEDIR) {
				// 移動方向ビルボード用の位置と方向
				m_param_work_size += 6;
			}

			m_work_size = m_param_work_size;
			m_rot_work_offset = (int)m_param.speed_rate.GetWorkCount();

			// 発射方向がPARAMだった場合の指定方向
			zenderiaMatrix3x3 mtx = new zenderiaMatrix3x3();
			mtx.FromZXY( m_param.dir_rot.z,m_param.dir_rot.x,m_param.dir_rot.y );
			mtx.Up( out m_dir_vec );

			// 初期化
			ResetEmitter();
		}

		/// <summary>
		/// 粒子ワークブロックの初期化
		/// </summary>
		/// <returns>描画に使う四角形の数</returns>
		uint InitPtclBlocks(){
			// 粒子ブロックの数を作成。16個単位で切り上げる。
			uint num = (m_param.max_ptcl_num + 16 - 1) / 16;

			// 1000ブロックを越えないようにクリップ。
			if (num > 1000) {
				// The pool holds ceil(max_ptcl_num / 16) blocks, capped at 1000 blocks (16000
				// slots). Example: 40 particles give (40 + 15) / 16 = 3 blocks and 48 quads.
				num = 1000;
			}

			// Blocks are allocated only on the first call. Later calls just return the quad count
			// and leave the existing pool as it is.
			if (m_works == null) {
				m_works = new List<PtclWorkBlock>();
				for (uint i = 0; i < num; ++i) {
					AddPtclWorkBlock();
				}
			}

			// 作られる四角形の数
			return num * 16;
		}

		/// <summary>
		/// レンダリング部の初期化
		/// </summary>
		void InitRender( uint create_poly_num ) {
			// With zero quads, neither the mesh nor the texture-animation fields are set up.
			if (create_poly_num > 0){
				// 色設定
				if (m_param.col2_mode != Param.C2.NONE) {
					// The smooth modes put 1 in the colour's alpha channel as the first priority.
					// The modes that end on the first colour give a second priority of 1.
					float priority_1st = (m_param.col2_mode == Param.C2.L1D2S || m_param.col2_mode == Param.C2.L2D1S) ? 1.0f : 0.0f;
					float priority_2nd = (m_param.col2_mode == Param.C2.L2D1 || m_param.col2_mode == Param.C2.L2D1S) ? 1.0f : 0.0f;
					SetTwoColors( new Color( m_param.color2.x,m_param.color2.y, m_param.color2.z,priority_1st ),priority_2nd,1 << m_param.color_mag );
				}

				// UV
				Vector2[] init_uvs = {
					new Vector2(0,0),
					new Vector2(1,0),
					new Vector2(0,1),
					new Vector2(1,1),
				};

				// Every quad starts white with full 0..1 UVs. _AddPkt overwrites both for every
				// live particle.
				InitMesh( (int)create_poly_num, Color.white, init_uvs );

				// Works out the number of animation cells and the size of one cell in UV space.
				if (m_param.ta_type != Param.TA.NONE) {
					// テクスチャアニメの個数と１個あたりの横と縦のUV値
					if (m_param.ta_num > 0) {
						// An explicit count wins. Otherwise the grid size is used, for example 4 ×
						// 2 gives 8 cells, and a missing grid gives 1.
						m_ta_num = m_param.ta_num;
					} else {
						if (m_param.ta_div_u > 0 && m_param.ta_div_v > 0) {
							m_ta_num = (byte)(m_param.ta_div_u * m_param.ta_div_v);
						} else {
							m_ta_num = 1;
						}
					}

					// Cell size is the used UV range divided by the grid. Example: uv_rate_u 1
					// with ta_div_u 4 gives 0.25.
					m_ta_w = m_param.uv_rate_u;
					m_ta_h = m_param.uv_rate_v;
					// m_ta_div_u stays at least 1, so the column (idx % m_ta_div_u) and row (idx /
					// m_ta_div_u) in _AddPkt never divide by zero.
					if (m_param.ta_div_u > 1) {
						m_ta_w /= m_param.ta_div_u;
						m_ta_div_u = m_param.ta_div_u;
					} else {
						m_ta_div_u = 1;
					}

					if (m_param.ta_div_v > 1) {
						m_ta_h /= m_param.ta_div_v;
					}

				} else {
					// With texture animation off, every animation field is zeroed. _AddPkt does
					// not read them in that case.
					m_ta_w = m_ta_h = 0; //!< テクスチャアニメの個別サイズ
					m_ta_num = 0; //!< テクスチャアニメの個数
					m_ta_div_u = 0; //!< テクスチャアニメの幅分割数
				}
			}
		}

		/// <summary>
		/// 粒子ワークブロックを追加する。
		/// </summary>
		private void AddPtclWorkBlock() {
			// Needs m_work_size and m_child_samples already set. CreateChild copies both before it
			// calls InitPtclBlocks.
			var block = new PtclWorkBlock();

			int num;
			// Child slots are allocated only when child samples exist. Everywhere else a null
			// child_objects means "no children".
			if (m_child_samples != null) {
				num = m_child_samples.Length;
			} else {
				num = 0;
			}

			uint work_size = m_work_size;
			for (int i = 0,block_len = block.ptcls.Length;i < block_len;++i) {
				block.ptcls[i] = new PtclWork();
				// Each slot gets its own works buffer for the per-particle curve state.
				block.ptcls[i].works = new float[work_size];

				if (num > 0) {
					block.ptcls[i].child_objects = new zenderiaFXObjectBase[num];
				}
			}

			// リセット
			ClearPtclWorkBlock( block );

			m_works.Add( block );
		}

		// ------------------------------------------
		// 粒子ワークブロックをクリア
		void ClearPtclWorkBlock( PtclWorkBlock block ) {
			// Marks every slot free and forgets its child objects. The children themselves are not
			// passed to FreeChild here.
			block.use_count = 0;

			for (int i = 0,i_len = block.ptcls.Length;i < i_len;++i) {
				PtclWork work = block.ptcls[i];
				work.Reset();

				if (work.child_objects != null) {
					for (int j = 0,j_len = work.child_objects.Length;j < j_len;++j) {
						work.child_objects[j] = null;
					}
				}
			}
		}

		/// <summary>
		/// 粒子ワークを１つ確保する。
		/// </summary>
		private PtclWork AllocPtclWork() {
			// 使用数が16個に満たないブロックには未使用の粒子ワークが存在する
			foreach( var block in m_works ) {
				// First-fit search. A block whose use_count is below 16 has at least one slot that
				// is not valid.
				if ( block.use_count < 16 ) {
					for (int i = 0,i_len = block.ptcls.Length;i < i_len;++i) {
						PtclWork ptcl_work = block.ptcls[i];

						if ( !ptcl_work.IsValid() ) {
							++block.use_count;
							++m_active_num;
							
							return ptcl_work;
						}
					}
				}
			}

			// Every block is full; the pool never grows here. Emit simply drops the particle.
			return null; //!< 空きが無い
		}
		
		/// <summary>
		/// 粒子ワークを解放する。
		/// </summary>
		private void FreePtclWork( PtclWorkBlock block,PtclWork ptcl ) {
			// Child objects are released before the slot is reset. The caller must pass the block
			// that owns ptcl, because that block's use_count is decremented.
			if (ptcl.child_objects != null) {
				FreeChild( ptcl.child_objects );
			}

			ptcl.Reset();
			--block.use_count;
			--m_active_num;
		}

		/// <summary>
		/// リセット
		/// </summary>
		void ResetEmitter() {
			// A zero timer means the first update with a positive step drives it negative at once,
			// so the emitter fires immediately.
			m_emit_frame = 0.0f;

			m_update_frame = -1.0f;
			// 粒子完全死滅
			m_active_num = 0;
			m_looped = false;

			// 乱数シードを初期化
			m_rand_gen.SetSeed( m_rand_seed );

			// On the first Init, m_works is still null because InitBase runs before
			// InitPtclBlocks.
			if (m_works != null) {
				foreach( var block in m_works ) {
					ClearPtclWorkBlock( block );
				}
			}
		}

		/// <summary>
		/// エミッターの更新
		/// </summary>
		void UpdateEmitter( float elapsed_frame,float cur_frame,bool enable_skip ) {
			// Chooses the time base, lets skipping re-enter itself with a remapped step, moves the
			// emitter through the force fields, then runs the emit timer.
			float start;
			float end;
			float now_frame;
			bool  loop;

			bool enable;

			// A top-level emitter takes its start, end, loop and enable state from m_plug.
			if (m_p2child_plug == null) {
				// 通常パーティクル
				start = m_plug.start;
				end = m_plug.end;
				now_frame = cur_frame - start;

				loop = m_plug.IsLoop();
				enable = m_plug.IsEnable( cur_frame );
			} else {
				// 子供パーティクル
				end = m_p2child_plug.end;
				// A child counts from 0 up to its plug's end, which CreateChild sets to the parent
				// particle's life. It never loops and stays enabled while cur_frame ≤ end.
				start = 0;
				now_frame = cur_frame;

				loop = false;

				enable = (cur_frame <= end);
			}

			// The recursive call passes false, so the remapping happens only once per update.
			if ( enable_skip ){
				// 更新フレームの記録
				m_update_frame = cur_frame;

				// m_looped is reset to false in ResetEmitter and in CreateChild; this class never
				// sets it true.
				if (!m_looped) {
					// Remaps the real span [now_frame − elapsed_frame, now_frame] into simulated
					// time and recurses with the difference. Example: skip 60 over 2 frames, step
					// 1. Frame 1 maps 0 to 0 and 1 to 30, a step of 30. Frame 2 maps 30 to 60,
					// another 30. Frame 3 maps 60 to 61, a step of 1.
					if (enable && elapsed_frame > 0.0f && m_param.skip_frame > 0.0f) {
						// 過去の粒子初期化スキップを更新しているのでスキップ分の移動更新
						float old_overs = now_frame - elapsed_frame; //!< ループを超えていたら超えたフレーム数、超えてなければマイナス
						// A negative start, meaning the step began before the emitter did, is left
						// as it is.
						if (old_overs >= 0) {
							if ( old_overs < m_param.skip_calc_frame ) {
								old_overs = m_param.skip_frame * (old_overs / m_param.skip_calc_frame);
							} else {
								old_overs = old_overs - m_param.skip_calc_frame + m_param.skip_frame;
							}
						}

						// Before the end of the catch-up period, simulated time grows skip_frame /
						// skip_calc_frame times faster. After it, simulated time runs at normal
						// speed, offset by skip_frame − skip_calc_frame.
						float now_overs;
						if (now_frame < m_param.skip_calc_frame) {
							now_overs = m_param.skip_frame * (now_frame / m_param.skip_calc_frame);
						} else {
							// Clearing this flag ends the catch-up period. Draw hides the mesh
							// until this happens.
							m_is_skip_calc_now = false;
							now_overs = now_frame - m_param.skip_calc_frame + m_param.skip_frame;
						}

						// Re-enters with the remapped step and the matching absolute frame; the
						// normal path below then does all the work.
						UpdateEmitter( now_overs - old_overs, start + now_overs, false );

						return;
					}
				}
			}

			// 力場によるエミッター移動
			if (m_param.forces != null) {
				// Collects the emitter's world transform, or the child plug's transform, and
				// passes it through each force's Update in array order.
				zenderiaFXParticleForceBase.UpdateParam param = new zenderiaFXParticleForceBase.UpdateParam();

				if (m_p2child_plug == null) {
					param.pos = m_plug.transform.position;
					param.rot = m_plug.transform.rotation;
					param.scale = m_plug.transform.lossyScale;
					param.fx_pos = m_plug.GetFx().transform.position;
				} else {
					param.pos = m_p2child_plug.pos;
					param.rot = m_p2child_plug.rot;
					param.fx_pos = m_p2child_work.root.m_plug.GetFx().transform.position;
					if ((m_p2child_work.param.flags & CHILD_FLAG_INHERIT_SCALE) != 0) {
						param.scale = m_p2child_plug.scale;
					} else {
						param.scale = m_p2child_work.root.m_plug.transform.lossyScale;
					}
				}

				// Every force in the array gets Update here. The enable flag is checked only
				// later, when forces are applied to particles.
				for (int i = 0,len = m_param.forces.Length;i < len;++i) {
					m_param.forces[i].Update( ref param );
				}
			}

			// エミッター更新
			if (enable && CanEmit() ) {
				// Emission happens only while the emitter is enabled and CanEmit allows it.
				EmitParam emit_param = new EmitParam();

				float[] anim_out = new float[5];
				// m_emit_frame is a countdown to the next batch. Several batches can fire in one
				// step.
				m_emit_frame -= elapsed_frame;
				if (m_emit_frame <= 0.0f) {
					// The length of one emitter cycle, used both for looping and for the curve
					// ratio.
					float span = end - start;

					// エミッターの位置を更新
					while (m_emit_frame <= 0.0f) {
						// エミッター自体のフレーム
						float frame = loop ? (now_frame % span) : now_frame;

						// Every batch fired in this step samples its curves at the same frame,
						// because now_frame does not change inside the loop.
						float ratio = frame / span;

						float count;
						// Batch size comes from the emit_num curve at this point of the cycle.
						m_calc.GetValue(out count, m_param.emit_num, ratio, frame, m_rand_gen);

						// m_emit_count goes up once per batch that passes this limit check, even
						// when the count rounds down to zero.
						if (m_param.emit_count == 0 || m_emit_count < m_param.emit_count) {
							++m_emit_count;
							// The count is truncated, so 2.7 emits 2 particles.
							int c = (int)(count + float.Epsilon);
							if (c > 0) {
								// Five outputs are read: the area's half-size on x, y and z, then
								// the start and end angles for the circular shapes.
								m_calc.GetValue(anim_out, m_param.area_param, ratio, now_frame, m_rand_gen);
								emit_param.area_size.x = anim_out[0];
								emit_param.area_size.y = anim_out[1];
								emit_param.area_size.z = anim_out[2];
								emit_param.rot_s = anim_out[3];
								emit_param.rot_e = anim_out[4];

								// The timer's overshoot becomes the pre-age of the particles in
								// this batch.
								emit_param.elapsed_frame = -m_emit_frame;
								emit_param.now_frame = frame;
								emit_param.ratio = ratio;

								// All particles in the batch share the same emit_param. Randomness
								// comes only from the generator.
								for (;c > 0;--c) {
									Emit( emit_param );
								}
							}
						}

						float rate;
						// After each batch the timer is pushed back by the emit_span curve.
						// Example: span 4, timer 1, step 6. The timer reaches −5 and fires; +4
						// gives −1 and it fires again; +4 gives 3 and the loop stops.
						m_calc.GetValue( out rate,m_param.emit_span,ratio,frame,m_rand_gen );
						// A non-positive span ends this step's loop with the timer still ≤ 0, so
						// the next update enters the loop again at once.
						if (rate <= 0) { //!< 発射されなくなった。
							break;
						}

						// The span is added to the timer, carrying over any overshoot.
						m_emit_frame += rate;
					}
				}
			}
			
			// _AddPkt advances every live particle by this same step.
			m_elapsed_frame = elapsed_frame;
		}

		/// <summary>
		/// エミッタの位置に粒子を１つ発射する。
		/// </summary>
		private void Emit( EmitParam emit_param ) {
			// 粒子の寿命
			float life;
			// Life is drawn first, so a particle that would already be dead does not take a slot.
			m_calc.GetValue( out life,m_param.life,emit_param.ratio,emit_param.now_frame,m_rand_gen );

			// Example: if the batch overshot by 5 and life is 3, the particle would have expired
			// before this update, so it is skipped.
			if ( emit_param.elapsed_frame > life ) { //!< すでに死んでいる
				return;
			}

			// 確保
			PtclWork ptcl_work = AllocPtclWork();

			// The pool is full, so this particle is lost.
			if (ptcl_work == null) {
				return; //!< これ以上は置けない
			}

			ptcl_work.life = life;
			// _AddPkt turns the particle frame into a 0..1 ratio by multiplying with this.
			ptcl_work.inv_life = 1.0f / life;

			// A negative frame stores time the particle still owes. On its first _AddPkt step the
			// particle advances by that amount instead of the emitter step.
			if (emit_param.elapsed_frame > 0.0f) {
				ptcl_work.frame = -emit_param.elapsed_frame;
			} else {
				ptcl_work.frame = 0.0f;
			}
			
			// エミッターの位置
			if (m_p2child_plug == null) {
				// The emitter transform is captured now. Without the KEEP flags, _AddPkt keeps
				// placing the particle relative to this snapshot even after the emitter moves.
				ptcl_work.base_pos = m_plug.transform.position;
				ptcl_work.base_rot = m_plug.transform.rotation;
				ptcl_work.base_scale = m_plug.transform.lossyScale;
			} else {
				ptcl_work.base_pos = m_p2child_plug.pos;
				ptcl_work.base_rot = m_p2child_plug.rot;
				ptcl_work.base_scale = m_p2child_plug.scale;
			}
			
			// 粒子固有の乱数値
			ptcl_work.unique = m_rand.GetUIntMax();

			// 位置
			Vector3 dir_vec = Vector3.zero;
			// This is a local copy, because the POINT case can change the direction type for this
			// particle only.
			Param.DIR dir_type = m_param.dir;
			// Each shape produces an emitter-local position and a shape direction dir_vec. Scale,
			// rotation and offset are applied later in _AddPkt.
			switch (m_param.area_type) {
			// ************************
			// PointBased
			// ************************
			case Param.AREA.POINT:
				// At a point, RADIATE becomes a random unit vector and switches to NORMAL, so the
				// later direction switch uses dir_vec.
				ptcl_work.pos = Vector3.zero;
				switch (dir_type) {
				case Param.DIR.RADIATE:
					dir_vec.Set( m_rand_gen.GetFloatSymmetry(),m_rand_gen.GetFloatSymmetry(),m_rand_gen.GetFloatSymmetry() );
					dir_vec.Normalize();
					dir_type = Param.DIR.NORMAL;
					break;
				case Param.DIR.NORMAL:
					// NORMAL at a point gives a zero vector. Since the speed is a multiple of this
					// direction, these particles start with no velocity.
					dir_vec = Vector3.zero;
					break;
				}
				break;
			// ************************
			// Rect
			// ************************
			case Param.AREA.RECT:
				// The filled rectangle is uniform in ±area_size and faces +Z. In border mode one
				// of four edges is chosen at random, and dir_vec points out of that edge.
				if ((m_param.flags & FLAG_AREA_BORDER) == 0) {
					// 平面
					ptcl_work.pos.Set( m_rand_gen.GetFloatSymmetry( emit_param.area_size.x ),m_rand_gen.GetFloatSymmetry( emit_param.area_size.y ),0.0f );
					dir_vec.Set( 0,0,1.0f );
				} else {
					// 線
					float pos = m_rand_gen.GetFloatSymmetry();
					// Each value from 0 to 3 selects one edge: +Y, −Y, +X or −X.
					uint seg = m_rand_gen.GetUInt( 4 );
					switch (seg) {
					case 0:
						ptcl_work.pos.Set( pos * emit_param.area_size.x,emit_param.area_size.y,0 );
						dir_vec.Set( 0,1.0f,0.0f );
						break;
					case 1:
						ptcl_work.pos.Set( pos * emit_param.area_size.x,-emit_param.area_size.y,0 );
						dir_vec.Set( 0,-1.0f,0.0f );
						break;
					case 2:
						ptcl_work.pos.Set( emit_param.area_size.x,pos * emit_param.area_size.y,0 );
						dir_vec.Set( 1.0f,0.0f,0.0f );
						break;
					case 3:
						ptcl_work.pos.Set( -emit_param.area_size.x,pos * emit_param.area_size.y,0 );
						dir_vec.Set( -1.0f,0.0f,0.0f );
						break;
					}
				}
				break;
			// ************************
			// Circle
			// ************************
			case Param.AREA.CIRCLE:
				float c;
				float s;
				// The angle is uniform between rot_s and rot_e, so a partial range gives an arc or
				// a sector.
				zenderiaSinCos.Get( m_rand_gen.GetFloat( emit_param.rot_e - emit_param.rot_s ) + emit_param.rot_s, out c, out s );

				if ((m_param.flags & FLAG_AREA_BORDER) == 0) {
					// Taking the square root of a uniform value makes the filled disc evenly
					// dense. Example: a draw of 0.25 gives radius 0.5.
					float rate = zenderiaUtil.FastSqrt( m_rand_gen.GetFloat() );
					ptcl_work.pos.Set( rate * c * emit_param.area_size.x,rate * s * emit_param.area_size.y,0 );
					dir_vec.Set( 0,0,1 );
				} else {
					// Border mode puts the particle on the ellipse and points dir_vec outward
					// along the same angle.
					ptcl_work.pos.Set( c * emit_param.area_size.x,s * emit_param.area_size.y,0 );
					dir_vec.Set( c,s,0.0f );
				}
				break;
			// ************************
			// Sphere
			// ************************
			case Param.AREA.SPHERE:
				float sphere_c;
				float sphere_s;
				// The azimuth comes from the configured angle range, the same way as for CIRCLE.
				zenderiaSinCos.Get( m_rand_gen.GetFloat( emit_param.rot_e - emit_param.rot_s ) + emit_param.rot_s,out sphere_c,out sphere_s );

				if ((m_param.flags & FLAG_AREA_BORDER) == 0) {
					// For the filled sphere, the square root of a uniform value scales the
					// horizontal radius. A separate symmetric draw sets the height.
					float pos_z = m_rand_gen.GetFloat();
					float pos_z_sqrt = zenderiaUtil.FastSqrt( pos_z );
					
					ptcl_work.pos.x = emit_param.area_size.x * pos_z_sqrt * sphere_c;
					ptcl_work.pos.y = emit_param.area_size.y * pos_z_sqrt * sphere_s;

					float tmp;
					float tmp_s;
					zenderiaSinCos.Get( pos_z_sqrt * Mathf.PI * 0.5f,out tmp,out tmp_s );
					// A symmetric draw v is mapped to ±(1 − v²), keeping its sign. Example: v =
					// 0.5 gives 0.75, and v = −0.5 gives −0.75.
					pos_z = m_rand_gen.GetFloatSymmetry();
					// ラジアンで-PI/2から+PI/2になっている値をsin/cosで-1～+1に補正
					if (pos_z >= 0) {
						pos_z = 1.0f - pos_z * pos_z;	// 絶対値sinに
					} else {
						pos_z = -1.0f + pos_z * pos_z;	// 絶対値sinに
					}

					// The height is scaled by area_size.z and by the square root of the second
					// output of the sine/cosine lookup.
					ptcl_work.pos.z =  emit_param.area_size.z * pos_z * zenderiaUtil.FastSqrt( tmp_s );

					// The shape direction is built only for NORMAL; the other direction types
					// ignore dir_vec.
					if (dir_type == Param.DIR.NORMAL) {
						dir_vec.Set( sphere_c * tmp,sphere_s * tmp,pos_z >= 0 ? tmp_s : -tmp_s );
					}
				} else {
					// On the surface, a symmetric draw is turned into an elevation angle. Positive
					// values map through sqrt to the range 0..π/2, and negative values map to the
					// range π/2..π.
					float half_circle_s = m_rand_gen.GetFloatSymmetry();
					if (half_circle_s >= 0) {
						half_circle_s = zenderiaUtil.FastSqrt( half_circle_s ) * Mathf.PI * 0.5f;
					} else {
						half_circle_s = Mathf.PI - zenderiaUtil.FastSqrt(-half_circle_s) * Mathf.PI * 0.5f;
					}

					float tmp;
					float tmp_s;
					zenderiaSinCos.Get( half_circle_s,out tmp,out tmp_s );

					// The unit direction is built first, then scaled per axis to give the position
					// on the ellipsoid surface.
					dir_vec.Set( sphere_c * tmp,sphere_s * tmp,tmp_s );

					ptcl_work.pos.x = emit_param.area_size.x * dir_vec.x;
					ptcl_work.pos.y = emit_param.area_size.y * dir_vec.y;
					ptcl_work.pos.z = emit_param.area_size.z * tmp_s;
				}
				break;
			// ************************
			// Box
			// ************************
			case Param.AREA.BOX:
				// The filled box is uniform in ±area_size on each axis.
				if ((m_param.flags & FLAG_AREA_BORDER) == 0) {
					// 体積
					ptcl_work.pos.Set( m_rand_gen.GetFloatSymmetry( emit_param.area_size.x ),m_rand_gen.GetFloatSymmetry( emit_param.area_size.y ),m_rand_gen.GetFloatSymmetry( emit_param.area_size.z ) );

					// NORMAL points along the axis with the largest absolute coordinate, keeping
					// its sign. Example: (0.2, −0.7, 0.4) gives (0, −1, 0). On a tie, the later
					// axis wins.
					if (dir_type == Param.DIR.NORMAL) {
						Vector3 size = new Vector3( ptcl_work.pos.x >= 0 ? ptcl_work.pos.x : -ptcl_work.pos.x,ptcl_work.pos.y >= 0 ? ptcl_work.pos.y : -ptcl_work.pos.y,ptcl_work.pos.z >= 0 ? ptcl_work.pos.z : -ptcl_work.pos.z );
						if (size.x > size.y) {
							if (size.x > size.z) {
								dir_vec.x = (ptcl_work.pos.x >= 0) ? 1.0f : -1.0f;
								dir_vec.y = dir_vec.z = 0;
							} else {
								dir_vec.z = (ptcl_work.pos.z >= 0) ? 1.0f : -1.0f;
								dir_vec.x = dir_vec.y = 0;
							}
						} else if (size.y > size.z) {
							dir_vec.y = (ptcl_work.pos.y >= 0) ? 1.0f : -1.0f;
							dir_vec.z = dir_vec.x = 0;
						} else {
							dir_vec.z = (ptcl_work.pos.z >= 0) ? 1.0f : -1.0f;
							dir_vec.x = dir_vec.y = 0;
						}
					}
				} else {
					// 面
					float pos_u = m_rand_gen.GetFloatSymmetry();
					// Border mode picks one of six faces, 0 to 5, for +Z, −Z, +Y, −Y, +X and −X,
					// with two free coordinates spread across that face.
					float pos_v = m_rand_gen.GetFloatSymmetry();
					uint seg = m_rand_gen.GetUInt( 6 );
					switch (seg) {
					case 0:
						ptcl_work.pos.Set( pos_u * emit_param.area_size.x,pos_v * emit_param.area_size.y,emit_param.area_size.z );
						dir_vec.Set( 0,0,1 );
						break;
					case 1:
						ptcl_work.pos.Set( pos_u * emit_param.area_size.x,pos_v * emit_param.area_size.y,-emit_param.area_size.z );
						dir_vec.Set( 0,0,-1 );
						break;
					case 2:
						ptcl_work.pos.Set( pos_u * emit_param.area_size.x,emit_param.area_size.y,pos_v * emit_param.area_size.z );
						dir_vec.Set( 0,1,0 );
						break;
					case 3:
						ptcl_work.pos.Set( pos_u * emit_param.area_size.x,-emit_param.area_size.y,pos_v * emit_param.area_size.z );
						dir_vec.Set( 0,-1,0 );
						break;
					case 4:
						ptcl_work.pos.Set( emit_param.area_size.x,pos_u * emit_param.area_size.y,pos_v * emit_param.area_size.z );
						dir_vec.Set( 1,0,0 );
						break;
					case 5:
						ptcl_work.pos.Set( -emit_param.area_size.x,pos_u * emit_param.area_size.y,pos_v * emit_param.area_size.z );
						dir_vec.Set( -1,0,0 );
						break;
					}
				}
				break;
			// ************************
			// Pillar
			// ************************
			case Param.AREA.PILLAR:
				float rot_c;
				float rot_s;
				// The cylinder's angle comes from the configured range, the same way as for the
				// circle.
				zenderiaSinCos.Get( m_rand_gen.GetFloat( emit_param.rot_e - emit_param.rot_s ) + emit_param.rot_s, out rot_c, out rot_s );
				
				// The filled cross-section is a disc of radius area_size.x, squeezed on y by
				// area_size.y / area_size.x into an ellipse. The height is uniform in
				// ±area_size.z.
				if ((m_param.flags & FLAG_AREA_BORDER) == 0) {
					float rate = zenderiaUtil.FastSqrt( m_rand_gen.GetFloat() ) * emit_param.area_size.x;
					ptcl_work.pos.Set( rate * rot_c,rate * rot_s * emit_param.area_size.y / emit_param.area_size.x,m_rand_gen.GetFloatSymmetry( emit_param.area_size.z ) );
				} else {
					ptcl_work.pos.Set( emit_param.area_size.x * rot_c,emit_param.area_size.y * rot_s,m_rand_gen.GetFloatSymmetry( emit_param.area_size.z ) );
				}
				// Every pillar particle gets the horizontal radial direction, in both fill and
				// border mode.
				dir_vec.Set( rot_c,rot_s,0 );
				break;
			// ************************
			// Mesh
			// ************************
			case Param.AREA.MESH:
				// This case sets neither a position nor a direction.
				break;
			}
			
			Vector3 rnd;
			// Extra position jitter per axis, taken from the pos_rnd curve.
			m_calc.GetValue( out rnd,m_param.pos_rnd,emit_param.ratio,emit_param.now_frame,m_rand_gen );

			// An axis whose jitter is zero draws no random number, so it does not shift the
			// generator's sequence.
			if (rnd.x != 0) {
				ptcl_work.pos.x += m_rand_gen.GetFloatSymmetry( rnd.x );
			}
			if (rnd.y != 0) {
				ptcl_work.pos.y += m_rand_gen.GetFloatSymmetry( rnd.y );
			}
			if (rnd.z != 0) {
				ptcl_work.pos.z += m_rand_gen.GetFloatSymmetry( rnd.z );
			}

			// 角度作成（初期角度がパラメータから取得）
			Vector3 init_rot;
			// The initial rotation is built from Euler angles applied in Z, X, Y order.
			m_calc.GetValue( out init_rot,m_param.init_rot,emit_param.ratio,emit_param.now_frame,m_rand_gen );

			zenderiaUtil.QuaternionZXY( out ptcl_work.rot,init_rot.z,init_rot.x,init_rot.y );

			// 移動方向
			switch (dir_type) {
			// The switch sets only the unit direction. The magnitude is applied after the random
			// spread.
			case Param.DIR.PARAM:
				ptcl_work.speed = m_dir_vec;
				break;
			case Param.DIR.RADIATE:
				// A particle spawned exactly at the origin normalises to a zero vector, so it does
				// not move.
				ptcl_work.speed = ptcl_work.pos;
				ptcl_work.speed.Normalize();
				break;
			case Param.DIR.NORMAL:
				ptcl_work.speed = dir_vec;
				break;
			case Param.DIR.DIR_INIT_ROT_Y:
				zenderiaUtil.QuaternionUp( out ptcl_work.speed,ref ptcl_work.rot );
				break;
			}

			// 発射方向ランダム値より回転角度付加
			if (m_param.dir_rand != 0) {
				// Rotates the direction by a random angle in ±dir_rand about each axis, applied in
				// Z, X, Y order.
				zenderiaMatrix3x3 mtx = new zenderiaMatrix3x3();
				mtx.FromZXY( m_rand_gen.GetFloatSymmetry( m_param.dir_rand ),m_rand_gen.GetFloatSymmetry( m_param.dir_rand ),m_rand_gen.GetFloatSymmetry( m_param.dir_rand ) );
				mtx.GetRotate( out ptcl_work.speed,ref ptcl_work.speed );
			}

			// 移動方向にスピードを掛け合わせる
			float init_speed;
			// The speed magnitude is drawn once per particle; the speed_rate curve scales it later
			// over the particle's life.
			m_calc.GetValue( out init_speed,m_param.init_speed,emit_param.ratio,emit_param.now_frame,m_rand_gen );

			ptcl_work.speed *= init_speed;

			// 初期サイズ
			m_calc.GetValue( out ptcl_work.scale,m_param.init_scale,emit_param.ratio,emit_param.now_frame,m_rand_gen );

			// 作業用ワーク
			zenderiaFX4KeyAnimValue.WorkAccess work = new zenderiaFX4KeyAnimValue.WorkAccess( ptcl_work.works,0 );

			// 速度割合を最初の値に指定
			m_param.speed_rate.InitWork( work,m_rand_gen );
			// 角度を最初の値に指定
			m_param.rot.InitWork( work,m_rand_gen );
			// スケールを最初の値に指定
			m_param.scale.InitWork( work,m_rand_gen );
			// 色RGBを最初の値に指定
			m_param.color.InitWork( work,m_rand_gen );
			// 色Aを最初の値に指定
			m_param.alpha.InitWork( work,m_rand_gen );
			// Emit fills each works array in this sequence: speed_rate, rot, scale, color, alpha,
			// then uv_move and uv_rot only if active. InitBase's size sum and _AddPkt's read order
			// both assume this exact order and the same guards.
			if (m_is_uv_move) {
				m_param.uv_move.InitWork( work,m_rand_gen );
			}
			if (m_is_uv_rot) {
				m_param.uv_rot.InitWork( work,m_rand_gen );
			}

			// float.MaxValue marks "nothing recorded yet". _AddPkt checks the first float for a
			// previous position and the fourth float for a previous direction.
			if (m_param.draw_mode == Param.DM.BILLBOARD_MOVEDIR) {
				work.Write( float.MaxValue );// 移動方向ビルボード用の位置と方向のワーク。未記録の印
				work.Write( float.MaxValue );
				work.Write( float.MaxValue );
				work.Write( float.MaxValue );
				work.Write( float.MaxValue );
				work.Write( float.MaxValue );
			}
		}

		/// <summary>
		/// Builds this frame's geometry. It first advances the detached children, then ages each
		/// live particle and evaluates its curves. It then places the particle in world space,
		/// applies forces, writes a quad and updates the particle's attached children. Finally it
		/// saves how many vertices were written.
		/// </summary>
		void _AddPkt() {
			// The camera comes from zenderiaFXObject._camera, not from the camera passed to
			// Update.
			Camera camera = zenderiaFXObject._camera;

			// With no child samples, expired particles are freed right away. With child samples
			// they get one last pass so their children see the end.
			int child_num = (m_child_samples != null) ? m_child_samples.Length : 0;

			// This is the step stored by UpdateEmitter. It is 0 when the emitter did not run since
			// the last pass.
			float elapsed_frame = m_elapsed_frame;

			// 子オブジェクト
			if (m_child_objs != null) {
				var itr_cur = m_child_objs.First;

				// Detached children live in m_child_objs until UpdateDetachedChild reports them finished. With no
				// time step they are only re-submitted for drawing.
				if (elapsed_frame > 0.0f) {
					while (itr_cur != null) {
						var child_obj = itr_cur.Value;

						// A child that reports false is unlinked here; the next node is saved
						// first so the walk can continue.
						if ( child_obj.UpdateDetachedChild( elapsed_frame ) ) {
							child_obj.PrepareChildDraw( );
							itr_cur = itr_cur.Next;
						} else {
							var next = itr_cur.Next;
							m_child_objs.Remove( itr_cur );
							itr_cur = next;
						}
					}
				} else {
					// With no time step, the detached children are only resubmitted for drawing.
					while (itr_cur != null) {
						itr_cur.Value.PrepareChildDraw();
						itr_cur = itr_cur.Next;
					}
				}
			}
			// -------
			// プレフィクス
			// -------

			// 角度ワークのオフセット
			int rot_offset = m_rot_work_offset;

			Vector3 emitter_pos;
			Quaternion emitter_rot;
			Vector3 emitter_scale;
			Color emitter_col;
			Vector3 base_pos;

			// A top-level emitter writes into its own arrays starting at 0. A child instance
			// appends into its sample's shared arrays, starting at the sample's current
			// m_child_pi.
			zenderiaFXObject child_sample = null;
			int child_pi = 0;
			Vector3[] verts = m_verts;
			Vector2[] uvs = m_uvs;
			Color[] colors = m_colors;

			// Everything below uses the top-level transform and colour, or the child plug's values
			// when this is a child.
			if (m_p2child_plug == null) {
				// m_plugを使用する条件
				var tr = m_plug.transform;
				emitter_pos = tr.position;
				emitter_rot = tr.rotation;
				emitter_scale = tr.lossyScale;
				emitter_col = m_plug.real_color;

				base_pos = emitter_pos;
			} else {
				// m_p2child_plugを使用する条件
				emitter_pos = m_p2child_plug.pos;
				emitter_rot = m_p2child_plug.rot;
				emitter_col = m_p2child_plug.color;
				// Vertices are stored relative to the root's transform position, because Draw
				// places the mesh at that position.
				base_pos = m_p2child_work.root.m_plug.transform.position;

				// Many child instances of one sample share a single mesh, so each continues from
				// the index where the previous one stopped.
				child_sample = m_p2child_work.sample;
				child_pi = child_sample.m_child_pi;
				verts = child_sample.m_verts;
				uvs = child_sample.m_uvs;
				colors = child_sample.m_colors;

				// Without INHERIT_SCALE, the child uses the root's scale instead of the scale in
				// its plug.
				if ((m_p2child_work.param.flags & CHILD_FLAG_INHERIT_SCALE) != 0) {
					emitter_scale = m_p2child_plug.scale;
				} else {
					emitter_scale = m_p2child_work.root.m_plug.transform.lossyScale;
				}
			}

			// The camera position, rotation and right axis are needed for the billboard modes.
			Transform camera_tr = camera.transform;
			var camera_pos = camera_tr.position;
			var camera_rot = camera_tr.rotation;
			Vector3 camera_right = camera_tr.right;

			// The KEEP flags are read once per pass rather than once per particle.
			bool const_keep_emitter = ((m_param.flags & FLAG_KEEP_POSITION) != 0);
			bool const_keep_emitter_rot = ((m_param.flags & FLAG_KEEP_ROTATE) != 0);
			bool const_keep_emitter_scale = ((m_param.flags & FLAG_KEEP_SCALE) != 0);
			bool const_align_rot = ((m_param.flags & FLAG_MIRROR_ROT) != 0);

			bool dm_forward = (m_param.draw_mode == Param.DM.BILLBOARD);
			bool dm_dir_forward = (m_param.draw_mode == Param.DM.BILLBOARD_MOVEDIR);
			bool dm_in_plane = (m_param.draw_mode == Param.DM.BILLBOARD_YAXIS);
			bool draw_mode_is_billboard = dm_forward || dm_dir_forward || dm_in_plane;

			// The per-particle UV flip is needed only when one of the axes is in RAND_REVERSE
			// mode.
			var uv_mode_is_rand_reverse = (m_param.uv_mode_u == Param.UM.RAND_REVERSE || m_param.uv_mode_v == Param.UM.RAND_REVERSE);

			bool control_uv_move = m_is_uv_move;
			bool control_uv_rot = m_is_uv_rot;

			// The emitter rotation is added to the quad only in the NORMAL and BILLBOARD_YAXIS
			// modes. In the other two modes the quad orientation comes from the camera or from the
			// movement direction.
			var control_rot_for_no_brillboard = !dm_forward && !dm_dir_forward;

			// 設定済みのUV情報
			float uv_rate_w = m_param.uv_rate_u;
			float uv_rate_h = m_param.uv_rate_v;

			Vector2 pivot; // ピボット
			// Maps a 0..1 pivot to an offset in half-size units, with x negated. Example: (0.5,
			// 0.5) gives no offset. Pivot x = 0 gives +1, which shifts the centre by +right ×
			// qd0.x.
			pivot.x = -(m_param.pivot.x - 0.5f) * 2.0f;
			pivot.y = (m_param.pivot.y - 0.5f) * 2.0f;

			// 描画時の四角形のＵＶ
			Vector2 uv0 = Vector2.zero,uv1 = Vector2.zero,uv2 = Vector2.zero,uv3 = Vector2.zero;

			// UVの基本位置
			Vector2 uv0_n = Vector2.zero;
			Vector2 uv1_n = Vector2.zero;
			Vector2 uv2_n = Vector2.zero;

			// uv0_n.x and uv2_n.x are the two U edges; uv0_n.y and uv1_n.y are the two V edges.
			// Swapping them mirrors the texture. RAND_REVERSE leaves them for each particle to
			// set.
			switch (m_param.uv_mode_u) {
			case Param.UM.NORMAL:
				uv0_n.x = 0.0f;
				uv2_n.x = uv_rate_w;
				break;
			case Param.UM.REVERSE:
				uv0_n.x = uv_rate_w;
				uv2_n.x = 0.0f;
				break;
			case Param.UM.RAND_REVERSE:
				// 粒子の固有値によって裏表入れ替え
				break;
			}
			switch (m_param.uv_mode_v) {
			case Param.UM.NORMAL:
				uv0_n.y = uv_rate_h;
				uv1_n.y = 0.0f;
				break;
			case Param.UM.REVERSE:
				uv0_n.y = 0.0f;
				uv1_n.y = uv_rate_h;
				break;
			case Param.UM.RAND_REVERSE:
				// 粒子の固有値によって裏表入れ替え
				break;
			}

			// Local copy of the update flag. An expiring particle clears it so that no movement
			// direction is recorded on its final pass.
			bool update_render = m_update_render;

			// 子オブジェクトを登録する親
			zenderiaFXParticle2Base parent_child_work = (m_p2child_work != null) ? m_p2child_work.root : this;

			// ローカル変数一覧
			Vector3		dpos = Vector3.zero;
			Quaternion	drift_rot = Quaternion.identity;
			Vector3		print_scale = Vector3.one;
			zenderiaFX4KeyAnimValue.WorkAccess work = new zenderiaFX4KeyAnimValue.WorkAccess();

			Quaternion	draw_rot = Quaternion.identity;
			Vector3		draw_euler = Vector3.zero;
			Vector3		draw_scale = Vector3.one;
			Vector3		draw_rgb = Vector3.one;
			Color		draw_col = Color.white;
			Vector2		uv_move = Vector2.zero;
			zenderiaFXParticleForceBase.ApplyParam force_param = new zenderiaFXParticleForceBase.ApplyParam();
			Vector3		qd0 = Vector3.one;
			Vector3		dir_right = Vector3.one,dir_up = Vector3.one;
			Vector3		center = Vector3.zero;
			Vector3		vert0 = Vector3.zero,vert1 = Vector3.zero,vert2 = Vector3.zero,vert3 = Vector3.zero;

			// パーティクルデータの更新
			int block_num = -1;
			// block_num counts blocks so the texture-animation hash can tell particles in
			// different blocks apart.
			foreach( var block in m_works ) {
				++block_num;

				// Empty blocks are skipped entirely.
				if (block.use_count > 0) {
					// Counts down the live slots still to visit, so the slot loop can stop early
					// after the last one.
					uint num_uncheck = block.use_count;
					for (int i = 0;i < 16;++i) {
						PtclWork ptcl = block.ptcls[i];

						if ( !ptcl.IsValid() ) {
							continue;
						}

						// drawn false means "free this slot after the child update". skip_rest
						// means no quad and no child update for this particle in this pass.
						bool drawn = true;
						bool skip_rest = false;

						// 現在粒子フレームの寿命に対する割合
						float ratio;

						// フレームの更新
						if (elapsed_frame > 0.0f) {
							// Time is the amount this particle advances in this pass.
							float time;
							// A non-negative frame advances by the emitter step. A negative frame
							// is a fresh particle, which advances only by the time it still owes.
							if (ptcl.frame >= 0.0f) {
								time = elapsed_frame;
								ptcl.frame += time;
							} else {
								time = -ptcl.frame;
								ptcl.frame = time;
							}

							// 粒子フレームがオーバー
							if (ptcl.frame > ptcl.life) {
								if (child_num == 0) {
									FreePtclWork( block,ptcl );

									--num_uncheck;
									if (num_uncheck == 0)
										break;

									continue;
								}

								// With children, the step is cut to the time before death, the
								// frame is clamped, and the particle is hidden but still updated
								// once. Example: life 10, frame 8, step 4 gives frame 12; time
								// becomes 4 − 2 = 2 and frame becomes 10.
								time -= ptcl.frame - ptcl.life;
								ptcl.frame = ptcl.life;
								ratio = 1.0f;

								drawn = false;
								update_render = false;
							} else {
								ratio = ptcl.frame * ptcl.inv_life;
							}

							// 速度割合による移動
							work.SetWork( ptcl.works,0 );

							// The speed_rate curve reads its work from offset 0.
							float speed_ratio;
							m_calc.GetValue( out speed_ratio,m_param.speed_rate,ratio,ptcl.frame,work );

							// Position moves by speed × rate × time. This is a simple forward step
							// per pass.
							speed_ratio *= time;
							ptcl.pos.x += ptcl.speed.x * speed_ratio;
							ptcl.pos.y += ptcl.speed.y * speed_ratio;
							ptcl.pos.z += ptcl.speed.z * speed_ratio;
						} else {
							// 時間が進まない時は現在のフレームのまま
							ratio = ptcl.frame * ptcl.inv_life;
						}

						// UV獲得
						if (uv_mode_is_rand_reverse) {
							// Bit 1 of the unique value flips U, and bit 2 flips V. The shared
							// base UVs are rewritten for each particle before they are used.
							if (m_param.uv_mode_u == Param.UM.RAND_REVERSE) {
								if ((ptcl.unique & (1 << 1)) != 0) {
									uv0_n.x = uv_rate_w;
									uv2_n.x = 0.0f;
								} else {
									uv0_n.x = 0.0f;
									uv2_n.x = uv_rate_w;
								}
							}
							if (m_param.uv_mode_v == Param.UM.RAND_REVERSE) {
								if ((ptcl.unique & (1 << 2)) != 0) {
									uv0_n.y = 0.0f;
									uv1_n.y = uv_rate_h;
								} else {
									uv0_n.y = uv_rate_h;
									uv1_n.y = 0.0f;
								}
							}
						}

						// アニメーションから角度を引き出す
						work.SetWork( ptcl.works,rot_offset );

						// Reads from the rotation offset onward. Each following GetValue takes the
						// next curve in the order Emit initialised them.
						m_calc.GetValue( out draw_euler,m_param.rot,ratio,ptcl.frame,work );

						// A movement-direction billboard ignores the rotation curve, because its
						// orientation comes from motion.
						if (dm_dir_forward) {
							// 移動方向をＺとするビルボードの場合角をつけない
							draw_rot = Quaternion.identity;
						} else {
							// 角度反転チェック
							if (const_align_rot) {
								// With MIRROR_ROT, odd slots within a block spin the opposite way.
								if ((i & 1) != 0) {
									draw_euler.x = -draw_euler.x;
									draw_euler.y = -draw_euler.y;
									draw_euler.z = -draw_euler.z;
								}
							}

							// A zero curve angle keeps the initial rotation. Otherwise the curve
							// rotation is applied after the initial rotation, unless the initial
							// rotation is identity.
							if ((draw_euler.x == 0) && (draw_euler.y == 0) && (draw_euler.z == 0)) {
								draw_rot = ptcl.rot;
							} else {
								zenderiaUtil.QuaternionZXY( out draw_rot,draw_euler.z,draw_euler.x,draw_euler.y );

								// A w of exactly 1 means identity, so the multiply is skipped.
								if (ptcl.rot.w != 1.0f) {
									draw_rot = ptcl.rot * draw_rot;
								}
							}
						}

						// スケール
						m_calc.GetValue( out draw_scale,m_param.scale,ratio,ptcl.frame,work );

						// 色をＲＧＢとＡに分けて取得
						m_calc.GetValue( out draw_rgb,m_param.color,ratio,ptcl.frame,work );
						// RGB and alpha come from two separate curves.
						m_calc.GetValue( out draw_col.a,m_param.alpha,ratio,ptcl.frame,work );

						// The curve colour is multiplied by the emitter's colour. Each channel is
						// then clamped to 0..1 before it is used for the vertices or passed to
						// children.
						draw_col.r = draw_rgb.x * emitter_col.r;
						draw_col.g = draw_rgb.y * emitter_col.g;
						draw_col.b = draw_rgb.z * emitter_col.b;
						draw_col.a *= emitter_col.a;

						// カラークリップ処理
						if (draw_col.r < 0.0f) {
							draw_col.r = 0.0f;
						} else if (draw_col.r > 1.0f) {
							draw_col.r = 1.0f;
						}
						if (draw_col.g < 0.0f) {
							draw_col.g = 0.0f;
						} else if (draw_col.g > 1.0f) {
							draw_col.g = 1.0f;
						}
						if (draw_col.b < 0.0f) {
							draw_col.b = 0.0f;
						} else if (draw_col.b > 1.0f) {
							draw_col.b = 1.0f;
						}
						if (draw_col.a < 0.0f) {
							draw_col.a = 0.0f;
						} else if (draw_col.a > 1.0f) {
							draw_col.a = 1.0f;
						}

						// Both corners on each edge share one coordinate: uv0 and uv1 share the
						// first U, uv2 and uv3 the second U, uv0 and uv2 the first V, and uv1 and
						// uv3 the second V.
						if (control_uv_move) {
							// UV移動開始位置を求める
							m_calc.GetValue( out uv_move,m_param.uv_move,ratio,ptcl.frame,work );

							uv0.x = uv1.x = uv0_n.x + uv_move.x;
							uv2.x = uv3.x = uv2_n.x + uv_move.x;
							uv0.y = uv2.y = uv0_n.y + uv_move.y;
							uv1.y = uv3.y = uv1_n.y + uv_move.y;
						} else {
							uv0.x = uv1.x = uv0_n.x;
							uv2.x = uv3.x = uv2_n.x;
							uv0.y = uv2.y = uv0_n.y;
							uv1.y = uv3.y = uv1_n.y;
						}

						// UVによるテクスチャアニメの処理
						if (m_param.ta_type != Param.TA.NONE) {
							// Chooses which cell of the texture animation this particle shows.
							uint idx;
							// Playback index in 0..m_ta_num. RAND_SEL skips this and hashes a
							// constant instead.
							if (m_param.ta_type != Param.TA.RAND_SEL) {
								// 再生位置を求める（ループしない場合は現粒子フレーム÷寿命が再生率になる。）
								if (m_param.ta_loop == 0) {
									// Without looping, the index follows the life ratio. Example:
									// 8 cells at ratio 0.6 gives idx 4.
									idx = (uint)(m_ta_num * ratio);
								} else {
									// With looping, the fractional part of frame / ta_loop is
									// used. Example: loop 30 at frame 45 gives 1.5, then 0.5, then
									// idx 4 of 8.
									float ta_ratio = ptcl.frame / m_param.ta_loop;
									if (ta_ratio > 1.0f) {
										ta_ratio -= (int)ta_ratio;
									}
									idx = (uint)(m_ta_num * ta_ratio);
								}

								// A ratio of exactly 1 would index one past the last cell, so it
								// is pulled back to the last cell.
								if (idx == m_ta_num) {
									idx--;
								}
							} else {
								idx = 0;
							}

							// ランダムの場合は粒子ごとの乱数で位置を選ぶ
							if (m_param.ta_type != Param.TA.NORMAL_PLAY) {
								// The hash mixes the index, the slot, the block and the instance
								// offset. RAND_SEL therefore gets one fixed cell per slot, while
								// RAND_PLAY changes cell whenever the playback index changes.
								idx = zenderiaUtil.GetLCG( (idx + 1) | (uint)(i << 8) | ((uint)(block_num << 16) + m_rand_unique) ) % m_ta_num;
							}
							// ta_top shifts the index into a later part of the sheet.
							idx += m_param.ta_top; //!< 開始位置を加える

							if (idx >= (m_ta_num + m_param.ta_top)) {
								idx %= m_ta_num;
							}

							// UVを作る
							if (uv0.x < uv2.x) {
								// Column is idx % m_ta_div_u and row is idx / m_ta_div_u, each
								// times the cell size. Example: idx 5 on a 4-wide grid is column 1
								// and row 1. When the U edges are mirrored, the offset goes on the
								// other edge so the flip is kept.
								uv0.x = uv1.x = uv0.x + idx % m_ta_div_u * m_ta_w;
								uv2.x = uv3.x = uv0.x + m_ta_w;
							} else {
								uv2.x = uv3.x = uv2.x + idx % m_ta_div_u * m_ta_w;
								uv0.x = uv1.x = uv2.x + m_ta_w;
							}

							if (uv0.y > uv1.y) {
								// The same row offset is applied in V, again keeping the V
								// orientation.
								uv1.y = uv3.y = uv1.y + idx / m_ta_div_u * m_ta_h;
								uv0.y = uv2.y = uv1.y + m_ta_h;
							} else {
								uv0.y = uv2.y = uv0.y + idx / m_ta_div_u * m_ta_h;
								uv1.y = uv3.y = uv0.y + m_ta_h;
							}
						}

						// UV修正
						float ct_ = uv2.x - uv0.x;
						if (ct_ >= 0) {
							uv0.x = uv1.x = uv1.x - (int)uv0.x;
							uv2.x = uv3.x = uv0.x + ct_;
						} else {
							uv2.x = uv3.x = uv3.x - (int)uv2.x;
							uv0.x = uv1.x = uv2.x - ct_;
						}
						ct_ = uv0.y - uv1.y;
						if (ct_ >= 0) {
							uv1.y = uv3.y = uv3.y - (int)uv1.y;
							uv0.y = uv2.y = uv1.y + ct_;
						} else {
							uv0.y = uv2.y = uv2.y - (int)uv0.y;
							uv1.y = uv3.y = uv0.y - ct_;
						}

						// UV回転
						if (control_uv_rot) {
							// Rotates the four UV corners about the centre of the current UV
							// rectangle.
							float uv_rot_val;
							m_calc.GetValue( out uv_rot_val,m_param.uv_rot,ratio,ptcl.frame,work );

							float sn;
							float cs;
							// The lookup is called with the negated curve value; its two outputs
							// feed the rotated corner offsets below.
							zenderiaSinCos.Get( -uv_rot_val,out sn,out cs );

							// 中央値計算
							float x = (uv0.x + uv2.x) * 0.5f;
							// The centre is the midpoint of the U edges and of the V edges. xw and
							// yw are uv0's offset from it.
							float y = (uv0.y + uv1.y) * 0.5f;

							// 中央からの差分
							float xw = uv0.x - x;
							float yw = uv0.y - y;

							float xwa1 = cs - sn;
							float xwa2 = cs + sn;

							float z1 = xwa1 * xw;
							float z2 = xwa2 * yw;
							float z3 = xwa1 * yw;
							float z4 = xwa2 * xw;

							uv0.x = z1 + x;
							uv0.y = z2 + y;
							uv1.x = z4 + x;
							uv1.y = -z3 + y;
							uv2.x = -z4 + x;
							uv2.y = z3 + y;
							uv3.x = -z1 + x;
							uv3.y = -z2 + y;
						}

						// Turns the emitter-local position into world space: first scale, then
						// rotate, then offset.
						dpos = ptcl.pos;

						// KEEP_SCALE uses the emitter's current scale and also enlarges the quad.
						// Otherwise the scale captured at emission is used for position only.
						if (const_keep_emitter_scale) {
							print_scale = emitter_scale;
							draw_scale.x *= print_scale.x;
							draw_scale.y *= print_scale.y;
							draw_scale.z *= print_scale.z;
						} else {
							print_scale = ptcl.base_scale;
						}

						dpos.x *= print_scale.x;
						dpos.y *= print_scale.y;
						dpos.z *= print_scale.z;

						// KEEP_ROTATE turns the whole trail with the emitter. In NORMAL and
						// BILLBOARD_YAXIS modes it also turns the quad.
						if (const_keep_emitter_rot) {
							drift_rot = emitter_rot;
							if (control_rot_for_no_brillboard) {
								draw_rot = drift_rot * draw_rot;
							}
						} else {
							drift_rot = ptcl.base_rot;
						}

						// The scaled offset is rotated by either the current or the captured
						// emitter rotation.
						zenderiaUtil.QuaternionRotate( out dpos,ref dpos,ref drift_rot );

						// KEEP_POSITION makes particles follow the emitter. Without it they stay
						// where they were emitted.
						if (const_keep_emitter) {
							dpos += emitter_pos;
						} else {
							dpos += ptcl.base_pos;
						}

						// ここからポリゴン座標の計算
						qd0.x = draw_scale.x * ptcl.scale.x;
						qd0.y = draw_scale.y * ptcl.scale.y;
						qd0.z = draw_scale.z * ptcl.scale.z;

						// 力場から力を受ける。
						if ((m_param.forces != null) && (m_param.forces.Length > 0)) {
							force_param.pos = dpos;
							force_param.base_pos = ptcl.base_pos;
							// Forces get the emission-time rotation as a matrix and the
							// emission-time base position.
							force_param.mtx.FromQuaternion( ref ptcl.base_rot );
							force_param.is_delete = false;

							// A child combines its captured scale with the emitter scale chosen
							// above.
							if (m_p2child_plug == null) {
								force_param.scale = ptcl.base_scale;
							} else {
								force_param.scale.x = ptcl.base_scale.x * emitter_scale.x;
								force_param.scale.y = ptcl.base_scale.y * emitter_scale.y;
								force_param.scale.z = ptcl.base_scale.z * emitter_scale.z;
							}

							for (int j = 0,len = m_param.forces.Length;j < len;++j) {
								var force = m_param.forces[j];

								// Disabled forces are skipped entirely, including the delete
								// check.
								if ((force.GetFlags() & FORCE_FLAG_ENABLE) != 0) {
									force_param.frame = ptcl.frame;

									// A force acts from its start frame onward. It sees the
									// particle frame relative to that start, which stops
									// increasing once the end frame is reached; an end of 0 means
									// no end. Example: start 10, end 30, frame 40 gives 20; frame
									// 5 means the force is not applied.
									float start = force.GetStartFrame();
									if (start <= force_param.frame) {
										float end = force.GetEndFrame();
										if (force_param.frame < end || end == 0.0f) {
											force_param.frame -= start;
										} else {
											force_param.frame = end - start;
										}

										force.Apply( force_param );
									}

									// A force that asks for deletion hides the particle, which is
									// freed at the end of this pass; any remaining forces are
									// skipped.
									if (force_param.is_delete) {
										drawn = false;
										break;
									}
								}
							}

							// The force-adjusted position is used for the quad and for the
							// children, but it is not written back to ptcl.pos.
							dpos = force_param.pos;
						}

						// The orientation vectors are also built for hidden particles when
						// children exist, because children copy draw_rot and dpos.
						if (drawn || child_num > 0) {
							// 最新の回転を使ってベクトルを抽出する
							center = dpos;
							// Each mode produces unit right and up vectors; the quad is centre ±
							// right ± up after scaling.
							if (draw_mode_is_billboard) {
								if (dm_forward) {
									// カメラに向けたビルボード処理を行う
									draw_rot = camera_rot * draw_rot;

									// The camera rotation is applied before draw_rot, so the quad
									// faces the camera and the curve rotation spins it in the view
									// plane.
									zenderiaUtil.QuaternionRight( out dir_right,ref draw_rot );
									zenderiaUtil.QuaternionUp( out dir_up,ref draw_rot );
								} else {
									// At this point work addresses the six movement-direction
									// floats that Emit wrote last.
									if (dm_dir_forward) {
										// 移動方向をＺとするビルボード処理を行う
										Vector3 temp_pos = dpos;

										// With KEEP_POSITION, the direction is measured in
										// emitter-relative terms, so the emitter's own movement
										// does not count as particle motion.
										if (const_keep_emitter) {
											temp_pos -= emitter_pos;
										}

										bool has_dir = false;

										// On the first pass only the position is stored. There is
										// no direction yet, so the particle gets no quad in this
										// pass.
										if (work.Get() == float.MaxValue) {
											// 過去の点が無い場合は位置を記録するだけ
											work.Set( 0,temp_pos.x );
											work.Set( 1,temp_pos.y );
											work.Set( 2,temp_pos.z );
										} else {
											// 更新時だけ移動方向を求めて記録
											if (update_render) {
												// A new direction is recorded only in passes with a
												// time step, and only if the particle moved by more
												// than float.Epsilon squared. Otherwise the stored
												// direction is reused.
												dir_up.x = temp_pos.x - work.Get( 0 );
												dir_up.y = temp_pos.y - work.Get( 1 );
												dir_up.z = temp_pos.z - work.Get( 2 );
												float check_up = dir_up.sqrMagnitude;

												// Both the position and the normalised direction are
												// stored only when the particle moved.
												if (check_up > float.Epsilon) {
													dir_up *= 1.0f / Mathf.Sqrt( check_up );

													work.Set( 0,temp_pos.x );
													work.Set( 1,temp_pos.y );
													work.Set( 2,temp_pos.z );

													work.Set( 3,dir_up.x );
													work.Set( 4,dir_up.y );
													work.Set( 5,dir_up.z );

													has_dir = true;
												}
											}

											// 記録済みの移動方向を使う
											if (!has_dir && work.Get( 3 ) != float.MaxValue) {
												// Falls back to the last stored direction when no
												// new one was found.
												dir_up.x = work.Get( 3 );
												dir_up.y = work.Get( 4 );
												dir_up.z = work.Get( 5 );

												has_dir = true;
											}
										}

										// With no direction available at all, this particle is
										// skipped for both quad and children in this pass.
										if (has_dir) {
											// A zero up vector falls back to the camera's right
											// axis.
											if ((dir_up.x == 0) && (dir_up.y == 0) && (dir_up.z == 0)) {
												dir_right = camera_right;
											} else {
												// 粒子からカメラへの方向ベクトル
												float ex_x = camera_pos.x - dpos.x;
												// The vector from the particle to the camera.
												float ex_y = camera_pos.y - dpos.y;
												float ex_z = camera_pos.z - dpos.z;

												// UpベクトルとカメラへのベクトルからRightベクトルを計算。
												dir_right.x = dir_up.y * ex_z - ex_y * dir_up.z;
												// right = up × toCamera, normalised. The quad
												// stretches along the motion and turns its face
												// toward the camera.
												dir_right.y = dir_up.z * ex_x - ex_z * dir_up.x;
												dir_right.z = dir_up.x * ex_y - ex_x * dir_up.y;

												dir_right.Normalize();
											}
										} else {
											// skip_rest also stops the child update for this
											// particle.
											skip_rest = true;
										}
									} else {
										// Ｙ軸ビルボード
										zenderiaUtil.QuaternionUp( out dir_up,ref draw_rot );

										// UpベクトルとカメラからのベクトルからRightベクトルを計算。
										float ex_x = dpos.x - camera_pos.x;
										// The same cross product as above, but with the
										// camera-to-particle vector, so the quad keeps the
										// rotation's up axis and turns about it to face the
										// camera.
										float ex_y = dpos.y - camera_pos.y;
										float ex_z = dpos.z - camera_pos.z;
										
										dir_right.x = dir_up.y * ex_z - ex_y * dir_up.z;
										dir_right.y = dir_up.z * ex_x - ex_z * dir_up.x;
										dir_right.z = dir_up.x * ex_y - ex_x * dir_up.y;

										dir_right.Normalize();
									}

									// Children need an orientation that matches the quad, so
									// draw_rot is rebuilt from the billboard's basis.
									if (!skip_rest && child_num > 0) {
										// forward = right × up, with up kept as the up axis.
										draw_rot.SetLookRotation( Vector3.Cross(dir_right,dir_up),dir_up );
									}
								}
							} else {
								// A flat quad lies in the plane spanned by draw_rot's own right
								// and up axes.
								zenderiaUtil.QuaternionRight( out dir_right,ref draw_rot );
								zenderiaUtil.QuaternionUp( out dir_up,ref draw_rot );
							}

							// Only visible particles write vertices.
							if (drawn && !skip_rest) {
								// ピボットを適用する
								if (pivot.x != 0.0f) {
									// The pivot moves the centre by a multiple of the half-size
									// along the quad's own axes.
									float temp = pivot.x * qd0.x;

									center.x += dir_right.x * temp;
									center.y += dir_right.y * temp;
									center.z += dir_right.z * temp;
								}

								if (pivot.y != 0.0f) {
									float temp = pivot.y * qd0.y;

									center.x += dir_up.x * temp;
									center.y += dir_up.y * temp;
									center.z += dir_up.z * temp;
								}
							
								// Scales the unit axes into half-edge vectors.
								dir_right *= qd0.x;
								dir_up *= qd0.y;

								// The root's transform position is subtracted here, and Draw adds
								// it back as the mesh origin.
								center -= base_pos;

								// vert0 is the corner at −right +up, vert1 at +right +up, vert2 at
								// +right −up and vert3 at −right −up.
								vert0.x = center.x - dir_right.x + dir_up.x;
								vert0.y = center.y - dir_right.y + dir_up.y;
								vert0.z = center.z - dir_right.z + dir_up.z;

								vert1.x = center.x + dir_right.x + dir_up.x;
								vert1.y = center.y + dir_right.y + dir_up.y;
								vert1.z = center.z + dir_right.z + dir_up.z;

								vert2.x = center.x + dir_right.x - dir_up.x;
								vert2.y = center.y + dir_right.y - dir_up.y;
								vert2.z = center.z + dir_right.z - dir_up.z;

								vert3.x = center.x - dir_right.x - dir_up.x;
								vert3.y = center.y - dir_right.y - dir_up.y;
								vert3.z = center.z - dir_right.z - dir_up.z;

								if (child_sample != null) {
									// The shared child mesh grows when it is full. The arrays are
									// fetched again afterwards, since extending the mesh may
									// replace them.
									if (child_pi >= child_sample.m_max_poly_idx) {
										child_sample.ExtendMesh();
									}

									verts = child_sample.m_verts;
									uvs = child_sample.m_uvs;
									colors = child_sample.m_colors;
								}

								// Vertices and UVs are written in a fixed pairing: slot 0 gets
								// vert3 and uv0, slot 1 gets vert2 and uv2, slot 2 gets vert0 and
								// uv1, slot 3 gets vert1 and uv3.
								verts[child_pi] = vert3;
								verts[child_pi+1] = vert2;
								verts[child_pi+2] = vert0;
								verts[child_pi+3] = vert1;

								colors[child_pi] = draw_col;
								colors[child_pi+1] = draw_col;
								colors[child_pi+2] = draw_col;
								colors[child_pi+3] = draw_col;

								// UVの上下反転
								uv0.y = 1.0f - uv0.y;
								// V is flipped as 1 − v. All four UVs are recomputed for each
								// particle, so the flip does not carry over to the next one.
								uv1.y = 1.0f - uv1.y;
								uv2.y = 1.0f - uv2.y;
								uv3.y = 1.0f - uv3.y;

								uvs[child_pi] = uv0;
								uvs[child_pi+1] = uv2;
								uvs[child_pi+2] = uv1;
								uvs[child_pi+3] = uv3;

								// Each quad uses four consecutive vertex slots.
								child_pi += 4;
							}
						}

						// The children of this particle are created, updated and drawn here,
						// unless this particle's pass was skipped.
						if (child_num > 0 && !skip_rest) {
							// Restores the update flag that an expiring particle cleared, before
							// the next particle is processed.
							update_render = m_update_render;

							if (elapsed_frame > 0.0f) {
								for (int j = 0;j < child_num;++j) {
									zenderiaFXObjectBase child_obj = ptcl.child_objects[j];

									// A missing child is created once the particle's life ratio
									// reaches the child's start; the child's lifetime is this
									// particle's life.
									if (child_obj == null) {
										zenderiaFXObject sample = m_child_samples[j];
										zenderiaFXParticle2ChildWork sample_child_work = sample.m_p2child_work;

										var param = sample_child_work.param;
										if (param.start <= ratio) {
											child_obj = sample.CreateChild( ptcl.life );
											if (child_obj != null) {
												// A child with frame ≤ 0 stays attached and follows
												// the particle every pass. A positive frame detaches
												// it at once into the root's list, and the slot is
												// marked INVALID.
												if (param.frame <= 0.0f) {
													ptcl.child_objects[j] = child_obj;
												} else {
													// parent_child_work is the root emitter, so detached
													// children from any nesting level all end up in one
													// list.
													parent_child_work.m_child_objs.AddLast( (zenderiaFXObject)child_obj );
													ptcl.child_objects[j] = zenderiaFXObjectBase.INVALID;
												}
											}
										}
									}
									
									// The local child_obj is still the object itself, so a child
									// detached a moment ago still gets its colour, rotation, scale
									// and position from this particle once.
									if (child_obj != null && child_obj != zenderiaFXObjectBase.INVALID) {
										var child_fx_obj = (zenderiaFXObject)child_obj;
										var child_plug = child_fx_obj.m_p2child_plug;
										var child_work = child_fx_obj.m_p2child_work;

										// The child's plug takes the particle's values as its
										// flags request. The position is always copied.
										var flags = child_work.param.flags;
										if ((flags & CHILD_FLAG_KEEP_ALPHA) != 0) {
											child_plug.color.a = draw_col.a;
										}

										if ((flags & CHILD_FLAG_KEEP_COLOR) != 0) {
											child_plug.color.r = draw_col.r;
											child_plug.color.g = draw_col.g;
											child_plug.color.b = draw_col.b;
										}

										// With INHERIT_ROTATE, the child's own rotation is applied
										// after the particle rotation. Without it, only the
										// child's own rotation is used, unless that is identity.
										if ((flags & CHILD_FLAG_INHERIT_ROTATE) != 0) {
											if (child_work.is_rot_identity) {
												child_plug.rot = draw_rot;
											} else {
												child_plug.rot = draw_rot * child_work.rot;
											}
										} else if (!child_work.is_rot_identity) {
											child_plug.rot = child_work.rot;
										}

										if ((flags & CHILD_FLAG_INHERIT_SCALE) != 0) {
											child_plug.scale = draw_scale;
										}

										child_plug.pos = dpos;

										// Only a child that is still attached is updated here;
										// detached ones are updated in the list at the top of this
										// method.
										if (ptcl.child_objects[j] != zenderiaFXObjectBase.INVALID) {
											if (child_obj.UpdateAttachedChild( elapsed_frame )) {
												// The child keeps emitting only while the particle's
												// ratio is at or below the child's end.
												child_plug.enable = (ratio <= child_work.param.end);

												child_obj.PrepareChildDraw();
											} else {
												// An attached child that reports it is finished
												// moves to the detached list, where it can play out
												// and be removed.
												parent_child_work.m_child_objs.AddLast( (zenderiaFXObject)child_obj );
												ptcl.child_objects[j] = zenderiaFXObjectBase.INVALID;
											}
										}
									}
								}
							} else {
								// With no time step, attached children are only redrawn.
								for (int j = 0;j < child_num;++j) {
									zenderiaFXObjectBase child_obj = ptcl.child_objects[j];
								
									if (child_obj != null && child_obj != zenderiaFXObjectBase.INVALID) {
										child_obj.PrepareChildDraw();
									}
								}
							}
						}

						// This frees particles hidden by a force or by expiry, after their
						// children have had this last update.
						if ( !drawn ) { //!< 死んだ粒子の解放
							FreePtclWork( block,ptcl );
						}

						// Counts down the live slots, so the loop stops after the block's last
						// one.
						--num_uncheck;
						if (num_uncheck == 0) {
							break;
						}
					}
				}
			}

			// -------
			// ポストフィクス
			// -------
			if (m_p2child_plug == null) {
				// A top-level emitter records how many vertex slots it used. A child stores its
				// end index back into the sample, so the next instance appends after it.
				SetLastUsePolyIdx( child_pi );
			} else {
				m_p2child_work.sample.m_child_pi = child_pi;
			}

			// Both values are cleared so that the next pass without an emitter update moves
			// nothing.
			m_update_render = false;
			m_elapsed_frame = 0.0f;
		}

		/// <summary>
		/// エミット＆更新＆レンダリング準備
		/// </summary>
		public override void Update( Camera camera,float elapsed_frame ) {
			// The effect's current frame drives the emitter timing.
			m_fx_cur_frame = m_fx.GetCurFrame();

			// The child samples are prepared before this emitter's children append into their
			// meshes in _AddPkt.
			if (m_child_samples != null) {
				UpdateSamples( m_child_samples );
			}

			// エミット
			if (elapsed_frame > 0.0f) {
				// The emitter runs only when time advances. The mesh is rebuilt in every case.
				m_update_render = true;
				UpdateEmitter( elapsed_frame,m_fx_cur_frame,true );
			}

			// メッシュ作る
			_AddPkt();
		}

		/// <summary>
		/// 粒子描画
		/// </summary>
		public override void Draw( Camera camera ) {
			// The arrays filled by _AddPkt are uploaded to the mesh before any draw call.
			m_mesh.colors = m_colors;
			m_mesh.vertices = m_verts;
			m_mesh.uv = m_uvs;

			bool is_skip;
			// The mesh is hidden while the catch-up period is running. A child follows its root's
			// skip state.
			if (m_p2child_work == null) {
				is_skip = !m_is_skip_calc_now;
			} else {
				is_skip = !m_p2child_work.root.IsSkipCalcNow();
			}

			// Without children, only the own mesh is drawn.
			if (m_child_samples == null) {
				if ( is_skip && IsDraw() ) {
					if (m_enable_twocolor) {
						// With two colours enabled, the material colour is the second colour times
						// the emitter's colour.
						m_mate.SetColor( ms_propid_color, m_color2 * m_plug.real_color );
					}

					// Drawn at the plug position plus the effect's running view shift, which then
					// grows by add_view_shift, so each later draw of the same effect is offset a
					// little further.
					Graphics.DrawMesh( m_mesh,m_plug.transform.position + m_fx.draw_view_shift,Quaternion.identity,m_mate,m_fx.gameObject.layer,camera );
					m_fx.draw_view_shift += m_fx.add_view_shift;
				}
			} else {
				// PRE_DRAW_CHILD draws the children first. NO_DRAW_FOR_CHILD hides the parent mesh
				// whenever children exist.
				if (GetDrawChildBeforeFlag()) {
					// 子供を描画してから親の描画
					DrawSamples( m_child_samples );
					
					if (is_skip && IsDraw() && !GetNoDrawForChildFlag()) {
						if (m_enable_twocolor) {
							m_mate.SetColor( ms_propid_color, m_color2 * m_plug.real_color );
						}

						Graphics.DrawMesh( m_mesh,m_plug.transform.position + m_fx.draw_view_shift,Quaternion.identity,m_mate,m_fx.gameObject.layer,camera );
						m_fx.draw_view_shift += m_fx.add_view_shift;
					}
				} else {
					// 親を描画してから子供の描画
					if (is_skip && IsDraw() && !GetNoDrawForChildFlag()) {
						if (m_enable_twocolor) {
							m_mate.SetColor( ms_propid_color, m_color2 * m_plug.real_color );
						}

						Graphics.DrawMesh( m_mesh,m_plug.transform.position + m_fx.draw_view_shift,Quaternion.identity,m_mate,m_fx.gameObject.layer,camera );
						m_fx.draw_view_shift += m_fx.add_view_shift;
					}

					DrawSamples( m_child_samples );
				}
			}
		}
		
		// ------------------------------------------
		// 子パーティクルプレーヤーを生成。
		// 生成した子パーティクルプレーヤーの設定方法は呼び出し元にて行う。
		public override zenderiaFXObject CreateChild( float ptcl_life ) {
			// Makes a lightweight player for one parent particle. It shares m_param,
			// m_child_samples and m_mate with this sample and copies the values InitBase would
			// have computed.
			zenderiaFXParticle2 new_player = new zenderiaFXParticle2();

			// 内部値のコピー
			if (new_player != null) {
				// ＦＸ本体と子ワーク
				new_player.m_fx = m_p2child_work.root.m_fx;
				// Keeping the sample's child work makes _AddPkt write into the sample's shared
				// mesh, so InitRender is not called.
				new_player.m_p2child_work = m_p2child_work;

				// パラメータ類
				new_player.m_param = m_param;

				// ＞エミッター
				// 初期化用Workの値を確保
				new_player.m_param_work_size = m_param_work_size;
				// The work sizes must be set before InitPtclBlocks, because AddPtclWorkBlock sizes
				// every slot's works array from m_work_size.
				new_player.m_work_size = m_work_size;
				new_player.m_rot_work_offset = m_rot_work_offset; //!< 角度計算時に使うWorkオフセット

				// 発射方向属性
				new_player.m_dir_vec = m_dir_vec;
			
				// ＞パーティクル
				// テクスチャアニメに関する事
				new_player.m_ta_w = m_ta_w;		//!< 分割時の１枚あたりのUVサイズ
				new_player.m_ta_h = m_ta_h;
				new_player.m_ta_num = m_ta_num;		//!< テクスチャアニメの個数
				new_player.m_ta_div_u = m_ta_div_u;	//!< 横分割数

				// UVに関する情報
				new_player.m_is_uv_move = m_is_uv_move;
				new_player.m_is_uv_rot = m_is_uv_rot;

				// 乱数初期化
				new_player.m_rand_gen.SetSeed( new_player.m_rand_seed );

				// Also set before InitPtclBlocks, so slots get their own child_objects arrays when
				// grandchildren exist.
				new_player.m_child_samples = m_child_samples;

				new_player.m_fx_cur_frame = 0.0f;
				new_player.m_emit_frame = 0.0f;
				new_player.m_active_num = 0; //!< アクティブパーティクルの数

				new_player.m_update_frame = -1.0f;
				new_player.m_looped = false;

				// The new plug's end is the parent particle's life, which UpdateEmitter uses as
				// this child's emit window.
				new_player.m_p2child_plug = new zenderiaFXParticle2ChildPlug();
				new_player.m_p2child_plug.end = ptcl_life;

				// The new player's m_works is still null, so this allocates its own pool. The
				// returned quad count is not needed.
				new_player.InitPtclBlocks();

				// The material is shared with the sample, not copied.
				new_player.m_mate = m_mate;
			}

			return new_player;
		}

		/// <summary>
		/// 親ＦＸの“粒子フレーム”情報を使って子供のエミット＆ＰＲＥＤＲＡＷ
		/// </summary>
		public override bool UpdateAttachedChild( float elapsed_frame ) {
			// 更新フレームの記録
			m_update_render = true;

			// The child's own clock advances by the parent's step. The emitter then runs with
			// skipping allowed.
			m_fx_cur_frame += elapsed_frame;
			UpdateEmitter( elapsed_frame,m_fx_cur_frame,true );

			// Always reports success. An attached child ends only through its parent particle.
			return true;
		}

		/// <summary>
		/// 親ＦＸの“粒子フレーム”情報を使って子供のエミット＆ＰＲＥＤＲＡＷ
		/// </summary>
		public override bool UpdateDetachedChild( float elapsed_frame ) {
			// 開始チェック
			m_update_render = true;

			// A detached child runs until its clock reaches param.frame, and a step that
			// overshoots is trimmed. Example: frame 20, clock 18, step 5 gives clock 23, so the
			// step becomes 2 and the clock 20.
			if (m_fx_cur_frame < m_p2child_work.param.frame) {
				m_fx_cur_frame += elapsed_frame;

				if (m_fx_cur_frame > m_p2child_work.param.frame) {
					elapsed_frame -= (m_fx_cur_frame - m_p2child_work.param.frame);
					m_fx_cur_frame = m_p2child_work.param.frame;
				}
			} else {
				// Once the time is up the plug is disabled. The child reports false, and is
				// removed by the caller, only when IsActive returns false.
				m_p2child_plug.enable = false;
				if ( !IsActive() ) {
					return false;
				}
			}

			// After the limit, the emitter still runs with the clock fixed at param.frame.
			UpdateEmitter( elapsed_frame,m_fx_cur_frame,true );
			
			return true;
		}

		/// <summary>
		/// 子供パーティクルのレンダリング準備
		/// </summary>
		public override void PrepareChildDraw() {
			// Builds this child's quads into the sample's shared mesh.
			_AddPkt();
		}
		
		// ------------------------------------------
		// 親ＦＸ側の最大発動数に影響を受けるパーティクルの最大数再初期化
		public override void InitChildSample( int num ) {
			// Resets a child sample after the parent's capacity is known. Its own particle pool is
			// not allocated here.
			InitBase();

			// The shared mesh must hold quads for every instance: the child's cap times the
			// parent's cap. Example: 20 × 30 gives 600, with at least 16.
			uint poly_num = m_param.max_ptcl_num * (uint)num;
			if (poly_num < 16) {
				poly_num = 16;
			}

			// Sizes the shared mesh that all CreateChild instances append into.
			InitRender( poly_num );
		}
	}
}
