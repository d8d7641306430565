/*
 * Drives one Live2D character inside a Unity scene: it loads the model's setting JSON for a given
 * id, loads model data, textures, expressions, physics, pose and a voice archive asynchronously,
 * then animates, draws and hit-tests it every frame. Each asynchronous loader sets its own flag in
 * m_complete_params, and Update, OnRenderObject and every motion-start method do nothing until all
 * six flags are true. Motion requests made before then are parked in waitPlayData and replayed by
 * Update. Motions can carry a message id that opens the message window and may start a voice, and
 * the playing voice (sound2d) drives the mouth parameter and blocks random motions until it ends.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UnityEngine;

using live2d;
using live2d.framework;

public class LAppModel : BaseModelUnity
{
	/// <summary>
	/// Setting JSON for the current character; filled by setModelJsonText, and load parses it
	/// directly whenever it is non-null.
	/// </summary>
	public					TextAsset			modelJson		= null;
	/// <summary>
	/// Touch source whose press, move and release events are forwarded to the view in Initialize.
	/// </summary>
	[SerializeField]
	private					LAppInputForNGUI		inputObject		= null;
	[SerializeField]
	private					ui.common.MessageWindowBase	message_window	= null;

	/// <summary>
	/// Mesh bounds captured in Initialize; draw uses half of its x and z extents to scale the model
	/// onto the mesh.
	/// </summary>
	private					Bounds				bounds;
	private					LAppView			view			= null;
	private					Material			mtHitArea		= null;

	private					ModelSetting			modelSetting	= null;
	private					AudioSource				asVoice			= null;

	private					SoundData2D				sound2d			= null;

	/// <summary>
	/// Six load flags; rendering, updating and motion starts stay blocked until all are true.
	/// Initialize resets them all to false.
	/// </summary>
	private					CompleteLive2DParam		m_complete_params;

	/// <summary>
	/// Set by stop() and cleared by play(); while true, Update, OnRenderObject and all motion-start
	/// methods return at once.
	/// </summary>
	private					bool			is_stop;

	/// <summary>
	/// Per-frame step of the mouth-open value during speech; its sign flips at 0 and 1, giving a
	/// triangle wave.
	/// </summary>
	private					float					lipcollect		= 0.03f;

    /// <summary>
    /// Matched as a substring of the last hit collider's name to decide whether touches belong to
    /// the Live2D area.
    /// </summary>
    private const string LIVE2D_UI_BOUNDS = "Live2D_Bounds";

	private static readonly string NAVI_FILE_PATH_FORMAT = "Live2D/{0}/{1}.model.json";
	/// <summary>
	/// Voice archive name per character id, e.g. id 5 gives "cv_navi_5.cpk"; loadModelParam binds
	/// it and Release unbinds it.
	/// </summary>
	private static readonly string VOICE_FILE_NAME_FORMAT = "cv_navi_{0}.cpk";

	// 予約したデータ
	class PlayData
	{
		public	string	motion_name;
		public	int		number;
		public	int		priority;
		public	bool	is_motion_only;
	}
	/// <summary>
	/// Holds only the first motion requested while loading; later requests during loading are
	/// dropped, and Update plays and clears it once loading completes.
	/// </summary>
	private					PlayData		waitPlayData	= null;

	/// <summary>
	/// True while joinMotion runs; blocks a second joinMotion and keeps a finished voice from being
	/// cleared.
	/// </summary>
	protected				bool			is_play_motion	= false;
	/// <summary>
	/// True between a touch press and its release.
	/// </summary>
	protected				bool			homing_point	= false;

	protected				L2DMatrix44		live2DMatrix	= null;

	struct AssetInfo {
		public	AssetBundleDef.RESOURCE_TYPE	type;
		public	string							name;
		public	UnityEngine.Object				obj;

		public AssetInfo(AssetBundleDef.RESOURCE_TYPE set_type, string set_name, UnityEngine.Object set_obj)
		{
			this.type	= set_type;
			this.name	= set_name;
			this.obj	= set_obj;
		}
	}
	/// <summary>
	/// Every texture loaded for the model; its count is compared with the texture list to set the
	/// texture flag, and Release unloads and clears it.
	/// </summary>
	private	List< AssetInfo >		image_assets			= new List< AssetInfo >();

	private System.Random rand = new System.Random();

	/// <summary>
	/// Remembered by startRandomMotion only when the same motion group is requested twice in a row.
	/// </summary>
	private int before_mot_no = -1;
	private string before_mot_name = string.Empty;

	public int naviID { get; set; }

	public override void initModel()
	{
		base.initModel();

	}

	/// <summary>
	/// Does nothing when asked for the id already loaded and initialised; otherwise it tears down
	/// the previous model and starts the whole asynchronous load chain. The chain runs
	/// setModelJsonText, then load(null), then loadModelParam.
	/// </summary>
	public void Initialize(int navi_id)
	{
		if( (navi_id == this.naviID) && (this.isInitialized() == true) )
		{
			return;
		}

        Dbg.Log("Live2D_Initialize: navi_type=" + navi_id);

		// Flags are cleared before anything is loaded so no frame renders a half-loaded model.
		this.m_complete_params	= new CompleteLive2DParam(false, false, false, false, false, false);


		// 以前のモデルを解放
		this.Release();

		this.naviID				= navi_id;


		this.message_window.open();
		// NGUIの都合で一回起動指せて置いてから破棄しないとおかしくなる
		this.message_window.close();


		// 音声再生用のAudioSourceを作る
		this.asVoice			= gameObject.AddComponent<AudioSource>();
		this.asVoice.playOnAwake	= false;

		// Requires a MeshFilter on this object.
		bounds = GetComponent<MeshFilter>().mesh.bounds;

		// LAppViewの初期化
		view = new LAppView(this, transform);
		// The view is created before the JSON load starts because loadModelData calls
		// view.setupView from its callback.
		view.startAccel();

		// jsonロード
		this.setModelJsonText
		(
		 navi_id
		 ,(TextAsset modelJson)=>
		 {
		 	if(modelJson != null)
		 	{
		 		// modelJson is non-null here, so load parses it synchronously instead of fetching
		 		// a path.
		 		load(null);
		 	}
		 }
		);


		// HitAreaのイベントを定義する
		inputObject.Clear();
		inputObject.OnPressTouch += ( Vector3 pos )=>
		{
			// 操作があったらモデルの追随を止める
			homing_point = true;
			view.OnMouseDown_exe( pos , 1 );
		};
		inputObject.OnReleaseTouch += ( Vector3 pos )=>
		{ 
			view.OnMouseUp_exe( pos ); 
			homing_point = false;
		};
		inputObject.OnMoveTouch += ( Vector3 pos )=>
		{ 
			view.OnMouseDrag_exe( pos , 1 ); 
		};

		if (LAppDefine.DEBUG_LOG)
		{
			mainMotionManager.setMotionDebugMode(true);
		}

		if (LAppDefine.DEBUG_DRAW_HIT_AREA)
		{
			createHitAreaMaterial();
		}
	}

	/// <summary>
	/// Frees the model, stops and releases any playing voice, unbinds the current id's voice
	/// archive and unloads all tracked textures. It then marks the model uninitialised so the next
	/// Initialize with the same id reloads.
	/// </summary>
	public void Release()
	{
		if(live2DModel != null)
		{
			live2DModel.releaseModel();
		}

		if(sound2d != null && sound2d.player != null)
		{
			sound2d.player.Stop();
			sound2d.release();
			sound2d = null;
		}

		// 使用済みテクスチャを解放
		{
			SoundMgr	snd_mgr = ServiceLocator< SoundMgr >.Instance;
			string		cpk_path = string.Format(VOICE_FILE_NAME_FORMAT, this.naviID);
			snd_mgr.unbindCpkFile(cpk_path);

			foreach(AssetInfo asset_info in this.image_assets)
			{
				UnityEngine.Resources.UnloadAsset(asset_info.obj);
			}
			this.image_assets.Clear();
		}

		this.setInitialized(false);
	}

	private void OnDisable()
	{
		this.Release();
	}

	/// <summary>
	/// One flag per resource type; isComplete is true only when all six are true. Because this is a
	/// struct held in a field, the setters mutate it in place through this.m_complete_params.
	/// </summary>
	private struct CompleteLive2DParam
	{
		public	bool	m_model;
		public	bool	m_tex;
		public	bool	m_expression;
		public	bool	m_pose;
		public	bool	m_physics;
		public	bool	m_voice;

		public CompleteLive2DParam(bool set_model, bool set_tex, bool set_expression, bool set_pose, bool set_physics, bool set_voice)
		{
			this.m_model		= set_model;
			this.m_tex			= set_tex;
			this.m_expression	= set_expression;
			this.m_pose			= set_pose;
			this.m_physics		= set_physics;
			this.m_voice		= set_voice;
		}

		public void setModelParamComplete(bool cmp_model)
		{
			this.m_model = cmp_model;
		}
		public void setTextureComplete(bool cmp_tex)
		{
			this.m_tex = cmp_tex;
		}
		public void setExpressionComplete(bool cmp_expression)
		{
			this.m_expression = cmp_expression;
		}
		public void setPoseComplete(bool cmp_pose)
		{
			this.m_pose = cmp_pose;
		}
		public void setPhysicsComplete(bool cmp_physics)
		{
			this.m_physics = cmp_physics;
		}
		public void setVoiceComplete(bool cmp_voice)
		{
			this.m_voice = cmp_voice;
		}

		public bool isComplete()
		{
			bool cmp =	true;
			return
				(	this.m_model		== cmp) &&
				(	this.m_tex			== cmp) &&
				(	this.m_expression	== cmp) &&
				(	this.m_pose			== cmp) &&
				(	this.m_physics		== cmp) &&
				(	this.m_voice		== cmp);
		}
	}

	/// <summary>
	/// Draws here only in render mode 0; mode 1 is drawn from Update instead.
	/// </summary>
	void OnRenderObject()
	{
		if( this.is_stop )
		{
			return;
		}

		// モデルのロードが終わっていなかったら表示処理を行わない
		if( live2DModel == null )
		{
			return;
		}

		if( this.m_complete_params.isComplete() == false )
		{
			return;
		}

		if( live2DModel.getRenderMode() == 0 )
		{
			this.draw();
		}
	}

	protected override void Update()
	{
		if( this.is_stop )
		{
			return;
		}

		base.Update();


		// モデルのロードが終わっていなかったら更新処理を行わない
		if( live2DModel == null )
		{
			return;
		}

		if( this.m_complete_params.isComplete() == false )
		{
			return;
		}


		// 予約されたモーションがあったら再生する
		if( waitPlayData != null )
		{
			if( waitPlayData.is_motion_only )
			{
				this.startMotionOnly( waitPlayData.motion_name , waitPlayData.number , waitPlayData.priority );
			}
			else if( waitPlayData.number != - 1 )
			{
				this.startMotion( waitPlayData.motion_name , waitPlayData.number , waitPlayData.priority );
			}
			else
			{
				this.startRandomMotion( waitPlayData.motion_name , waitPlayData.priority );
			}
			waitPlayData = null;
		}


		// Touches are forwarded only when the last hit collider's name contains the Live2D bounds
		// marker. An Ended touch clears lastHitCollider, so forwarding stops until a new hit.
		if (isInitialized() && !isUpdating())
		{
			// UIとドラッグ処理を競合させない為に追加
			if(lastHitCollider != null)
			{
				if(LIVE2D_UI_BOUNDS.Contains(lastHitCollider.name))
				{
					UnityEngine.Touch[] touches = UnityEngine.Input.touches;

					foreach(UnityEngine.Touch t0 in touches)
					{
						Vector3 convposi = new Vector3(t0.position.x , t0.position.y , 0.0f);

						if(t0.phase == UnityEngine.TouchPhase.Began)
						{
							//ドラッグ開始処理
							view.OnMouseDown_exe(convposi , UnityEngine.Input.touches.Length);
						}
						else if(t0.phase == UnityEngine.TouchPhase.Moved)
						{
							// ドラッグ処理
							view.OnMouseDrag_exe(convposi , UnityEngine.Input.touches.Length);
						}
						else if(t0.phase == UnityEngine.TouchPhase.Ended)
						{
							// ドラッグ終了処理
							view.OnMouseUp_exe(convposi);
							lastHitCollider = null;
						}
					}
				}
			}

			// モデルの動作
			updateModel();

			// UnityはOpenGLモードで描画できないため、
			// 強制でPolygonModeを切り替えて描画する必要がある。
			if (live2DModel.getRenderMode() == 1)
			{
				draw();
			}
		}
	}

	/// <summary>
	/// Parses the setting JSON and then starts loading its resources. If modelJson is already set,
	/// it is used synchronously; otherwise, when a path is given, the file is fetched
	/// asynchronously and the flags flip in the callback. An IOException is logged and replaced by
	/// a plain Exception.
	/// </summary>
	public void load( String modelSettingPath )
	{
		updating	= true;
		initialized	= false;

		if (modelJson == null && modelSettingPath != null)
		{
			if (LAppDefine.DEBUG_LOG)
			{
				Dbg.Log("Load json : " + modelSettingPath);
			}

			try
			{
				ServiceLocator< Loader >.Instance.getFileAsync
				(
					AssetBundleDef.RESOURCE_TYPE.Other,
					modelSettingPath,
					modelSettingPath,
					( UnityEngine.Object obj , string path )=>
					{
						// A failed fetch leaves updating true and initialized false.
						if( obj == null )
						{
							return;
						}
						TextAsset tx = obj as TextAsset;
						modelSetting = new ModelSettingJson(tx);
						loadModelParam();

						updating = false;
						initialized = true;
					} ,
					this
				);
			}
			catch (System.IO.IOException e)
			{
				Dbg.Log(e.StackTrace);
				throw new System.Exception();
			}
		}
		else
		{
			if (LAppDefine.DEBUG_LOG)
			{
				Dbg.Log("Load json");
			}
			modelSetting = new ModelSettingJson(modelJson);
			loadModelParam();

			updating = false;
			initialized = true;
		}
	}

	public void play()
	{
		this.is_stop = false;
	}

	public void stop()
	{
		this.is_stop = true;
	}

	public bool isStop()
	{
		return this.is_stop;
	}

	/// <summary>
	/// Starts every resource load named by the setting and binds the voice archive. Each call only
	/// sets its flag when its own callback finishes, so the order of completion is not fixed.
	/// </summary>
	private void loadModelParam()
	{
		Dbg.Log("Start to load model");
		this.loadModelData(	modelSetting.getModelFile() ,
							modelSetting.getTextureFiles());

		this.loadExpressions(	modelSetting.getExpressionNames() ,
								modelSetting.getExpressionFiles());
		this.loadPhysics(modelSetting.getPhysicsFile());
		this.loadPose(modelSetting.getPoseFile());

		// CPKの読み込み
		{
			SoundMgr	snd_mgr = ServiceLocator< SoundMgr >.Instance;
			string		cpk_path = string.Format(VOICE_FILE_NAME_FORMAT, this.naviID);
			snd_mgr.bindCpkFile(cpk_path,
				()=>
				{
					this.m_complete_params.setVoiceComplete(true);
				}
			);
		}
	}

	/// <summary>
	/// Loads the model binary, then its textures, builds the model matrix, applies layout, initial
	/// parameters and part opacities, and sets up the view. A null model path or texture list marks
	/// both model and texture flags done immediately.
	/// </summary>
	public void loadModelData(string model_file_path, string[] tex_file_paths)
	{
		if( (model_file_path == null) || (tex_file_paths == null) )
		{
			this.m_complete_params.setModelParamComplete(true);
			this.m_complete_params.setTextureComplete(true);
			return;
		}

		try {
			if (LAppDefine.DEBUG_LOG)
			{
				Dbg.Log("Load model : " + model_file_path);
			}

			FileManager.loadTextAssetAsync
			(
				model_file_path,
				( TextAsset text )=>
				{
					if( text == null )
					{
						return;
					}

					// LoadModel
					this.live2DModel = Live2DModelUnity.loadModel( text.bytes );

					// LoadTexture
					for(int i = 0 ; i < tex_file_paths.Length ; i++)
					{
						string	texPath = tex_file_paths[ i ];

                        if (LAppDefine.DEBUG_LOG)
                        {
                            Dbg.Log("Load texture " + texPath);
                        }

						//拡張子取り除いて登録しているので、登録されたら削除す  る必要がある
						texPath = Regex.Replace( texPath , ".png$" , string.Empty ); 

						// Copied per iteration so each callback writes to its own texture slot
						// rather than the loop's final index.
						int index = i;
						TextureMgr.loadAsync
						(
							texPath,
							( Texture2D texture )=>
							{
								this.live2DModel.setTexture(index, texture);
								this.image_assets.Add( new AssetInfo( AssetBundleDef.RESOURCE_TYPE.Texture , texPath , texture ) );
								// The texture flag is set only when the count of tracked textures
								// equals the texture list length, e.g. after the third of three
								// callbacks.
								if( this.image_assets.Count == tex_file_paths.Length )
								{
									this.m_complete_params.setTextureComplete(true);
								}
							} ,
							this
						);
					}

					// MatrixSetup
					modelMatrix = new L2DModelMatrix(live2DModel.getCanvasWidth(), live2DModel.getCanvasHeight());
					// Defaults are width 2, z flipped and centred at the origin; any layout keys
					// present in the setting then override them.
					modelMatrix.setWidth(2);
					modelMatrix.multScale(1, 1, -1);
					modelMatrix.setCenterPosition(0, 0);

					// LayOutの設定
					Dictionary< String, float > layout = new Dictionary< String, float >();
					if ( modelSetting.getLayout(layout) )
					{
						if (layout.ContainsKey("width"))
							modelMatrix.setWidth(layout["width"]);
						if (layout.ContainsKey("height"))
							modelMatrix.setHeight(layout["height"]);

						if (layout.ContainsKey("x"))
							modelMatrix.setX(layout["x"]);
						if (layout.ContainsKey("y"))
							modelMatrix.setY(layout["y"]);
						if (layout.ContainsKey("center_x"))
							modelMatrix.centerX(layout["center_x"]);
						if (layout.ContainsKey("center_y"))
							modelMatrix.centerY(layout["center_y"]);
						if (layout.ContainsKey("top"))
							modelMatrix.top(layout["top"]);
						if (layout.ContainsKey("bottom"))
							modelMatrix.bottom(layout["bottom"]);
						if (layout.ContainsKey("left"))
							modelMatrix.left(layout["left"]);
						if (layout.ContainsKey("right"))
							modelMatrix.right(layout["right"]);
					}

					// Parameterの初期化
					for (int i = 0; i < modelSetting.getInitParamNum(); i++)
					{
						String id = modelSetting.getInitParamID(i);
						float value = modelSetting.getInitParamValue(i);

						live2DModel.setParamFloat(id, value);
					}
					// パーツの不透明度を初期化
					for (int i = 0; i < modelSetting.getInitPartsVisibleNum(); i++)
					{
						String id = modelSetting.getInitPartsVisibleID(i);
						float value = modelSetting.getInitPartsVisibleValue(i);

						live2DModel.setPartsOpacity(id, value);
					}

					// 自動まばたき
					eyeBlink = new L2DEyeBlink();


					// その他の初期化
					view.setupView( live2DModel.getCanvasWidth() , live2DModel.getCanvasHeight() );

					this.m_complete_params.setModelParamComplete(true);
				}
			);
		} catch(System.IO.IOException e) {
			Dbg.Log(e.StackTrace);
			throw new System.Exception();
		}
	}

	/// <summary>
	/// Loads each expression file into a dictionary keyed by the name at the same index. The
	/// expression flag is set once the dictionary holds as many entries as there are files. An
	/// empty or null file list marks the flag done at once, and a duplicate name makes
	/// Dictionary.Add throw.
	/// </summary>
	public void loadExpressions(string[] names, string[] fileNames)
	{
		// NOTE : nameはないが、表現がないのはおかしい
		if( (fileNames == null) || (fileNames.Length == 0)) 
		{
			this.m_complete_params.setExpressionComplete(true);
			return;
		}

		expressions = new Dictionary< String, AMotion >();

		try {
			for (int i = 0; i < fileNames.Length; i++)
			{
				if (LAppDefine.DEBUG_LOG)
				{
					Dbg.Log("Load expression : " + fileNames[i]);
				}
				int index = i;
				FileManager.openAsync
				(
					fileNames[index] ,
					(UnityEngine.Object obj , string path)=>
					{
						TextAsset tx = obj as TextAsset;

						this.expressions.Add(names[index], L2DExpressionMotion.loadJson(tx.bytes) );
						if(this.expressions.Count == fileNames.Length)
						{
							this.m_complete_params.setExpressionComplete(true);
						}
					}
				);
			}
		} catch(System.IO.IOException e){
			Dbg.Log(e.StackTrace);
		}
	}

	/// <summary>
	/// Decodes the pose file as UTF-8 and parses it; a null name marks the pose flag done without
	/// loading.
	/// </summary>
	public void loadPose(String fileName)
	{
		if(fileName == null)
		{
			this.m_complete_params.setPoseComplete(true);
			return;
		}

		if (LAppDefine.DEBUG_LOG)
		{
			Dbg.Log("Load json : " + fileName);
		}

		try
		{
			FileManager.openAsync
			(
				fileName ,
				(UnityEngine.Object obj , string path)=>
				{
					TextAsset				tx			= obj as TextAsset;
					byte[]					buf			= tx.bytes;
					System.Text.Encoding	enc			= System.Text.Encoding.GetEncoding("UTF-8");
					string					strJson		= enc.GetString(buf);

					pose = L2DPose.load(strJson.ToCharArray());

					this.m_complete_params.setPoseComplete(true);
				}
			);
		} catch(System.IO.IOException e) {
			Dbg.Log(e.StackTrace);
		}
	}

	/// <summary>
	/// Same flow as loadPose for the physics file; a null name marks the flag done at once.
	/// </summary>
	public void loadPhysics(String fileName)
	{
		if(fileName == null)
		{
			this.m_complete_params.setPhysicsComplete(true);
			return;
		}

		if (LAppDefine.DEBUG_LOG)
		{
			Dbg.Log("Load json : " + fileName);
		}

		try
		{
			FileManager.openAsync
			(
				fileName ,
				(UnityEngine.Object obj , string path)=>
				{
					TextAsset				tx			= obj as TextAsset;
					byte[]					buf			= tx.bytes;
					System.Text.Encoding	enc			= System.Text.Encoding.GetEncoding("UTF-8");
					string					strJson		= enc.GetString(buf);

					physics = L2DPhysics.load(strJson.ToCharArray());

					this.m_complete_params.setPhysicsComplete(true);
				}
			);
		} catch(System.IO.IOException e) {
			Dbg.Log(e.StackTrace);
		}
	}

	/// <summary>
	/// Builds one frame of parameters in a fixed order. It restores the saved base, applies the
	/// motion (or blinking if no motion ran), then saves that as the new base. Expression, drag,
	/// idle sway, breath, tilt, physics, lip sync and pose are then layered on before the model is
	/// updated.
	/// </summary>
	void updateModel()
	{
		view.update( Input.acceleration );
		if(live2DModel == null){
			if( LAppDefine.DEBUG_LOG )
			{
				Dbg.Log("Can not update there is no model data");
			}
			return;
		}

		long timemsec = UtSystem.getUserTimeMSec() - startTimeMSec;
		double t = ( timemsec ) / 1000.0;
		// cycle is t·2π, so sin(cycle / 6.5345) repeats every 6.5345 seconds; each divisor below
		// is the period in seconds of that sway.
		double cycle = t * 2 * System.Math.PI;

		if (mainMotionManager.isFinished())
		{
			// An empty motion queue falls back to a random "idle" motion at priority 1.
			startRandomMotion("idle", 1);
		}
		live2DModel.loadParam();
		bool main = mainMotionManager.updateParam(live2DModel);
		if (!main)
		{
			eyeBlink.updateParam(live2DModel);
		}

		// Saving here, before the additive layers, means loadParam next frame starts from motion
		// output without last frame's drag and sway.
		live2DModel.saveParam();

		if (expressionManager != null)
		{
			expressionManager.updateParam(live2DModel);
		}

		live2DModel.addToParamFloat(PARAM_ANGLE_X, dragX * 30, 1);
		live2DModel.addToParamFloat(PARAM_ANGLE_Y, dragY * 30, 1);
		live2DModel.addToParamFloat(PARAM_ANGLE_Z, (dragX * dragY) * -30, 1);

		live2DModel.addToParamFloat(PARAM_BODY_X, dragX, 10);

		live2DModel.addToParamFloat(PARAM_EYE_BALL_X, dragX, 1);
		live2DModel.addToParamFloat(PARAM_EYE_BALL_Y, dragY, 1);

		live2DModel.addToParamFloat(PARAM_ANGLE_X, (float)(15 * System.Math.Sin(cycle / 6.5345)), 0.5f);
		live2DModel.addToParamFloat(PARAM_ANGLE_Y, (float)(8 * System.Math.Sin(cycle / 3.5345)), 0.5f);
		live2DModel.addToParamFloat(PARAM_ANGLE_Z, (float)(10 * System.Math.Sin(cycle / 5.5345)), 0.5f);
		live2DModel.addToParamFloat(PARAM_BODY_X, (float)(4 * System.Math.Sin(cycle / 15.5345)), 0.5f);
		// Breath runs from 0 to 1, e.g. 0.5 at t = 0 and 1.0 a quarter period later.
		live2DModel.setParamFloat(PARAM_BREATH, (float)(0.5f + 0.5f * System.Math.Sin(cycle / 3.2345)), 1);
		live2DModel.addToParamFloat(PARAM_ANGLE_X, 90 * accelX, 0.5f);
		live2DModel.addToParamFloat(PARAM_ANGLE_Z, 10 * accelX, 0.5f);

		if (physics != null)
		{
			physics.updateParam(live2DModel);
		}

		if (lipSync)
		{
			if( this.sound2d != null )
			{
				if( this.sound2d.isEnd() == false )
				{
					// おしゃべり
					this.lipSyncValue += lipcollect;

					// Example: 0.99 + 0.03 = 1.02 is clamped to 1 and the step becomes -0.03, so
					// the mouth then closes.
					if( this.lipSyncValue > 1.0f )
					{
						this.lipSyncValue	= 1.0f;
						this.lipcollect		*= -1.0f;
					}else if( this.lipSyncValue < 0.0f )
					{
						this.lipcollect		*= -1.0f;
						this.lipSyncValue	= 0.0f;
					}
				}else
				{
					this.lipSyncValue	= 0.0f;

					// しゃべり終了
					if( this.is_play_motion == false )
					{
						this.sound2d		= null;
						this.message_window.close();
					}
				}
			}

			// LIVE2Dの口パク処理
			live2DModel.setParamFloat(PARAM_MOUTH_OPEN_Y, this.lipSyncValue, 0.8f);
		}

		if (pose != null)
		{
			pose.updateParam(live2DModel);
		}

		this.live2DModel.update();
	}

	/// <summary>
	/// Builds the final transform by applying the Live2D model matrix first, then a 90° X rotation,
	/// then a scale of half the mesh's x and z extents, then the object's world matrix. For bounds
	/// size (2, 0, 2) the scale is (1, 1, 1).
	/// </summary>
	public void draw()
	{

		Matrix4x4	game_object_matrix			= this.transform.localToWorldMatrix;
		Matrix4x4	to_directx_matrix			= Matrix4x4.identity;
		Matrix4x4	scaling_matrix_for_y			= Matrix4x4.identity;

		// YZ入れ替え
		to_directx_matrix.SetTRS(
			Vector3.zero ,
			Quaternion.Euler( 90.0f , 0.0f , 0.0f ) ,
			Vector3.one
		);

		Vector3	diff;
		diff	= this.bounds.size;
		diff.x	/= 2.0f;
		diff.y	= 1.0f;
		diff.z	/= 2.0f;
		scaling_matrix_for_y.SetTRS(	Vector3.zero, Quaternion.identity, diff );


		Matrix4x4	live2d_unimatrix_fourbyfour		= Matrix4x4.identity;
		float[]		live2d_matrix_array				= this.modelMatrix.getArray();
		// The 16 values are copied by flat index into Unity's single-index accessor, which is
		// column-major.
		for( int i = 0 ; i < 16 ; i++ )
		{
			live2d_unimatrix_fourbyfour[ i ] = live2d_matrix_array[ i ];
		}

		Matrix4x4	conposit_matrix = game_object_matrix * scaling_matrix_for_y * to_directx_matrix * live2d_unimatrix_fourbyfour;

		this.live2DModel.setMatrix( conposit_matrix );

		this.live2DModel.draw();

		if (LAppDefine.DEBUG_DRAW_HIT_AREA)
		{
			drawHitArea( conposit_matrix );
		}
	}

	/// <summary>
	/// Debug drawing: for each hit area found in the model, draws the axis-aligned box around its
	/// transformed points as four red line segments. Areas whose draw id is not in the model are
	/// skipped.
	/// </summary>
	public void drawHitArea(Matrix4x4 m3)
	{
		mtHitArea.SetPass(0);
		GL.PushMatrix();
		GL.MultMatrix(m3);
		// Present contents to screen
		GL.Begin(GL.LINES);

		GL.Color(new Color(1.0f, 0.0f, 0.0f, 0.5f));

		int hit_areas_num = modelSetting.getHitAreasNum();
		for (int hit_areas_loop = 0; hit_areas_loop < hit_areas_num; hit_areas_loop++)
		{
			String drawID = modelSetting.getHitAreaID(hit_areas_loop);

			int drawIndex = live2DModel.getDrawDataIndex(drawID);

			if (drawIndex < 0)
			{
				continue;
			}

			float[] points = live2DModel.getTransformedPoints(drawIndex);

			// The box starts from canvas width and height on the low sides and 0 on the high
			// sides, so the low edges never exceed the canvas size and the high edges never go
			// below 0.
			float left = live2DModel.getCanvasWidth();
			float top = 0;
			float right = live2DModel.getCanvasHeight();
			float bottom = 0;

			for (int len = 0; len < points.Length; len = len + 2)
			{
				float x = points[len];
				float y = points[len + 1];

				if (x < left)
				{
					left = x;
				}
				if (x > top)
				{
					top = x;
				}
				if (y < right)
				{
					right = y;
				}
				if (y > bottom)
				{
					bottom = y;
				}
			}

			GL.Vertex(new Vector3(left, right, 0));
			GL.Vertex(new Vector3(top, right, 0));
			GL.Vertex(new Vector3(top, right, 0));
			GL.Vertex(new Vector3(top, bottom, 0));
			GL.Vertex(new Vector3(top, bottom, 0));
			GL.Vertex(new Vector3(left, bottom, 0));
			GL.Vertex(new Vector3(left, bottom, 0));
			GL.Vertex(new Vector3(left, right, 0));
		}

		GL.End();
		GL.PopMatrix();
	}

	/// <summary>
	/// Picks a motion at random from a group and plays it through joinMotion. Before loading
	/// completes it parks the request with number -1. It is ignored while a voice is playing,
	/// without settings, or while the scene is loading resources.
	/// </summary>
	public void startRandomMotion(String name, int priority)
	{
		if (this.is_stop)
		{
			return;
		}

		// モデルのロードが終わっていなかったら更新処理を行わない
		if( this.m_complete_params.isComplete() == false )
		{
			if(this.waitPlayData == null)
			{
				this.waitPlayData			= new PlayData();
				this.waitPlayData.motion_name	= name;
				this.waitPlayData.number		= -1;
				this.waitPlayData.priority	= priority;
			}
			return;
		}

		if( this.sound2d != null )
		{
			return;
		}


		if( this.modelSetting == null )
		{
			return;
		}

		// シーンリソースの読込中は動作させない
		if (!TSingleton<scene.SimpleSceneMgr>.Instance.step_none)
		{
			return;
		}

		int no      = modelSetting.getMotionNum(name);
		// NextDouble is in [0, 1), so with 3 motions the index is 0, 1 or 2; an empty group gives
		// 0.
		int rand_no = (int)(rand.NextDouble() * no);
		if (name == before_mot_name)
		{
			before_mot_no = before_mot_no == rand_no && no != 0 ? (rand_no + 1) % no : rand_no;
		}

		before_mot_name = name;

		StartCoroutine(joinMotion(name, rand_no, priority));
	}

	/// <summary>
	/// Plays one motion by group and index once it can reserve the priority. After the asynchronous
	/// load it stops any voice, closes the message window and plays the motion. When the motion's
	/// message maps to a voice id, it plays it as a voice motion, then applies the motion's
	/// expression and shows its message.
	/// </summary>
	public void startMotion(String name, int no, int priority)
	{
		if (this.is_stop)
		{
			return;
		}

		// モデルのロードが終わっていなかったら更新処理を行わない
		if( this.m_complete_params.isComplete() == false )
		{
			if(this.waitPlayData == null)
			{
				this.waitPlayData				= new PlayData();
				this.waitPlayData.motion_name	= name;
				this.waitPlayData.number		= no;
				this.waitPlayData.priority	= priority;
			}
			return;
		}

		// シーンリソースの読込中は動作させない
		if (!TSingleton<scene.SimpleSceneMgr>.Instance.step_none)
		{
			return;
		}

		String motionName = modelSetting.getMotionFile(name, no);

		if ( (motionName == null) || motionName.Equals(string.Empty) )
		{
			if (LAppDefine.DEBUG_LOG)
			{
				Dbg.Log("Motion name is invalid");
			}

			return;
		}

		// A failed reservation means something of equal or higher claim is active; the request is
		// dropped, not queued.
		if (!mainMotionManager.reserveMotion(priority) )
		{
			if (LAppDefine.DEBUG_LOG)
			{
				Dbg.Log("Do not play because book already playing, or playing a motion already");
			}
			return;
		}

		FileManager.loadAssetsMotionAsync
		(
			motionName,
			( Live2DMotion motion )=>
			{
				if( motion == null)
				{
					Dbg.Log("Failed to read the motion.");
					// Clears the reservation so later requests are not blocked by this failed
					// load.
					mainMotionManager.setReservePriority(0);
					return;
				}

				motion.setFadeIn( modelSetting.getMotionFadeIn(name, no) );
				motion.setFadeOut( modelSetting.getMotionFadeOut(name, no) );

				if( this.sound2d != null )
				{
					// しゃべり終了させる
					if( this.sound2d.player != null )
					{
						this.sound2d.player.Stop();
					}
					this.sound2d.release();
					this.sound2d	= null;
				}

				// メッセージが残っていたら消す
				this.message_window.close();


				// モーションIDと紐づいたメッセージセットIDを取得する
				int message_id = 0;
				string message_info = modelSetting.getMotionMessage(name, no);

				if (!string.IsNullOrEmpty(message_info))
				{
					// Parsing into 0 as fallback; only a positive message id leads to voice lookup
					// and the message window.
					Global.parseInt(out message_id, modelSetting.getMotionMessage(name, no ) , 0 );
				}

				int voice_id = 0;
				if(message_id > 0)
				{
					voice_id = TSingleton<NaviCommentDataContainer>.Instance.getCommentVoiceID( this.naviID , message_id );
				}

				if(voice_id > 0)
				{
					// メッセージとモーションにボイスがあったらボイスモーション
					startVoiceMotion(	motion ,
						voice_id ,
						priority);
				}else
				{
					if (LAppDefine.DEBUG_LOG)
					{
						Dbg.Log("Start motion : " + motionName);
					}
					mainMotionManager.startMotionPrio(motion, priority);
				}

				setExpression(modelSetting.getMotionExpression(name, no));

				//　手動で切られない限り指定時間再生されたら自動で閉じる
				if(message_id > 0)
				{
					setMessage(message_id );
				}
			}
		);
	}

	/// <summary>
	/// Same reservation and loading flow as startMotion, but without message or voice. The parked
	/// request is marked motion-only so Update replays it through this method.
	/// </summary>
	public void startMotionOnly(String name, int no, int priority)
	{
		if (this.is_stop)
		{
			return;
		}

		// モデルのロードが終わっていなかったら更新処理を行わない
		if( this.m_complete_params.isComplete() == false )
		{
			if(this.waitPlayData == null)
			{
				this.waitPlayData				= new PlayData();
				this.waitPlayData.motion_name	= name;
				this.waitPlayData.number		= no;
				this.waitPlayData.priority		= priority;
				this.waitPlayData.is_motion_only = true;
			}
			return;
		}

		// シーンリソースの読込中は動作させない
		if (!TSingleton<scene.SimpleSceneMgr>.Instance.step_none)
		{
			return;
		}

		String motionName = modelSetting.getMotionFile(name, no);

		if ( (motionName == null) || motionName.Equals(string.Empty) )
		{
			if (LAppDefine.DEBUG_LOG)
			{
				Dbg.Log("Motion name is invalid");
			}

			return;
		}

		if (!mainMotionManager.reserveMotion(priority) )
		{
			if (LAppDefine.DEBUG_LOG)
			{
				Dbg.Log("Do not play because book already playing, or playing a motion already");
			}
			return;
		}

		FileManager.loadAssetsMotionAsync
		(
			motionName,
			( Live2DMotion motion )=>
			{
				if( motion == null)
				{
					Dbg.Log("Failed to read the motion.");
					mainMotionManager.setReservePriority(0);
					return;
				}

				motion.setFadeIn( modelSetting.getMotionFadeIn(name, no) );
				motion.setFadeOut( modelSetting.getMotionFadeOut(name, no) );

				if( this.sound2d != null )
				{
					// しゃべり終了させる
					if( this.sound2d.player != null )
					{
						this.sound2d.player.Stop();
					}
					this.sound2d.release();
					this.sound2d	= null;
				}

				// メッセージが残っていたら消す
				this.message_window.close();

				if (LAppDefine.DEBUG_LOG)
				{
					Dbg.Log("Start motion : " + motionName);
				}
				mainMotionManager.startMotionPrio(motion, priority);

				setExpression(modelSetting.getMotionExpression(name, no));
			}
		);
	}

	/// <summary>
	/// Plays the motion and a supplied clip on the AudioSource created in Initialize; this path
	/// does not set sound2d, so it does not drive lip sync.
	/// </summary>
	public void startVoiceMotion(AMotion motion, AudioClip acVoice, int priority)
	{
		mainMotionManager.startMotionPrio(motion, priority);
		// Start Motion
		asVoice.clip		= acVoice;
		asVoice.loop		= false;
		asVoice.panLevel	= 0.0f;
		asVoice.Play();

	}

	/// <summary>
	/// The returned sound handle drives lip sync in updateModel and blocks startRandomMotion until
	/// it is cleared.
	/// </summary>
	public void startVoiceMotion(AMotion motion, int atmVoiceID, int priority)
	{
		mainMotionManager.startMotionPrio(motion, priority);
		sound2d = Sound.onShotVoice(atmVoiceID, 1);
	}

	/// <summary>
	/// Empty names and names not loaded as expressions are ignored.
	/// </summary>
	public void setExpression(string name)
	{
		if(string.IsNullOrEmpty(name))
		{
			return;
		}

		if(!expressions.ContainsKey(name))
		{
			return;
		}

		if (LAppDefine.DEBUG_LOG)
		{
			Dbg.Log("Setting expression : " + name);
		}
		AMotion motion = expressions[name];
		expressionManager.startMotion(motion, false);
	}

	public void setRandomExpression()
	{
		// Uniform pick over the loaded expression names, e.g. 4 names give an index from 0 to 3.
		int no = (int)(rand.NextDouble() * expressions.Count);

		string[] keys = new string[expressions.Count];
		expressions.Keys.CopyTo(keys, 0);
		setExpression(keys[no]);
	}

	public void setMessage(int msg_id)
	{
		if(this.message_window != null)
		{

			// メッセージを開く
			this.message_window.open();

			// 文字を登録する
			this.message_window.setMsg(TSingleton< NaviCommentDataContainer >.getInstance.getCommentText(this.naviID , msg_id));

		}
	}

	/// <summary>
	/// Finds the first hit area whose name equals id, takes the bounding box of its transformed
	/// points and returns whether the point lies inside, edges included. An unknown name, a draw id
	/// missing from the model, or no settings all return false.
	/// </summary>
	public bool hitTest(String id, float testX, float testY)
	{
		if (modelSetting == null)
		{
			return false;
		}

		for (int hitAreasLoop = 0, hitAreasLength = modelSetting.getHitAreasNum(); hitAreasLoop < hitAreasLength; hitAreasLoop++)
		{
			if (id.Equals(modelSetting.getHitAreaName(hitAreasLoop)))
			{

				String drawID = modelSetting.getHitAreaID(hitAreasLoop);
				int drawIndex = live2DModel.getDrawDataIndex(drawID);

				if (drawIndex < 0)
				{
					return false;
				}

				float[] points = live2DModel.getTransformedPoints(drawIndex);

				float left = live2DModel.getCanvasWidth();
				float top = 0;
				float right = live2DModel.getCanvasHeight();
				float bottom = 0;

				for (int j = 0; j < points.Length; j = j + 2)
				{
					float x = points[j];
					float y = points[j + 1];

					if (x < left){ left = x;}
					if (x > top){ top = x;}
					if (y < right){ right = y;}
					if (y > bottom){ bottom = y;}
				}

				float tx = testX;
				float ty = testY;

				bool inside = (left <= tx && tx <= top && right <= ty && ty <= bottom);

				return inside;
			}
		}

		return false;
	}



	/// <summary>
	/// Only acts when the last hit collider is the Live2D bounds area; a flick on head or body
	/// starts a random "tap_body" motion at priority 2.
	/// </summary>
	public void flickEvent(float x , float y)
	{
		Dbg.Log("flick x:" + x + " y:" + y); 

		if(lastHitCollider == null)
		{
			// 当たり判定がなければ処理しない
			return;
		}

		if(LIVE2D_UI_BOUNDS.Contains(lastHitCollider.name))	// Live2DのUIだったら
		{
			if (hitTest("head", x , y))
			{
				if (LAppDefine.DEBUG_LOG)
				{
					Dbg.Log("Flick face");
				}
				startRandomMotion("tap_body", 2);
			}else if (hitTest( "body" , x , y))
			{
				Dbg.Log("Flick body");
				startRandomMotion("tap_body", 2);
			}
		}
	}

	private void createHitAreaMaterial()
	{
		// The material is built from inline shader source with alpha blending, no culling and no
		// depth writes, and it takes vertex colour from GL.Color.
		mtHitArea = new Material(
			"Shader \"Lines/HitArea\" {" +
			"SubShader {" +
			"    Pass {" +
			"        Blend SrcAlpha OneMinusSrcAlpha " +
			"      Cull Off " +
			"      ZWrite Off " +
			"      ZTest Less " +
			"      Fog { Mode Off } " +
			"      BindChannels { " +
			"          Bind \"Vertex\", vertex " +
			"          Bind \"Color\", color " +
			"      }" +
			"} " +
			"} " +
			"}");
		// Hidden and never saved, so it stays out of the hierarchy and scene files.
		mtHitArea.hideFlags = HideFlags.HideAndDontSave;
		mtHitArea.shader.hideFlags = HideFlags.HideAndDontSave;
	}

	/// <summary>
	/// Head is tested before body, so a point inside both counts as head; either way a random
	/// "tap_body" motion is requested, and the result is true even when nothing was hit.
	/// </summary>
	public bool tapEvent(float x, float y)
	{
		if (LAppDefine.DEBUG_LOG)
		{
			Dbg.Log("tapEvent view x:" + x + " y:" + y);
		}
		if (hitTest("head", x, y))
		{
			if (LAppDefine.DEBUG_LOG)
			{
				Dbg.Log("Tapped face");
			}
			startRandomMotion("tap_body", 2);
		}
		else if (hitTest("body", x, y))
		{
			if (LAppDefine.DEBUG_LOG)
			{
				Dbg.Log("Tapped body");
			}
			startRandomMotion("tap_body", 2);
		}

		return true;
	}

	public void shakeEvent()
	{
		if (LAppDefine.DEBUG_LOG)
		{
			Dbg.Log("Shake Event");
		}
		// Priority 3 is the highest used by these event handlers (idle 1, taps 2).
		startRandomMotion("shake", 3);
	}

	public Bounds getBounds()
	{
		return this.bounds;
	}

	/// <summary>
	/// Coroutine that plays at most one motion sequence at a time. It waits frame by frame until
	/// the priority can be reserved, then releases the reservation so startMotion can reserve it
	/// again itself, and may chain one "joint" motion. It clears is_play_motion when the motion
	/// ends or drops to priority 1 or lower.
	/// </summary>
	private System.Collections.IEnumerator joinMotion(string motion_type, int no, int priority = 2)
	{
		if (this.is_play_motion)
		{
			yield break;
		}

		this.is_play_motion = true;

		while (!mainMotionManager.reserveMotion(priority))
		{
			yield return null;
		}
		mainMotionManager.setReservePriority(0);
		startMotion(motion_type, no, priority);

		string joint_mot = modelSetting.getMotionJoint(motion_type, no);
		if (!string.IsNullOrEmpty(joint_mot))
		{
			for (int i = 0, cnt = modelSetting.getMotionNum("joint"); i < cnt; i++)
			{
				// The first "joint" motion whose name appears inside the joint string is chosen;
				// the rest are not tried.
				if (joint_mot.Contains(modelSetting.getMotionName("joint", i)))
				{
					while (!mainMotionManager.reserveMotion(priority))
						yield return null;
					mainMotionManager.setReservePriority(0);
					startMotion("joint", i, priority);
					break;
				}
			}
		}

		while (!mainMotionManager.isFinished())
		{
			if (mainMotionManager.getCurrentPriority() <= 1)
				break;
			yield return null;
		}
		this.is_play_motion = false;
	}

	/// <summary>
	/// One above the currently playing priority, e.g. 2 gives 3, so a motion started with it
	/// outranks the current one.
	/// </summary>
	public int getForcePlayPriority()
	{
		int current_pri = mainMotionManager.getCurrentPriority();
		return	( current_pri = current_pri + 1 );
	}

	/// <summary>
	/// Looks up the character's folder and fetches its setting JSON asynchronously. The folder is
	/// used twice in the path, e.g. folder "abc" gives "Live2D/abc/abc.model.json". An unknown id
	/// logs an error, and on a failed or non-text fetch the callback is never invoked.
	/// </summary>
	private void setModelJsonText(int navi_id, System.Action< TextAsset > on_create_func)
	{
		// 数値のみの情報を参照
		NaviCsvData	csv_data = TSingleton< NaviDataContainer >.getInstance.getNaviCsvData( navi_id );
		if( csv_data == null)
		{
			Dbg.LogError("Not Exists NaviID : " + navi_id);
			return;
		}

		// 文字でロード
		string	navi_model_path	= string.Format( NAVI_FILE_PATH_FORMAT , csv_data.folder_name , csv_data.folder_name );
		ServiceLocator< Loader >.Instance.getFileAsync
		(
			AssetBundleDef.RESOURCE_TYPE.Other ,
			navi_model_path ,
			navi_model_path ,
			( UnityEngine.Object navi_json , string path )=>
			{
				if(navi_json == null)
				{
					return;
				}
				this.modelJson	= navi_json as TextAsset;
				if( this.modelJson != null )
				{
					on_create_func(this.modelJson);
				}
			} ,
			this
		);
	}

	/// <summary>
	/// Saves the model's parameters on pause and restores them on resume; nothing happens before a
	/// model exists.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		Dbg.Log("OnApplication_Pause:" + pauseStatus);

		// モデルをロード済みだったら
		if( live2DModel != null)
		{
			if(pauseStatus == true)
			{
				this.live2DModel.saveParam();
			}else
			{
				// OnApplicationPauseで、live2dの状態がおかしくなるので、修正する
				// 厳密にはOnApplicationPauseの順番がおかしい。
				// unityのDestroyObjectを行っている処理にて、live2dをPauseされても
				Dbg.Log("OnApplication_Pause_load_start:");
				this.live2DModel.loadParam();
				Dbg.Log("OnApplication_Pause_load_end:");
			}
		}
	}

	/// <summary>
	/// Only logs; focus changes do not touch the model.
	/// </summary>
	private void OnApplicationFocus( bool pauseStatus )
	{
		Dbg.Log("OnApplication_Focus:" + pauseStatus);
	}
}
