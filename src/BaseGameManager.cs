/*
 * Acts as the per-scene controller singleton. Awake caches child components, and the Start
 * coroutine wires up shared singletons and text data. Start then builds gimmick helpers whose
 * initial state depends on the stage number, SceneManager.NowSceneID + 1. Object taps arrive
 * through the public virtual On... handlers, which open a zoom view or a named up screen, swap
 * paired GameObjects, play a sound, or start a text. Every text run goes through the AddToStart...
 * family: it stops all stored text coroutines, stores the new enumerator in textsend under its tag
 * and starts it. Derived managers hook in through Init, SetText and handler overrides.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameExtention;
using Prefab;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Derived scene managers override the virtual hooks. The stage-number branches here set the
/// default behaviour for every stage.
/// </summary>
public class BaseGameManager : Singleton<BaseGameManager>
{
	/// <summary>
	/// テキスト送りメソッド記憶コレクション
	/// </summary>
	protected Dictionary<string, IEnumerator> textsend = new Dictionary<string, IEnumerator>();

	/// <summary>
	/// Maps "Up" + object name to the tag to replay when that up screen closes. Common-text tags
	/// are stored with a "_common" suffix so OnUpScreenClose can choose the right text source.
	/// </summary>
	protected Dictionary<string, string> uptext = new Dictionary<string, string>();

	/// <summary>
	/// シーンギミック処理に必須なコンポーネントをキャッシュ
	/// </summary>
	protected InputEventTrigger input;
	/// <summary>
	/// bgeffect and stagefade are found among the children in Awake. blur is read from the view
	/// camera and may be null, which CameraEffect allows for.
	/// </summary>
	protected BackGroundEffect bgeffect;
	protected StageFade stagefade;
	protected Blur blur;

	/// <summary>
	/// Digits shown on the rooftop lock-box panels; GardenLockBoxCheck steps an index through this
	/// list.
	/// </summary>
	protected List<string> number_values = new List<string>() { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", };
	/// <summary>
	/// Current index into number_values for each panel. The handlers only use indices 0 to 2, and
	/// every entry starts at 1.
	/// </summary>
	protected List<int> number_counts = new List<int>() { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, };


	/// <summary>
	/// 各シーンのギミック動作に必要なコンポーネントをキャッシュ
	/// </summary>
	protected TeddyBearObj teddybear;
	protected OwlObj owl;
	protected RecordObj record;
	protected ClockBordObj clockbord;
	protected ShelfRightBox shelf_rightbox;
	protected CaseObj coincase;
	protected CaseObj specimen;
	protected BoxObj gr_leftbox;
	protected Camera3D camera3d;

	/// <summary>
	/// Preset area colors, each built from RGB arguments plus alpha 1 through MathColor.RGBtoColor.
	/// </summary>
	protected Color garden_color = MathColor.RGBtoColor(   0f, 177f, 255f, 1f );
	protected Color indoor_color = MathColor.RGBtoColor(  90f,  90f,  90f, 1f );
	protected Color underground_color = MathColor.RGBtoColor(  32f,  32f,  32f, 1f );


	/// <summary>
	/// 庭園の金芽ぜんまいギミック用データ
	/// </summary>
	protected List<TweenRotation> tweensprouts = new List<TweenRotation>();
	/// <summary>
	/// The 左/右 spin sequence entered on the sprout. SproutRoteCheck clears it once its length is
	/// exactly 8.
	/// </summary>
	protected string sprout_rote;



	/// <summary>
	/// 地下室の施錠金庫ギミック用データ
	/// </summary>
	protected St16LockBoxObj st16box;


	/// <summary>
	/// Set only by OnApplicationPause, so a resume can tell whether it follows a recorded pause.
	/// </summary>
	public bool IsPause
	{
		get; protected set;
	}

	/// <summary>
	/// Found in Awake, then initialised in GameInit with the text window and toolbar.
	/// </summary>
	public ZoomScreen GetZoomScreen
	{
		get;
		private set;
	}

	/// <summary>
	/// Runs before Start, so these cached components exist when Start and GameInit use them. blur
	/// is read from ViewCamera, so a child Camera must be present or this method fails.
	/// </summary>
	protected virtual void Awake()
	{

		ViewCamera = transform.GetComponentInChildren<Camera>();
		input = transform.GetComponentInChildren<InputEventTrigger>();
		stagefade = transform.GetComponentInChildren<StageFade>();
		bgeffect = transform.GetComponentInChildren<BackGroundEffect>();
		blur = ViewCamera.GetComponent<Blur>();
		GetZoomScreen = transform.GetComponentInChildren<ZoomScreen>();

	}
	/// <summary>
	/// The order matters. Singletons and text data are fetched first, then SetText and GameInit
	/// run, then the derived Init coroutine, then UI setup, and finally the fade wait.
	/// </summary>
	private IEnumerator Start()
	{

		// Initialised before anything else here; GameInit later branches on
		// SceneManager.NowSceneID.
		SceneManager.Init();
		GetUI = Singleton<UIManager>.Instance;
		GetTextWindow = Singleton<TextWindow>.Instance;
		GetItem = Singleton<ItemManager>.Instance;
		GetItem.Init();

		GetCommonText = GameDataExtension.Data.CommonText;
		GetStageText = GameDataExtension.Data.StageText;

		GetStageGroup = Singleton<StageGroup>.Instance;
		GetStageGroup.IsObjColl = true;
		// Starts the background effect from the first stage group's background sprite, so
		// GroupList must hold at least one entry.
		this.bgeffect.SetPoint( GetStageGroup.GroupList[0].BackGroundSprite );

		GetUpScreen = Singleton<UpScreenGroup>.Instance;

		GetStageClear = Singleton<StageClear>.Instance;

		// SetText runs before GameInit and before the derived Init, so overrides can prepare text
		// before any gimmick is built.
		SetText();

		// GameInit passes GetTextWindow and GetUI.GetToolBar to ZoomScreen.Init, so it must come
		// after those properties are assigned above.
		this.GameInit();

		// The derived Init coroutine must complete before the UI is initialised.
		yield return StartCoroutine(Init());

		GetUI.Init();

		// Start finishes only after IFade; by default that is the first frame on which
		// CameraFade.IsActive is false.
		yield return StartCoroutine(IFade());


	}
	/// <summary>
	/// Hook for derived managers. The default waits one frame.
	/// </summary>
	protected virtual IEnumerator Init()
	{
		yield return null;
	}

	protected virtual IEnumerator IFade()
	{
		yield return new WaitWhile(() => CameraFade.IsActive );
	}

	/// <summary>
	/// Hook for derived managers to prepare text before GameInit; the default does nothing.
	/// </summary>
	protected virtual void SetText()
	{
		
	}

	/// <summary>
	/// Public wrappers so scene triggers can show or hide an object passed by reference.
	/// </summary>
	public void ObjActive( GameObject obj )
	{
		obj.SetActive( true );
	}

	public void ObjInActive( GameObject obj )
	{
		obj.SetActive( false );
	}

	/// <summary>
	/// Clears every Session value when the manager is destroyed, then sets the オープニング flag back to
	/// true. It also stops stored text coroutines so none keep running.
	/// </summary>
	protected virtual void OnDestroy()
	{
		Session.AllDelete();
		Session.SetBoolean( "オープニング", true );
		AllStopSendMethod();
	}

	/// <summary>
	/// Toggles the blur image effect; does nothing when Awake found no Blur on the camera.
	/// </summary>
	public virtual void CameraEffect( bool isenable )
	{
		if( this.blur != null )
		{
			this.blur.enabled = isenable;
		}
	}

	public Camera ViewCamera {
		get;
		private set;
	}

	protected UIManager GetUI {
		get;
		private set;
	}

	protected TextWindow GetTextWindow {
		get;
		private set;
	}

	public TextData GetCommonText {
		get;
		private set;
	}

	protected TextData GetStageText {
		get;
		private set;
	}

	protected ItemManager GetItem {
		get;
		private set;
	}

	protected StageGroup GetStageGroup {
		get;
		private set;
	}

	protected UpScreenGroup GetUpScreen {
		get;
		private set;
	}

	protected StageClear GetStageClear {
		get;
		private set;
	}

	/// <summary>
	/// Unity calls this with true on pause and false on resume. The full-screen ad is requested
	/// only on a resume that follows a recorded pause, so a repeated false call shows nothing.
	/// </summary>
	protected virtual void OnApplicationPause( bool pauseStatus )
	{
		if( pauseStatus )
		{
			if(!IsPause)
			{
				IsPause = true;
			}
		}else
		{
			if(IsPause)
			{
				IsPause = false;
				// Skipped when no AdManager instance is available.
				if( Singleton<AdManager>.Instance != null)
					Singleton<AdManager>.Instance.FullScreenAdShow();
			}
		}
	}

	/// <summary>
	/// Bundles a sprite object's transform, renderer and tweens, so gimmick code can move and
	/// recolor it through one value.
	/// </summary>
	[Serializable]
	protected struct TweenObj {
		public Transform transform;
		public SpriteRenderer render;
		public TweenPosition pos;
		public TweenColor color;
	}
	/// <summary>
	/// Fills the bundle with GetComponent lookups; any component the object lacks leaves its field
	/// null.
	/// </summary>
	protected TweenObj GetTweenObj( GameObject obj )
	{
		return new TweenObj() {
			transform = obj.transform,
			render = obj.GetComponent<SpriteRenderer>(),
			pos = obj.GetComponent<TweenPosition>(),
			color = obj.GetComponent<TweenColor>(),
		};
	}

	/// <summary>
	/// Hands the lines straight to TextWindow.TextSend and returns its enumerator without starting
	/// it. The caller decides when to run it.
	/// </summary>
	protected IEnumerator GetStageTextSend(List<TextData.Data.Content.Line> data,float sendtime = 0.02f,bool isend_uicoll = false, bool is_closebutton = true, Func<IEnumerator> startmetod = null, Func<IEnumerator> endmetod = null)
	{
		return GetTextWindow.TextSend(data,sendtime,isend_uicoll,is_closebutton,startmetod,endmetod);
	}
	/// <summary>
	/// Looks the tag up in the stage text, not the common text.
	/// </summary>
	protected IEnumerator GetStageTextSend(string texttag, float sendtime = 0.02f, bool isend_uicoll = false, bool is_closebutton = true, Func<IEnumerator> startmetod = null, Func<IEnumerator> endmetod = null)
	{
		var data = GetStageText.GetText(texttag);
		return this.GetStageTextSend(data, sendtime, isend_uicoll, is_closebutton, startmetod, endmetod);
	}

	protected IEnumerator GetCommonTextSend( List<TextData.Data.Content.Line> data, float sendtime = 0.02f,bool isend_uicoll = false, bool is_closebutton = true, Func<IEnumerator> startmetod = null, Func<IEnumerator> endmetod = null)
	{
		return GetTextWindow.TextSend( data, sendtime, isend_uicoll , is_closebutton, startmetod, endmetod );
	}

	protected IEnumerator GetCommonTextSend( string texttag, float sendtime = 0.02f,bool isend_uicoll = false, bool is_closebutton = true, Func<IEnumerator> startmetod = null, Func<IEnumerator> endmetod = null)
	{
		// Common-text lookups always use group 0 of GetCommonText.
		var data = GetCommonText.GetText(0, texttag);
		return  GetCommonTextSend( data, sendtime, isend_uicoll, is_closebutton, startmetod, endmetod );
	}



	/// <summary>
	/// Stores the enumerator under the tag on first use. Later it is replaced only when the hash
	/// codes differ; when they match, the already stored enumerator stays, and that is the one the
	/// callers start.
	/// </summary>
	protected void AddTextSend( string texttag, IEnumerator sendmethod ){
		if( !textsend.ContainsKey( texttag ) )
		{
			textsend.Add( texttag, sendmethod );
		}
		else
		{
			if( textsend[texttag].GetHashCode() != sendmethod.GetHashCode() )
			{
				textsend[ texttag ] = sendmethod;
			}
		}
	}

	/// <summary>
	/// Stops every stored text first so only one text runs at a time. It then stores the new
	/// enumerator for the tag and starts the stored one. Callers can yield on the returned
	/// Coroutine to wait for the text to finish.
	/// </summary>
	protected Coroutine AddToStartStageTextSend( string texttag, float sendtime = 0.02f, bool isend_uicoll = false, bool is_closebutton = true, Func<IEnumerator> startmetod = null, Func<IEnumerator> endmetod = null)
	{
		AllStopSendMethod();
		AddTextSend( texttag, GetStageTextSend( texttag, sendtime, isend_uicoll, is_closebutton, startmetod, endmetod ) );
		return StartCoroutine( textsend[ texttag ] );
	}

	/// <summary>
	/// Same as the tag overload, but shows the given lines; the tag only names the textsend slot.
	/// </summary>
	protected Coroutine AddToStartStageTextSend( List<TextData.Data.Content.Line> data, string texttag, float sendtime = 0.02f, bool isend_uicoll = false, bool is_closebutton = true, Func<IEnumerator> startmetod = null, Func<IEnumerator> endmetod = null)
	{
		AllStopSendMethod();
		AddTextSend( texttag, GetStageTextSend( data, sendtime, isend_uicoll, is_closebutton, startmetod, endmetod ) );
		return StartCoroutine( textsend[ texttag ] );
	}

	/// <summary>
	/// Also records in uptext which stage tag to replay when this object's up screen closes. For
	/// example, obj_name "Owl" with tag "A" stores uptext["UpOwl"] = "A". A null or empty name
	/// records nothing.
	/// </summary>
	protected Coroutine AddToStartStageTextSend( string obj_name,string texttag, float sendtime = 0.02f, bool isend_uicoll = false, bool is_closebutton = true, Func<IEnumerator> startmetod = null, Func<IEnumerator> endmetod = null)
	{
		AllStopSendMethod();
		if( !string.IsNullOrEmpty( obj_name ) )
		{
			var uptext = String.Format("Up{0}",obj_name);
			if(!this.uptext.ContainsKey( uptext ))
			{
				this.uptext.Add( uptext, texttag );
			}
			else
			{
				this.uptext[ uptext ] = texttag;
			}
		}
		AddTextSend( texttag, GetStageTextSend( texttag, sendtime, isend_uicoll, is_closebutton, startmetod, endmetod ) );
		return StartCoroutine( textsend[ texttag ] );
	}

	/// <summary>
	/// The replay in OnUpScreenClose looks the stored tag up again, so it shows that tag's stage
	/// text rather than this data list.
	/// </summary>
	protected Coroutine AddToStartStageTextSend( List<TextData.Data.Content.Line> data,string obj_name,string texttag, float sendtime = 0.02f, bool isend_uicoll = false, bool is_closebutton = true, Func<IEnumerator> startmetod = null, Func<IEnumerator> endmetod = null)
	{
		AllStopSendMethod();
		if( !string.IsNullOrEmpty( obj_name ) )
		{
			var uptext = String.Format("Up{0}",obj_name);
			if(!this.uptext.ContainsKey( uptext ))
			{
				this.uptext.Add( uptext, texttag );
			}
			else
			{
				this.uptext[ uptext ] = texttag;
			}
		}
		AddTextSend( texttag, GetStageTextSend( data, sendtime, isend_uicoll, is_closebutton, startmetod, endmetod ) );
		return StartCoroutine( textsend[ texttag ] );
	}

	/// <summary>
	/// Common-text counterpart of AddToStartStageTextSend, with the same stop, store and start
	/// order.
	/// </summary>
	protected Coroutine AddToStartCommonTextSend( string texttag, float sendtime = 0.02f, bool isend_uicoll = false, bool is_closebutton = true, Func<IEnumerator> startmetod = null, Func<IEnumerator> endmetod = null)
	{
		AllStopSendMethod();
		AddTextSend( texttag, GetCommonTextSend( texttag, sendtime, isend_uicoll, is_closebutton, startmetod, endmetod ) );
		return StartCoroutine( textsend[ texttag ] );
	}

	protected Coroutine AddToStartCommonTextSend( List<TextData.Data.Content.Line> data, string texttag, float sendtime = 0.02f, bool isend_uicoll = false, bool is_closebutton = true, Func<IEnumerator> startmetod = null, Func<IEnumerator> endmetod = null)
	{
		AllStopSendMethod();
		AddTextSend( texttag, GetCommonTextSend( data, sendtime, isend_uicoll, is_closebutton, startmetod, endmetod ) );
		return StartCoroutine( textsend[ texttag ] );
	}

	/// <summary>
	/// Stores the tag with a _common suffix, so tag "X" becomes "X_common". OnUpScreenClose detects
	/// and strips that suffix and replays through the common-text path.
	/// </summary>
	protected Coroutine AddToStartCommonTextSend( string obj_name,string texttag, float sendtime = 0.02f, bool isend_uicoll = false, bool is_closebutton = true, Func<IEnumerator> startmetod = null, Func<IEnumerator> endmetod = null)
	{
		AllStopSendMethod();
		if( !string.IsNullOrEmpty( obj_name ) )
		{
			var uptext = String.Format("Up{0}",obj_name);
			if(!this.uptext.ContainsKey( uptext ))
			{
				this.uptext.Add( uptext, string.Format("{0}_common",texttag) );
			}
			else
			{
				this.uptext[ uptext ] = string.Format("{0}_common",texttag);
			}
		}
		AddTextSend( texttag, GetCommonTextSend( texttag, sendtime, isend_uicoll, is_closebutton, startmetod, endmetod ) );
		return StartCoroutine( textsend[ texttag ] );
	}

	/// <summary>
	/// The later replay uses the tag's common text, not this data list.
	/// </summary>
	protected Coroutine AddToStartCommonTextSend( List<TextData.Data.Content.Line> data,string obj_name,string texttag, float sendtime = 0.02f, bool isend_uicoll = false, bool is_closebutton = true, Func<IEnumerator> startmetod = null, Func<IEnumerator> endmetod = null)
	{
		AllStopSendMethod();
		if( !string.IsNullOrEmpty( obj_name ) )
		{
			var uptext = String.Format("Up{0}",obj_name);
			if(!this.uptext.ContainsKey( uptext ))
			{
				this.uptext.Add( uptext, string.Format("{0}_common",texttag) );
			}
			else
			{
				this.uptext[ uptext ] = string.Format("{0}_common",texttag);
			}
		}
		AddTextSend( texttag, GetCommonTextSend( data, sendtime, isend_uicoll, is_closebutton, startmetod, endmetod ) );
		return StartCoroutine( textsend[ texttag ] );
	}


	/// <summary>
	/// Does nothing while the text window is open, so a tap cannot cut into a text in progress.
	/// Otherwise it stops all stored texts and starts the enumerator kept for the tag, if one
	/// exists.
	/// </summary>
	protected void StartSendMethod( string texttag )
	{
		
		if( GetTextWindow.IsActive )
			return;
		
		AllStopSendMethod();
		if( textsend.ContainsKey( texttag ) )
		{
			StartCoroutine( textsend[ texttag ] );
		}
	}

	/// <summary>
	/// Stops only this tag's coroutine; unknown tags are ignored.
	/// </summary>
	protected void StopSendMethod( string texttag )
	{
		if( textsend.ContainsKey( texttag ) )
		{
			StopCoroutine( textsend[ texttag ] );
		}
	}

	protected void AllStopSendMethod()
	{
		// Works on a list copy of the dictionary entries and calls StopCoroutine with each stored
		// enumerator.
		textsend.ToList().ForEach(method => {
			StopCoroutine( method.Value );
		});
	}

	public virtual void OnStageMoveed()
	{
	}

	/// <summary>
	/// Defaults to false; derived managers override this to report their own result.
	/// </summary>
	public virtual bool OnLeftMove()
	{
		return false;
	}

	public virtual bool OnRightMove()
	{
		return false;
	}

	/// <summary>
	/// Sets the location, activates the target stage and sets IsObjColl true, then runs a
	/// 1.5-second camera transition. action is handed to CameraFade.Trans.
	/// </summary>
	private void MoveStage( string locationname, string stagetag,Action action = null,Action endaction = null )
	{
		GetStageGroup.SetLocation( locationname );
		GetStageGroup.ActiveStage( stagetag );
		GetStageGroup.IsObjColl = true;
		StartCoroutine( IMoveStage( 1.5f, action ,endaction) );
	}

	/// <summary>
	/// After the transition, endaction runs if one is given. Otherwise IsObjColl is cleared here,
	/// so a supplied endaction takes over that step.
	/// </summary>
	private IEnumerator IMoveStage( float wait, Action action ,Action endaction )
	{
		yield return CameraFade.Trans( wait, action );

		if( endaction != null )
			endaction();
		else
			GetStageGroup.IsObjColl = false;
	}

	protected void Cache()
	{
		var trans = transform;
	}

	//アイテムをタップ
	public virtual void OnItem( ItemBox itembox )
	{
		// Saves the tapped item's IsActiveFrame value in Session under the item's name.
		Session.SetBoolean( itembox.ItemName, itembox.IsActiveFrame );
	}

	public virtual void ItemUpScreen( ItemBox itembox )
	{
	}

	//アップスクリーンが閉じたときの通知
	public virtual void OnUpScreenClose( string upscreen_name )
	{
		// upscreen_name must equal the "Up" + object-name key stored by the AddToStart...
		// overloads, for example "UpOwl". Any other name replays nothing.
		if( this.uptext.ContainsKey( upscreen_name ) )
		{
			// Any stored tag containing "_common" is treated as common text. Replace removes the
			// suffix before the lookup, and the replay stops any other running text first.
			var commontext = this.uptext[ upscreen_name ].Contains( "_common" );
			if(commontext)
			{
				AddToStartCommonTextSend(  this.uptext[ upscreen_name ].Replace("_common",string.Empty) );
			}else
			{
				AddToStartStageTextSend(  this.uptext[ upscreen_name ] );
			}
		}

	}

	public virtual void TutorialFinish()
	{
	}

	/// <summary>
	/// Swaps which of the two objects is shown. When both are active, the first branch hides
	/// defaultobj and keeps newobj shown. When neither is active, nothing changes.
	/// </summary>
	protected void ActiveChange( GameObject defaultobj, GameObject newobj ) {
		if( defaultobj.activeSelf ) {
			defaultobj.SetActive( false );
			newobj.SetActive( true );
		}
		else if( newobj.activeSelf ) {
			defaultobj.SetActive( true );
			newobj.SetActive( false );
		}
	}

	protected void ActiveChange( Transform defaultobj, Transform newobj ) {
		ActiveChange(defaultobj.gameObject,newobj.gameObject);
	}

	/// <summary>
	/// Flips the renderer's visibility without touching the GameObject's active state.
	/// </summary>
	protected void RenderChange(SpriteRenderer sprite)
	{
		sprite.enabled = !sprite.enabled;
	}

	public virtual void OnBackGround()
	{
		// A tap on empty background only plays the input tap effect.
		this.input.TapEffect();
	}

	public virtual void OnUpClose( string upname )
	{
	}

	public virtual void OnZoomClose()
	{
	}



	/// <summary>
	/// Builds gimmick helpers and sets initial visibility for the current stage. The stage is
	/// NowSceneID + 1, so NowSceneID 3 is stage 4. Blocks run in order and later ones override
	/// earlier ones. The teddy bear spring, for example, is shown from stage 4 but hidden again for
	/// stages 14 to 20 and from 21.
	/// </summary>
	private void GameInit()
	{

		Debug.Log("BaseGameManager--->GameInit()");
		//カメラ3Dの取得
		camera3d = transform.GetComponentInChildren<Camera3D>();
		GetZoomScreen.Init( GetTextWindow, GetUI.GetToolBar ); 



		/// <summary>
		/// テディベアオブジェ用
		/// </summary>
		var teddybear_body = new List<GameObject>() {
			UpScreenGroup.GetUpObject( "アップテディベア表" ),
			UpScreenGroup.GetUpObject( "アップテディベア裏" ),
		};
		var teddybear_eyelid = new List<GameObject>(){
			UpScreenGroup.GetUpObject( "左まぶた" ),
			UpScreenGroup.GetUpObject( "右まぶた" ),
		};
		var teddybear_spring = UpScreenGroup.GetUpObject( "アップテディベアゼンマイ" );
		// The teddy bear helper is built at every stage, so the later spring blocks can always
		// reach it.
		teddybear = new TeddyBearObj( teddybear_body, teddybear_eyelid, teddybear_spring );
		if( SceneManager.NowSceneID + 1 >= 4 )
		{
			teddybear.Spring.SetActive(true);
		}


		//フクロウオブジェ用
		{
			// Both owl placements come from the stage, and the three up views come from the
			// up-screen group.
			var guestroom = StageGroup.GetStageObject( "フクロウ(オブジェ)" ).transform;
			var studyroom = StageGroup.GetStageObject( "応接室のフクロウ" ).transform;
			studyroom.GetAllChildren(true).RemoveAt(0);
			var owls_up = new List<Transform>();
			for( int i = 1 ; i <= 3 ; i ++ )
			{
				var name = PublicMethod.StringBuild("アップフクロウ",i);
				owls_up.Add( UpScreenGroup.GetUpObject( name ).transform );
			}
			var switch_predefaultpos = StageGroup.GetStageObject( "フクロウ位置" ).transform;
			var switch_presetpos = StageGroup.GetStageObject( "応接室のフクロウ位置" ).transform;
			var uppoints = new List<Transform>();
			for( int i = 1 ; i <= 3 ; i ++ )
			{
				var name = PublicMethod.StringBuild("アップフクロウ",i,"位置");
				// From each アップフクロウN位置 object, only children whose names lack 位置 become points.
				// They are added in owl order 1, 2, 3.
				var points = UpScreenGroup.GetUpObject( name ).transform.GetAllChildren( true );
				points.ForEach(child => {
					if(!child.name.Contains("位置"))
						uppoints.Add( child );
				});
			}

			owl = new OwlObj(guestroom,studyroom,owls_up,switch_predefaultpos,switch_presetpos,uppoints);
		}

		//レコードオブジェ用
		{
			var record_up_st2_obj = UpScreenGroup.GetUpObject( "St2以降のレコード" ).transform;
			record = new RecordObj( record_up_st2_obj );
			// The record shown from stage 2 onward is made visible from stage 3.
			if( SceneManager.NowSceneID + 1 >= 3)
			{
				record_up_st2_obj.SetActive(true);
			}
		}


		// clockbord is built only up to stage 20. OnUpWallClockBord calls clockbord.Change only
		// for stage 1 and stages 3 to 20, all within this range.
		if( SceneManager.NowSceneID + 1 <= 20 )
		{
			/// <summary>
			/// 柱時計オブジェ用
			/// </summary>
			clockbord = new ClockBordObj(
				UpScreenGroup.GetUpObject( "アップ時計ギア閉じた" ),
				UpScreenGroup.GetUpObject( "アップ時計ギア開いた" )
			);
		}



		/// <summary>
		/// 棚_右箱オブジェ用
		/// </summary>
		if( SceneManager.NowSceneID + 1 >= 4 )
		{
			// shelf_rightbox exists from stage 4. OnUpGuestRoomShelfRightBox only calls Switch
			// from stage 5.
			var boxobjects = new List<GameObject>() {
				UpScreenGroup.GetUpObject( "棚_右箱開ける" ),
				UpScreenGroup.GetUpObject( "棚_右箱閉じる" ),
			};
			var magnet = UpScreenGroup.GetUpObject( "床下の磁石" );
			shelf_rightbox = new ShelfRightBox( boxobjects, magnet );
		}


		/// <summary>
		/// 応接室絵画オブジェ用
		/// </summary>
		if( SceneManager.NowSceneID + 1 <= 5 )
		{
			// The dirty painting overlay is shown up to stage 5.
			var paint_02 = UpScreenGroup.GetUpObject( "応接室の絵画汚れ" );
			paint_02.SetActive( true );
		}


		/// <summary>
		/// ティーカップ
		/// </summary>
		if( SceneManager.NowSceneID + 1 <= 4 )
		{
			// Every child cup of the up teacup is hidden up to stage 4.
			var upteacup = UpScreenGroup.GetUpObject( "アップティーカップ" );
			var cups = upteacup.transform.GetAllChildren( true );
			cups.ForEach(cup => cup.SetActive( false ));
		}


		/// <summary>
		/// 鹿の角
		/// </summary>
		if( SceneManager.NowSceneID + 1 >= 11 )
		{
			// From stage 11, the unweighted antlers are hidden and the second child of the
			// weighted antlers is shown; that object needs at least two children.
			UpScreenGroup.GetUpObject( "鹿の角_重り無し(アップ)" ).SetActive( false );
			var deerup = UpScreenGroup.GetUpObject( "鹿の角_重り有り(アップ)" ).transform.GetAllChildren( true );
			deerup[1].SetActive(true);
		}


		/// <summary>
		/// 棚_左箱オブジェ用
		/// </summary>
		if( SceneManager.NowSceneID + 1 >= 12 )
		{
			// From stage 12, gr_leftbox, coincase and specimen exist. The handlers that use them
			// expect this stage or later, and gr_leftbox is only switched from stage 13.
			gr_leftbox = new BoxObj(
				UpScreenGroup.GetUpObject( "棚_左箱開ける" ),
				UpScreenGroup.GetUpObject( "棚_左箱閉じる" )
			);

			coincase = new CaseObj(
				UpScreenGroup.GetUpObject( "書斎の空コインケースの蓋(アップ)" )
			);
			specimen = new CaseObj(
				UpScreenGroup.GetUpObject( "書斎の標本の蓋(アップ)" )
			);

		}


		//コインケース本体表示
		if( SceneManager.NowSceneID + 1 >= 13 )
		{
			// The coin case body is shown from stage 13.
			var caseup = UpScreenGroup.GetUpObject( "St13以降コインケース本体(アップ)" );
			caseup.SetActive( true );
		}


		/// <summary>
		/// オルゴールのゼンマイ
		/// </summary>
		if( SceneManager.NowSceneID + 1 >= 14 && SceneManager.NowSceneID + 1 <= 20 )
		{
			// For stages 14 to 20, the teddy bear spring is hidden and the music box spring is
			// shown in its place.
			teddybear.Spring.SetActive(false);
			var up = UpScreenGroup.GetUpObject( "オルゴールのゼンマイ(アップ)" );
			up.SetActive( true );
		}


		if( SceneManager.NowSceneID + 1 >= 16 )
		{
			// パネル閉じてる箱
			var num_panel = new List<UILabel>();
			// From stage 16 the rooftop lock box is built. The panel handlers call st16box, so
			// they expect this stage or later.
			var close = UpScreenGroup.GetUpObject( "屋上庭園の箱閉じてる(アップ)" );
			// パネル開いてる箱
			var open = UpScreenGroup.GetUpObject( "屋上庭園の箱開いてる(アップ)" );
			// パネルに表示させる数のラベル
			for( int li = 1 ; li <= 3 ; li ++ )
			{
				// li.ToString("d2") pads the number to two digits, giving names ending 01, 02 and
				// 03.
				var name = PublicMethod.StringBuild("屋上庭園の箱パネル(アップ)",li.ToString("d2"));
				var panel = UpScreenGroup.GetUpObject( name );
				var label = panel.GetComponentInChildren<UILabel>();
				// A panel without a UILabel is skipped, so num_panel can hold fewer than three
				// labels. The labels after a skipped panel then move down one index.
				if( label != null )
				{
					num_panel.Add(label);
				}
			}
			st16box = new St16LockBoxObj(close,open,num_panel);

			/// <summary>
			/// 金芽ぜんまいオブジェ用
			/// </summary>
			var sprout = UpScreenGroup.GetUpObject("屋上庭園の金芽ぜんまい(アップ)");
			// Two rotation tweens are added to the same sprout. The first is set to end at +360
			// degrees on z and the second at -360, and both are passed 0.2f in TweenInit.
			// SproutRotation uses index 0 for left and 1 for right.
			var rote_tween_l = sprout.AddComponent<TweenRotation>();
			rote_tween_l.to = new Vector3( 0, 0, 360);
			MyExtention.TweenInit(rote_tween_l, 0.2f);
			tweensprouts.Add(rote_tween_l);
			var rote_tween_r = sprout.AddComponent<TweenRotation>();
			rote_tween_r.to = new Vector3( 0, 0, -360);
			MyExtention.TweenInit(rote_tween_r, 0.2f);
			tweensprouts.Add(rote_tween_r);

		}
		if( SceneManager.NowSceneID + 1 >= 21 )
		{
			// From stage 21 the teddy bear spring stays hidden.
			teddybear.Spring.SetActive(false);
		}

		if( SceneManager.NowSceneID + 1 >= 23 )
		{
			// From stage 23, the single billiard ball view is replaced by the four-ball view.
			UpScreenGroup.GetUpObject("ビリヤードのボール(アップ)").SetActive(false);
			UpScreenGroup.GetUpObject("ビリヤードのボール4個(アップ)").SetActive(true);
		}

	}







#region ギミックメソッド

	// ============================================
	// 
	// 決まった動作を1勝とする汎用システム
	// メソッド命名規則
	// オブジェクトタグ名がSample名のオブジェクトなら,
	// On + ObjSample
	// オブジェクトタグ名 + 動作名の複数ギミックをもつオブジェクトなら,
	// On + ObjSample + GimmickAction
	// 
	// ============================================

#region	ボタン系
	public virtual void OnButtonSound()
	{
		// Sound names are keys passed to AudioController.Play.
		AudioController.Play("push");
	}
	public virtual void StairsSound()
	{
		AudioController.Play("popup");
	}
#endregion



#region 応接室
	/// <summary>
	/// Each zoom handler opens one zoom view by name through GetZoomScreen.
	/// </summary>
	public virtual void OnZoomGuestTop()
	{
		GetZoomScreen.SetScreenActive( "応接室の上ズーム", true );
	}

	public virtual void OnZoomGuestBottom()
	{
		GetZoomScreen.SetScreenActive( "応接室の下ズーム", true );
	}

	public virtual void OnZoomGuestCenter()
	{
		GetZoomScreen.SetScreenActive( "応接室の中央ズーム", true );
	}

	public virtual void OnZoomGuestRight()
	{
		GetZoomScreen.SetScreenActive( "応接室の右ズーム", true );
	}

	public virtual void OnZoomGuestLeft()
	{
		GetZoomScreen.SetScreenActive( "応接室の左ズーム", true );
	}


	public virtual void OnGuestRoomDoor()
	{
		// Starting a common text through AddToStartCommonTextSend stops any text already running.
		AddToStartCommonTextSend("ドアをタップ");
	}

	public virtual void OnGuestRoomHat()
	{
		AddToStartCommonTextSend("帽子をタップ");
	}

	public virtual void OnGuestRoomWallClock()
	{
		
		// Stage 1 shows text, stages 2 to 20 open the regular up screen, and stage 21 onward opens
		// the St21 version.
		if( SceneManager.NowSceneID + 1 >= 2 && SceneManager.NowSceneID + 1 <= 20 )
			GetUpScreen.OnUpScreen( "GuestRoomWallClock", true );
		else if( SceneManager.NowSceneID + 1 >= 21 )
		{
			GetUpScreen.OnUpScreen( "St21GuestRoomWallClock", true );
		}else
		{
			AddToStartCommonTextSend("柱時計をタップ");
		}
	}

	public virtual void OnUpWallClockBord()
	{
		// Stage 2 opens the clock up screen, and stage 21 onward opens the St21 clock. Every other
		// stage switches the clockbord state.
		if( SceneManager.NowSceneID + 1 == 2 )
			GetUpScreen.OnUpScreen( "GuestRoomClock", true );
		else if( SceneManager.NowSceneID + 1 >= 21 )
		{
			GetUpScreen.OnUpScreen( "St21GuestRoomClock", true );
		}else
		{
			clockbord.Change();
		}
	}

	public virtual void OnGuestRoomCarpet( GameObject defaultobj, SpriteRenderer obj )
	{
		// One-way: the carpet is only moved aside, never put back.
		defaultobj.SetActive( false );
		obj.SetActive( true );
	}

	public virtual void OnGuestRoomUnderFloor(SpriteRenderer obj,GameObject open)
	{
		// While the renderer is disabled, only text is shown. Once it is enabled, a tap hides it,
		// shows the open state and plays the open sound.
		if(!obj.enabled)
		{
			AddToStartCommonTextSend("床下収納をタップ");
		}else
		{
			obj.SetActive(false);
			open.SetActive(true);
			AudioController.Play("open");
		}
	}

	public virtual void OnGuestRoomVase()
	{
		AddToStartCommonTextSend("壺をタップ");
	}

	public virtual void OnGuestRoomPainting()
	{
		GetUpScreen.OnUpScreen( "GuestRoomPainting", true );
	}

	public virtual void OnGuestRoomPaintingDirt()
	{
		AddToStartCommonTextSend("汚れた絵画をタップ");
	}

	public virtual void OnGuestRoomDeer()
	{
		GetUpScreen.OnUpScreen( "GuestRoomDeer", true );
	}

	public virtual void OnUpGuestRoomDeer()
	{
		AddToStartCommonTextSend("鹿をタップ");
	}

	public virtual void OnGuestRoomStandlight()
	{
		AddToStartCommonTextSend("スタンドをタップ");
	}

	public virtual void OnGuestRoomTable()
	{
		GetUpScreen.OnUpScreen( "GuestRoomTable", true );
	}

	public virtual void OnGuestRoomTeddyBear()
	{
		// The eyelid animation is stopped before the up screen opens.
		teddybear.EyelidAnimaStop();
		GetUpScreen.OnUpScreen( "GuestRoomTeddyBear", true );
	}

	public virtual void OnUpTeddyBearReverse()
	{
		teddybear.BodySwitch();
		if(!teddybear.IsReverse)
		{
		}
	}

	public virtual void OnUpTeddyBearBack()
	{
		// The back text appears only up to stage 3.
		if(  SceneManager.NowSceneID + 1 <= 3 )
			AddToStartCommonTextSend("テディベアの背中をタップ");
	}

	public virtual void OnGuestRoomTableSaucer()
	{
		if( SceneManager.NowSceneID + 1 <= 4 )
			AddToStartCommonTextSend("ソーサーをタップ");
	}

	public virtual void OnGuestRoomRecordPlayer()
	{
		GetUpScreen.OnUpScreen( "GuestRoomRecordPlayer", true );
	}

	public virtual void OnUpRecordPlayer()
	{
		AddToStartCommonTextSend("蓄音器をタップ");
	}

	public virtual void OnGuestRoomOwl()
	{
		GetUpScreen.OnUpScreen( "GuestRoomOwl", true );
	}

	public virtual void OnUpOwl1()
	{
		// Owl handlers pass indices 0, 1 and 2 to OwlObj.NextPoint.
		owl.NextPoint( 0 );
	}

	public virtual void OnUpOwl2()
	{
		owl.NextPoint( 1 );
	}

	public virtual void OnUpOwl3()
	{
		owl.NextPoint( 2 );
	}

	public virtual void OnGuestRoomShelfTopDoor( GameObject defaultobj, GameObject obj )
	{
		// Up to stage 4 only text is shown. The open sound is checked afterwards either way, so it
		// also plays whenever defaultobj is already inactive.
		if( SceneManager.NowSceneID + 1 <= 4)
			AddToStartCommonTextSend("棚のガラス戸をタップ");
		else
			ActiveChange( defaultobj, obj );

		if( !defaultobj.activeSelf )
		{
			AudioController.Play("open");
		}

	}
	public virtual void OnGuestRoomShelfSaucer()
	{
		AddToStartCommonTextSend("棚の皿をタップ");
	}
	public virtual void OnGuestRoomShelfTeaCup()
	{
	}

	public virtual void OnGuestRoomShelfLeftBox()
	{
		GetUpScreen.OnUpScreen( "GuestRoomShelfLeftBox", true );
	}

	public virtual void OnGuestRoomShelfRightBox()
	{
		GetUpScreen.OnUpScreen( "GuestRoomShelfRightBox", true );
	}

	public virtual void OnUpGuestRoomShelfLeftBox()
	{
		// Locked up to stage 12; from stage 13 the box built in GameInit switches.
		if( SceneManager.NowSceneID + 1 <= 12 )
		{
			AddToStartCommonTextSend("鍵がかかっている");
		}else
		{
			gr_leftbox.ActiveSwitch();
		}
	}

	public virtual void OnUpGuestRoomShelfRightBox()
	{
		if( SceneManager.NowSceneID + 1 <= 4 )
			AddToStartCommonTextSend("鍵がかかっている");
		else
			shelf_rightbox.Switch();
	}

	public virtual void OnGuestRoomShelfLeftDrawer( GameObject defaultobj, GameObject obj )
	{
		ActiveChange( defaultobj, obj );
		if( !defaultobj.activeSelf )
		{
			AudioController.Play("popup");
		}
	}

	public virtual void OnGuestRoomShelfRightDrawer( GameObject defaultobj, GameObject obj )
	{
		// Up to stage 3, the drawer puzzle opens until Session holds 引き出し正解 as true. After that,
		// and at later stages, the drawer toggles directly.
		if( SceneManager.NowSceneID + 1 <=3 && !Session.GetBoolean( "引き出し正解", false ) )
		{
			GetUpScreen.OnUpScreen( "GuestRoomShelfRightDrawer", true );
		}else
		{
			ActiveChange( defaultobj, obj );
		}
		if( !defaultobj.activeSelf )
		{
			AudioController.Play("popup");
		}
	}
#endregion



#region 書斎

	public virtual void OnZoomStudyTop()
	{
		GetZoomScreen.SetScreenActive( "書斎のズーム上", true );
	}

	public virtual void OnZoomStudyBottom()
	{
		GetZoomScreen.SetScreenActive( "書斎のズーム下", true );
	}

	public virtual void OnZoomStudyRight()
	{
		GetZoomScreen.SetScreenActive( "書斎のズーム右", true );
	}

	public virtual void OnZoomStudyLeft()
	{
		GetZoomScreen.SetScreenActive( "書斎のズーム左", true );
	}

	public virtual void OnStudyRoomTell()
	{
		AddToStartCommonTextSend("電話をタップ");
	}

	public virtual void OnStudyRoomMusicBox()
	{
		GetUpScreen.OnUpScreen( "StudyRoomMusicBox", true );
	}

	public virtual void OnUpStudyRoomMusicBox()
	{
		// Stages 14 to 20 show nothing here.
		if(SceneManager.NowSceneID + 1 <= 13)
			AddToStartCommonTextSend("オルゴールをタップ");
		else if( SceneManager.NowSceneID + 1 >= 21 )
			AddToStartCommonTextSend("St21以降オルゴールをタップ");
	}

	public virtual void OnStudyRoomCoinCase()
	{
		// The coin case up screen opens only up to stage 18.
		if( SceneManager.NowSceneID + 1 <= 18 )
			GetUpScreen.OnUpScreen( "StudyRoomCoinCase", true );
	}

	public virtual void OnStudyRoomCoinCaseText()
	{
		AddToStartCommonTextSend("コインケースをタップ");
	}
	public virtual void OnUpStudyRoomCoinCaseOpen()
	{
		// Needs coincase, which GameInit builds from stage 12.
		coincase.IsActive = false;
	}
	public virtual void OnStudyRoomTrophy()
	{
		if( SceneManager.NowSceneID + 1 <= 12 )
			GetUpScreen.OnUpScreen( "StudyRoomTrophy", true );
	}

	public virtual void OnStudyRoomShelfTopDoor( GameObject defaultobj, GameObject obj )
	{
		if( SceneManager.NowSceneID + 1 <= 12)
			AddToStartCommonTextSend("鍵がかかっている");
		else
			ActiveChange( defaultobj, obj );

		if( !defaultobj.activeSelf )
		{
			AudioController.Play("open");
		}
	}

	public virtual void OnStudyRoomSpecimen()
	{
		// The specimen up screen opens only up to stage 19.
		if( SceneManager.NowSceneID + 1 <= 19 )
			GetUpScreen.OnUpScreen( "StudyRoomSpecimen", true );
	}
#region upscreen
	public virtual void OnUpStudyRoomSpecimenOpen()
	{
		// Needs specimen, which GameInit builds from stage 12.
		specimen.IsActive = false;
	}
	public virtual void OnUpButterfly01()
	{
		
	}
	public virtual void OnUpButterfly02()
	{
		
	}
	public virtual void OnUpButterfly03()
	{
		
	}
	public virtual void OnUpButterfly04()
	{
		
	}
	public virtual void OnUpButterfly05()
	{
		
	}
	public virtual void OnUpButterfly06()
	{
		
	}
#endregion
	public virtual void OnStudyRoomTV()
	{
		AddToStartCommonTextSend("テレビをタップ");
	}

	public virtual void OnStudyRoomTVShelfR( GameObject defaultobj, GameObject obj )
	{
		ActiveChange( defaultobj, obj );
	}

	public virtual void OnStudyRoomTVShelfL( GameObject defaultobj, GameObject obj )
	{
		ActiveChange( defaultobj, obj );
	}

	public virtual void OnStudyRoomTVShelfDoor( GameObject defaultobj, GameObject obj )
	{
		// Up to stage 15 the door opens its up screen instead of toggling.
		if( SceneManager.NowSceneID + 1 <= 15 )
			GetUpScreen.OnUpScreen( "StudyRoomTVShelfDoor", true );
		else
			ActiveChange( defaultobj, obj );

		if(!defaultobj.activeSelf )
		{
			AudioController.Play( "popup" );
		}
	}
	public virtual void OnUpTVShelfDoor01()
	{
		// The TV shelf door buttons only play the push sound here; derived managers can add
		// checks.
		AudioController.Play("push");
	}
	public virtual void OnUpTVShelfDoor02()
	{
		AudioController.Play("push");
	}
	public virtual void OnUpTVShelfDoor03()
	{
		AudioController.Play("push");
	}
	public virtual void OnUpTVShelfDoor04()
	{
		AudioController.Play("push");
	}
	public virtual void OnUpTVShelfDoor05()
	{
		AudioController.Play("push");
	}
	public virtual void OnUpTVShelfDoorN()
	{
		AudioController.Play("push");
	}

	public virtual void OnStudyRoomRadio()
	{
		GetUpScreen.OnUpScreen( "StudyRoomRadio", true );
	}

	public virtual void OnStudyRoomStandClock()
	{
		// Stage 21 onward opens the St21 stand clock instead.
		if( SceneManager.NowSceneID + 1 <= 20 )
			GetUpScreen.OnUpScreen( "StudyRoomStandClock", true );
		else
		{
			GetUpScreen.OnUpScreen( "St21StudyRoomStandClock", true );
		}
	}
	public virtual void OnUpSt21StudyRoomStandClock()
	{
			GetUpScreen.OnUpScreen( "St21StandClockBord", true );
	}

	public virtual void OnStudyRoomStaub()
	{
		GetUpScreen.OnUpScreen( "StudyRoomStaub", true );
	}

	public virtual void OnUpStudyRoomStaubFire()
	{
		// Only stage 7 opens the fire up screen; every other stage shows text.
		if( SceneManager.NowSceneID + 1 == 7 )
			GetUpScreen.OnUpScreen( "StudyRoomStaubFire", true );
		else
			AddToStartCommonTextSend("ストーブ(燃えている)をタップ");
	}

	public virtual void OnUpStudyRoomStaubFireText()
	{
		// Stages 6, 11 to 20 and 21 onward each get their own text. All other stages show nothing.
		if( SceneManager.NowSceneID + 1 == 6 )
			AddToStartCommonTextSend("ストーブをタップ");
		else if( SceneManager.NowSceneID + 1 >= 11 && SceneManager.NowSceneID + 1 <= 20 ) 
			AddToStartCommonTextSend("ストーブ(薪無し)をタップ");
		else if( SceneManager.NowSceneID + 1 >= 21 ) 
			AddToStartCommonTextSend("ストーブ(St21以降)をタップ");
	}

	public virtual void OnStudyRoomPoker()
	{
		// Every stage except 9 shows the poker text.
		if( SceneManager.NowSceneID + 1 != 9 )
			AddToStartCommonTextSend("火かき棒をタップ");
	}

	public virtual void OnStudyRoomStep()
	{
		GetUpScreen.OnUpScreen( "StudyRoomStep", true );
	}

	public virtual void OnUpStudyRoomStep()
	{
		AddToStartCommonTextSend("踏み台をタップ");
	}

	public virtual void OnStudyRoomTypewriter()
	{
		GetUpScreen.OnUpScreen( "StudyRoomTypewriter", true );
	}

	public virtual void OnStudyRoomGlobe()
	{
		AddToStartCommonTextSend("地球儀をタップ");
	}

	public virtual void OnStudyRoomDeskDrawer( GameObject defaultobj, GameObject obj )
	{
		// Up to stage 7 the drawer opens its up screen. Unlike the shelf doors, the sound check
		// looks at obj, so it plays whenever obj is active after the tap.
		if( SceneManager.NowSceneID + 1 <= 7 )
			GetUpScreen.OnUpScreen( "StudyRoomDeskDrawer", true );
		else
			ActiveChange( defaultobj, obj );

		if( obj.activeSelf )
		{
			AudioController.Play("popup");
		}
	}

	public virtual void OnStudyRoomEnglishBook()
	{
		GetUpScreen.OnUpScreen( "EnglishBook", true );
	}

	public virtual void OnStudyRoomHomeGardenBook()
	{
		GetUpScreen.OnUpScreen( "HomeGardenBook", true );
	}
#endregion



#region 遊戯室
	public virtual void OnZoomPlayTop()
	{
		GetZoomScreen.SetScreenActive( "遊戯室のズーム上", true );
	}

	public virtual void OnZoomPlayBottom()
	{
		GetZoomScreen.SetScreenActive( "遊戯室のズーム下", true );
	}

	public virtual void OnZoomPlayCenter()
	{
		GetZoomScreen.SetScreenActive( "遊戯室のズーム中", true );
	}

	public virtual void OnZoomPlayLeft()
	{
		GetZoomScreen.SetScreenActive( "遊戯室のズーム左", true );
	}

	public virtual void OnPlayRoomPiano()
	{
		GetUpScreen.OnUpScreen( "PlayRoomPiano", true );
	}

	public virtual void OnUpPianoKeyBoard_Do()
	{
		// Each piano key plays its own note sound.
		AudioController.Play("piano_do");
	}

	public virtual void OnUpPianoKeyBoard_Re()
	{
		AudioController.Play("piano_re");
	}

	public virtual void OnUpPianoKeyBoard_Mi()
	{
		AudioController.Play("piano_mi");
	}

	public virtual void OnUpPianoKeyBoard_Fa()
	{
		AudioController.Play("piano_fa");
	}

	public virtual void OnUpPianoKeyBoard_So()
	{
		AudioController.Play("piano_so");
	}

	public virtual void OnUpPianoKeyBoard_Ra()
	{
		AudioController.Play("piano_ra");
	}

	public virtual void OnUpPianoKeyBoard_Si()
	{
		AudioController.Play("piano_si");
	}

	public virtual void OnBilliardBalls()
	{
		GetUpScreen.OnUpScreen( "BilliardBalls", true );
	}

	public virtual void OnPlayRoomChessBord()
	{
		AddToStartCommonTextSend("チェス盤をタップ");
	}

	public virtual void OnPlayRoomParrot()
	{
		// From stage 21 the empty-cage text is used.
		if( SceneManager.NowSceneID + 1 <= 20 )
			AddToStartCommonTextSend("鳥かごをタップ");
		else
			AddToStartCommonTextSend("空の鳥かごをタップ");
	}

	public virtual void OnPlayRoomSofa(GameObject obj)
	{
		// One-way: once obj is active, further taps do nothing.
		if( !obj.activeSelf )
		{
			AudioController.Play("open");
			obj.SetActive(true);
		}
	}

	public virtual void OnPlayRoomStairsBack()
	{
		GetUpScreen.OnUpScreen( "PlayRoomStairsBack", true );
	}
#endregion



#region 屋上庭園
	public virtual void OnGardenZoomLeft()
	{
		GetZoomScreen.SetScreenActive( "屋上庭園のズーム左", true );
	}

	public virtual void OnGardenZoomTop()
	{
		GetZoomScreen.SetScreenActive( "屋上庭園のズーム上", true );
	}

	public virtual void OnGardenZoomRight()
	{
		GetZoomScreen.SetScreenActive( "屋上庭園のズーム右", true );
	}

	public virtual void OnGardenZoomBottom()
	{
		GetZoomScreen.SetScreenActive( "屋上庭園のズーム下", true );
	}

	public virtual void OnGardenLockBox()
	{
		// The lock box up screen opens only up to stage 18.
		if( SceneManager.NowSceneID + 1 <= 18 )
			GetUpScreen.OnUpScreen( "GardenLockBox", true );
	}

	public virtual void OnUpGardenLockBox()
	{
		AddToStartCommonTextSend("鍵がかかっている");
	}
	public virtual void OnUpGardenLockBoxLid()
	{
		AddToStartCommonTextSend("鍵がかかっている");
	}

	public virtual void OnUpGardenLockBoxPanel01()
	{
		// Each panel plays the push sound and advances its own digit: panel 01 uses index 0, 02
		// uses 1, 03 uses 2.
		AudioController.Play("push");
		GardenLockBoxCheck( 0 );
	}

	public virtual void OnUpGardenLockBoxPanel02()
	{
		AudioController.Play("push");
		GardenLockBoxCheck( 1 );
	}
	public virtual void OnUpGardenLockBoxPanel03()
	{
		AudioController.Play("push");
		GardenLockBoxCheck( 2 );
	}

	/// <summary>
	/// Advances the panel's index by one and wraps after the last digit, then shows that digit on
	/// the label. For example, index 1 becomes 2 and shows "2", while index 9 wraps to 0 and shows
	/// "0". This needs st16box, built from stage 16.
	/// </summary>
	private void GardenLockBoxCheck( int index )
	{
		var num = number_counts[index];
		num = num < number_values.Count - 1 ?  num + 1 : 0;
		number_counts[index] = num;
		st16box.SetLabel( index, number_values[ num ] );
	}

	public virtual void OnGardenBench()
	{
		AddToStartCommonTextSend("ベンチをタップ");
	}

	public virtual void OnGardenFruit()
	{
		AddToStartCommonTextSend("木の実をタップ");
	}

	public virtual void OnGardenFlowerSignboard()
	{
		GetUpScreen.OnUpScreen( "GardenFlowerSignboard", true );
	}

	public virtual void OnGardenSoil()
	{
		AddToStartCommonTextSend("土山をタップ");
	}

	public virtual void OnGardenFountain(GameObject obj)
	{
		// The text depends on whether the fountain's water object is active.
		if(!obj.activeSelf)
			AddToStartCommonTextSend("止まっている噴水をタップ");
		else
			AddToStartCommonTextSend("出ている噴水をタップ");
	}

	public virtual void OnGardenLeftFence()
	{
		GetUpScreen.OnUpScreen( "GardenLeftFence", true );
	}

	public virtual void OnGardenSproutSpring()
	{
		// From stage 21 only stem text is shown.
		if( SceneManager.NowSceneID + 1 <= 20 )
			GetUpScreen.OnUpScreen( "GardenSproutSpring", true );
		else
			AddToStartCommonTextSend("St21以降金芽ぜんまいの茎をタップ");
	}

	public virtual void OnGardenSproutSignboard()
	{
		GetUpScreen.OnUpScreen( "GardenSproutSignboard", true );
	}

	public virtual void OnUpSproutLeftRote()
	{
		SproutRotation(0);
	}

	public virtual void OnUpSproutRightRote()
	{
		SproutRotation(1);
	}

	protected virtual void SproutRotation(int index)
	{
		// Ignored while any sprout tween is still enabled, so spins cannot overlap. Both tweens
		// are reset, the direction is recorded, and the chosen tween plays.
		if( tweensprouts.Count(rote => rote.enabled) == 0 )
		{
			AudioController.Play("push");
			tweensprouts.ForEach(rote => rote.ResetToBeginning() );
			// Index 0 records 左 and any other index records 右, passed to PublicMethod.StringBuild
			// with the previous sequence.
			sprout_rote = PublicMethod.StringBuild( sprout_rote , index == 0 ? "左" : "右" );
			tweensprouts[ index ].PlayForward();
			SproutRoteCheck();
		}
	}

	protected virtual void SproutRoteCheck()
	{
		// Clears the sequence only when its length is exactly 8; derived managers can override
		// this to check the entered order first.
		if( sprout_rote.Length == 8  )
		{
			sprout_rote = string.Empty;
		}
	}

	public virtual void OnGardenBush()
	{
		AddToStartCommonTextSend("茂みをタップ");
	}

	public virtual void OnGardenCenterPole()
	{
		// From stage 21 the St21 pole text is used.
		if( SceneManager.NowSceneID + 1 <= 20 )
			AddToStartCommonTextSend("中央のポールをタップ");
		else
			AddToStartCommonTextSend("St21以降中央のポールをタップ");
	}
#endregion



#region 地下室
	public virtual void OnUnderGroundZoomLeft()
	{
		GetZoomScreen.SetScreenActive( "地下室のズーム左", true );
	}

	public virtual void OnUnderGroundZoomTop()
	{
		GetZoomScreen.SetScreenActive( "地下室のズーム上", true );
	}

	public virtual void OnUnderGroundZoomRight()
	{
		GetZoomScreen.SetScreenActive( "地下室のズーム右", true );
	}

	public virtual void OnUnderGroundCat()
	{
		// The cat only plays a sound.
		AudioController.Play("cat");
	}

	public virtual void OnUnderGroundBarrel()
	{
		// Barrel text appears only at stage 21.
		if( SceneManager.NowSceneID + 1 == 21 )
			AddToStartCommonTextSend("蓋のない樽をタップ");
	}

	public virtual void OnUnderGroundFaucet()
	{
		AddToStartCommonTextSend("水を移した後の蛇口をタップ");
	}

	public virtual void OnUnderGroundShelf1(GameObject defaultobj,GameObject obj)
	{
		// Shelf 1 toggles from stage 23, shelf 2 from 24 and shelf 3 from 22; earlier stages open
		// the shelf's up screen. The open sound plays whenever obj is active after the tap.
		if( SceneManager.NowSceneID + 1 >= 23 )
			ActiveChange( defaultobj, obj );
		else
			GetUpScreen.OnUpScreen( "UnderGroundShelf1", true );

		if( obj.activeSelf )
		{
			AudioController.Play("open");
		}
	}

	public virtual void OnUnderGroundShelf2(GameObject defaultobj,GameObject obj)
	{
		if( SceneManager.NowSceneID + 1 >= 24 )
			ActiveChange( defaultobj, obj );
		else
			GetUpScreen.OnUpScreen( "UnderGroundShelf2", true );

		if( obj.activeSelf )
		{
			AudioController.Play("open");
		}
	}

	public virtual void OnUnderGroundShelf3(GameObject defaultobj,GameObject obj)
	{
		if( SceneManager.NowSceneID + 1 <= 21 )
			GetUpScreen.OnUpScreen( "UnderGroundShelf3", true );
		else
			ActiveChange( defaultobj, obj );

		if( obj.activeSelf )
		{
			AudioController.Play("open");
		}
	}

	public virtual void OnUnderGroundCandlestick()
	{
		// Candlestick text appears only at stage 21.
		if( SceneManager.NowSceneID + 1 == 21 )
			AddToStartCommonTextSend("空の蜀台をタップ");
	}

	public virtual void OnUnderGroundCipher()
	{
		GetUpScreen.OnUpScreen( "UnderGroundCipher", true );
	}

	public virtual void OnUnderGroundPadlock()
	{
		GetUpScreen.OnUpScreen( "UnderGroundPadlock", true );
	}

	public virtual void OnUnderGroundChainAx()
	{
		AddToStartCommonTextSend("鍵付きの斧をタップ");
	}

	public virtual void OnUnderGroundLog()
	{
		AddToStartCommonTextSend("丸太をタップ");
	}
#endregion

#endregion


}
