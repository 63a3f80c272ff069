/*
 * Builds the stage select screen. StageSelect clones one template button per stage, names each
 * clone "Stage" plus a two-digit number and initializes it, then adds the secret buttons.
 * SceneLabel reads its stage number back from that name, sets its tap collider, clear mark and
 * color from PlayerPrefs flags, and loads the matching scene when tapped. A tap first disables
 * every listed button's collider through the manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using GameExtention;
using MyClassLibrary;

namespace StageSelect
{
	/// <summary>
	/// 添付
	/// </summary>
	public class SceneLabel : MonoBehaviour
	{
		[SerializeField] UILabel number_label;
		[SerializeField] GameObject clear;
		[SerializeField] List<Color> bgcolor;
		[SerializeField] UI2DSprite bg;
		Collider2D coll2d;

		StageSelect manager;
		GameObject cache_gameobj;

		public int Number { get; private set; }
		public Collider2D Coll2D
		{
			get
			{
				// The lazy lookup depends on cache_gameobj, which Init sets, so Init must run
				// before Coll2D or IsCollider is used.
				if (coll2d == null)
				{
					coll2d = cache_gameobj.GetComponent<Collider2D>();
				}

				return coll2d;
			}
		}

		public bool IsCollider
		{
			get
			{
				return Coll2D != null && Coll2D.enabled;
			}

			set
			{
				if (Coll2D != null)
				{
					Coll2D.enabled = value;
				}
			}
		}

		public void Init(StageSelect instance)
		{
			manager = instance;
			cache_gameobj = gameObject;

			//ナンバリング
			int result = 0;
			// "Stage07" gives 7; a name that does not parse leaves Number at 0, and OnScene
			// ignores any Number below 1.
			string name = cache_gameobj.name.Replace("Stage", string.Empty);
			int.TryParse(name, out result);

			Number = result;
			number_label.text = Number.ToString();

			//解放
			string str = PublicMethod.StringBuild("ステージ", Number, "_解放");
			bool flag_a = PlayerPrefs.GetInt(str, 0) == 1;
			// Only unlocked stages take taps.
			IsCollider = flag_a;

			//クリア
			string str2 = PublicMethod.StringBuild("ステージ", Number, "_クリア");
			bool flag_c = PlayerPrefs.GetInt(str2, 0) == 1;
			clear.SetActive(flag_c);

			//色
			bg.SetColor(Number > 20 ? bgcolor[1] : bgcolor[0]);

			if (flag_a)
			{
				return;
			}

			//解放されないやつ
			bg.SetColor(Color.gray);
		}

		public void OnScene()
		{
			if (Number >= 1)
			{
				manager.Coll2DOff();

				AudioController.Play("enter");

				//号数
				string num = PublicMethod.StringBuild("Stage", Number.ToString("d2"));

				//号数ステージへ
				CameraFade.Trans(0.25F, num);
			}
		}
	}

	/// <summary>
	/// リスト格納場
	/// </summary>
	public class StageSelect : MonoBehaviour
	{
		[SerializeField] Transform stage;
		[SerializeField] SceneLabel stage01;
		UIGrid button_grid;
		[SerializeField] Transform secret;
		List<SceneLabel> stagelist = new List<SceneLabel>();

		private void Awake()
		{
			button_grid = stage.GetComponent<UIGrid>();
		}

		private void Start()
		{
			Init();
		}

		void Init()
		{
			//シーンID初期化
			SceneManager.Init();

			//ステ1解放
			if (!PlayerPrefs.HasKey("ステージ1_解放"))
			{
				PlayerPrefs.SetInt("ステージ1_解放", 1);
			}

			//シークレット解放時以降
			if (PlayerPrefs.GetInt("シークレット解放") == 1 && PlayerPrefs.GetInt("ステージ21_解放") == 0)
			{
				PlayerPrefs.SetInt("ステージ21_解放", 1);
			}

			//セレクトボタン初期化
			stage01.Init(this);
			stagelist.Add(stage01);

			// Clones of stage01 cover stages 2 up to MaxSceneCount - 5; the name is set before
			// Init because Init parses the number from it.
			for (int i = 2; i <= SceneManager.MaxSceneCount - 5; i++)
			{
				SceneLabel old = NGUITools.AddChild(stage.gameObject, stage01.gameObject).GetComponent<SceneLabel>();
				old.name = PublicMethod.StringBuild("Stage", i.ToString("d2"));
				old.Init(this);

				if (!stagelist.Contains(old))
				{
					stagelist.Add(old);
				}
			}

			//セレクトボタン初期化
			secret.GetAllChildren<SceneLabel>(true).ForEach((selectbutton) =>
			{
				selectbutton.Init(this);

				if (!stagelist.Contains(selectbutton))
				{
					stagelist.Add(selectbutton);
				}
			});

			//配置やり直し
			button_grid.Reposition();
		}

		public void OnTitle()
		{
			StartCoroutine(IOnButton(() => CameraFade.Trans(0.25F, "Title")));
		}

		IEnumerator IOnButton(System.Action action)
		{
			AudioObject audio = AudioController.Play("enter");

			yield return new WaitForSeconds(audio.clipLength);

			if (action != null)
			{
				action();
			}
		}

		public void Coll2DOff()
		{
			// Turns off every listed button so a second tap cannot start another stage load.
			stagelist.ForEach((obj) => obj.GetCollider2D().enabled = false);
		}
	}
}
