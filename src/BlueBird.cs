/*
 * Places a bird under one stage's background and keeps it hidden. Once a delay read from
 * PlayerPrefs has passed, it rolls each frame for a chance to play a left or right flight
 * animation with sparkle particles. Init must run first, because Update does nothing until it has.
 * CompletedDestroy re-places the bird on a fresh roll and returns it to the idle animation so the
 * cycle can repeat.
 */
using UnityEngine;

/// <summary>
/// 青い鳥が捕まるイベント
/// </summary>
public class BlueBird : MonoBehaviour {

	[SerializeField]
	private Animator anima;
	[SerializeField]
	private ParticleSystem kirakira;

	private GameObject _cachegameobj;
	/// <summary>
	/// Gets the cache game object.
	/// </summary>
	/// <value>The cache game object.</value>
	public GameObject CacheGameObject {
		get {
			if(_cachegameobj == null) {
				_cachegameobj = this.gameObject;
			}
			return _cachegameobj;
		}
	}
	/// <summary>
	/// イベント発生ステージID
	/// </summary>
	/// <value>The now stage I.</value>
	public int NowStageID {get; private set;}

	private string animakey;
	private StageGroup stage;
	private float time;

	private int rate;
	private bool isinit;
	private bool isanima;
	/// <summary>
	/// Negative until Init's first run, so PlayerPrefs are read only once; after that it holds the
	/// delay in seconds (default 10), and rate holds the per-frame percent chance (default 100).
	/// </summary>
	private float update = -1;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init() {
		if(this.stage == null) {
			this.stage = Singleton<StageGroup>.Instance;
		}
		int stagenum = 0;
		// Sixty percent of rolls use the current stage; the rest pick any index from 0 to Count-1,
		// since the int Range upper bound is exclusive.
		if (Random.Range(0, 100) < 60) {
			stagenum = stage.NowStageID();
		} else {
			stagenum = Random.Range(0, stage.GroupList.Count);
		}
		this.NowStageID = stagenum;
		Transform trans = this.transform;
		trans.parent = this.stage.GroupList[stagenum].BackGround;
		trans.localPosition = Vector3.right * 5 + Vector3.back * 2;
		// Resetting rotation here also undoes the 180-degree flip that a left flight applied.
		trans.rotation = Quaternion.identity;
		trans.localScale = Vector3.one;
		this.time = Time.timeSinceLevelLoad;
		if (this.update < 0) {
			this.update = PlayerPrefs.GetFloat("birdupdate", 10f);
			this.rate = PlayerPrefs.GetInt("birdrate", 100);
		}
		this.CacheGameObject.GetComponent<Renderer> ().enabled = false;
		kirakira.gameObject.SetActive(false);
		this.isinit = true;
	}

	/// <summary>
	/// アニメーションのスタート
	/// </summary>
	private void AnimationStart() {
		if (CacheGameObject.activeInHierarchy) {
			AudioController.Play ("鳥");
		}
		this.animakey = Random.Range(0, 100) >= 50 ? "左方向アニメーション" : "右方向アニメーション";
		if(animakey == "左方向アニメーション") {
			CacheGameObject.transform.localRotation = Quaternion.Euler(0, 180, 0);
		}
		this.CacheGameObject.GetComponent<Renderer> ().enabled = true;
		this.anima.Play (animakey);
		kirakira.gameObject.SetActive(true);
	}

	private void Update() {
		if (!this.isinit) {
			return;
		}
		if (!isanima && kirakira.gameObject.activeSelf && !kirakira.isPlaying) {
			kirakira.gameObject.SetActive(false);
		}
		float time = Time.timeSinceLevelLoad - this.time;
		// Example: with update 10 and rate 100 the animation starts on the first frame after ten
		// seconds, and isanima stops it restarting until CompletedDestroy clears it.
		if (time >= this.update && Random.Range(0, 100) < this.rate) {
			if (!isanima) {
				isanima = true;
				this.AnimationStart ();
			}
		}
	}

	/// <summary>
	/// 当たったら初期化して、消失させ、アニメーションを初期化する
	/// </summary>
	public void CompletedDestroy() {
		Init ();
		time = Time.timeSinceLevelLoad;
		isanima = false;
		this.anima.Play ("待機");
	}
}
