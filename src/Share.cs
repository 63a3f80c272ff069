/*
 * Controls the screenshot panel and the SNS share panel. Awake hides both panels and the
 * input-blocking collider, and turns off a "ClipBoard" child under "Frame". OnScreenShot blocks
 * input, captures the screen into a sprite and plays a flash fade that shows the panel with a
 * shutter sound. OnSNS opens the share panel, and OnClose hides whichever panel is open and
 * restores the matching ads.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

using GameExtention;

using GameUI;

public class Share : MonoBehaviour
{
	[Serializable] public class ScreenShotObj
	{
		[SerializeField] GameObject	obj			= null;
		[SerializeField] UI2DSprite	screenshot	= null;

		public Transform GetTransform	{ get{ return obj.transform; } }

		public bool IsActive			{ get{ return obj.activeSelf; } set{ obj.SetActive(value); } }

		public int Size					{ get{ return size; } }
		/// <summary>
		/// Capture size passed to ITakeScreenShot, also used as the sprite height.
		/// </summary>
		[SerializeField] int size		= 580;

		public float TakeFlash			{ get{ return takeflash; } }
		/// <summary>
		/// Duration passed to the flash TransFade.
		/// </summary>
		[SerializeField] float takeflash = 0.05f;

		public UI2DSprite GetScreenShot	{ get{ return screenshot; } }
	}

	[Serializable] public class ShareObj
	{
		[SerializeField] GameObject shareobj	= null;

		public bool IsActive		{ get{ return shareobj.activeSelf; } set{ shareobj.SetActive(value); } }

	}

	[SerializeField] GameObject		uicoll			= null;
	[SerializeField] Menu			menu			= null;

	[SerializeField] ScreenShotObj	screenshot		= null;
	[SerializeField] ShareObj		shareobj		= null;


	/// <summary>
	/// The getter is true if either panel is shown; the setter applies the same value to both.
	/// </summary>
	public bool IsActive	{ get{ return (screenshot.IsActive || shareobj.IsActive); } set{screenshot.IsActive = value; shareobj.IsActive = value; } }
	public bool IsUICollActive		{ get{ return uicoll.activeSelf; } set{ uicoll.SetActive(value); } }

	void Awake()
	{
		if(IsActive)
		{
			IsActive = false;
		}

		if(IsUICollActive)
		{
			IsUICollActive = false;
		}

		// Only direct children of the screenshot root named "Frame" are searched, and then only
		// their direct children named "ClipBoard".
		Transform[] allchild = screenshot.GetTransform.Cast<Transform>().OrderBy(t => t.name).ToArray();
		foreach(Transform child in allchild)
		{
			if(child.name == "Frame")
			{
				Transform[] allchild_frame = child.Cast<Transform>().OrderBy(t => t.name).ToArray();
				foreach(Transform child_frame in allchild_frame)
				{
					if(child_frame.name == "ClipBoard")
					{
						child_frame.SetActive(false);
					}
				}
			}
		}
	
		
	}

	//スクリーンショット
	public void OnScreenShot()
	{
		IsUICollActive = true;
		StartCoroutine(IScreenShot());
	}
	IEnumerator IScreenShot()
	{
		// The capture coroutine is not yielded on, so the flash fade below starts in this same
		// call rather than after the capture.
		StartCoroutine(ScreenShot.ITakeScreenShot(() =>
		{
			if(Singleton<AdManager>.Instance != null) {
				Singleton<AdManager>.Instance.BannerHide();
			}

			Texture2D texture = ScreenShot.LoadScreenShot(480);
			// Scales Size by screen width over the longer side. For example, at 1080x1920 with
			// Size 580 this gives 580/1920*1080 = 326.25, truncated to 326, so the sprite rect is
			// 326x580 from the origin.
			int width = (int)((float)screenshot.Size / Mathf.Max(Screen.width, Screen.height) * Screen.width);
			Sprite sp = Sprite.Create(texture,new Rect(0, 0, width, screenshot.Size), Vector2.zero, 100);
			sp.texture.filterMode = FilterMode.Point;
			sp.texture.Apply();
			screenshot.GetScreenShot.sprite2D = sp;
			screenshot.GetScreenShot.MakePixelPerfect();
		},
		screenshot.Size));
			
		//フラッシュ
		yield return StartCoroutine(Singleton<FadeManager>.Instance.TransFade(screenshot.TakeFlash,
			() =>
			{
				//撮影音
				AudioController.Play("撮影");
				// The panel is shown from the fade callback, together with the shutter sound.
				screenshot.IsActive = true;

			})
		);
	}

	//SNSを見る
	public void OnSNS()
	{
		if(Singleton<AdManager>.Instance != null) {
			Singleton<AdManager>.Instance.RectangleHide(string.Empty);
		}

		IsUICollActive = true;
		shareobj.IsActive = true;
	}

	//スクリーンショットとSNSを見るを閉じる
	public void OnClose()
	{
		AudioController.Play("タップ");
		// The collider is released first. Banners return only when the screenshot panel was open,
		// which matches the BannerHide in the capture callback.
		IsUICollActive = false;
		if(screenshot.IsActive)
		{
			if(Singleton<AdManager>.Instance != null) {
				Singleton<AdManager>.Instance.BannerShow("上段バナー");
				Singleton<AdManager>.Instance.BannerShow("下段バナー");
			}

			screenshot.IsActive = false;
		}
		if(shareobj.IsActive)
		{
			shareobj.IsActive = false;

			// Reverses the RectangleHide in OnSNS, after a 0.1 second delay.
			CoroutineCommon.CallWaitForSeconds(0.1f, ()=>
			{
				if(Singleton<AdManager>.Instance != null)
				{
					Singleton<AdManager>.Instance.RectangleShow();
				}
			});
		}
	}

	//シェア

	public void OnClipBoardCopy()
	{
		ClipBoardHelper.ClipBoard = "テスト1";
	}
}
