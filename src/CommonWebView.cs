using UnityEngine;

/// <summary>
/// The web view of the escape-games promotion, shown on the UpEscapeIcon close-up. The page calls
/// back with the link the player tapped; the stage's ad confirmation opens to ask, and its Yes opens it.
/// </summary>
public static class CommonWebView
{
	static WebViewObject webview;
	static string link;

	/// <summary>
	/// True once the player tapped an image on the page.
	/// </summary>
	public static bool onimage;

	static WebViewObject GetWebView
	{
		get
		{
			if (webview == null)
			{
				var obj = new GameObject("CommonWebView");
				Object.DontDestroyOnLoad(obj);
				webview = obj.AddComponent<WebViewObject>();
				webview.Init(msg =>
				{
					link = msg;
					onimage = true;
					if (Singleton<UIManager>.Instance != null)
						Singleton<UIManager>.Instance.GetAdConfirmation.IsActive = true;
				});
				webview.LoadURLWithData(PublicMethod.StringBuild(ServerExamination.BaseURL, "webview/escapeicon/escapeicon.php", "?os=", "android"));
			}
			return webview;
		}
	}

	public static void Show()
	{
		GetWebView.SetVisibility(true);
	}

	public static void Hide()
	{
		if (webview != null)
			webview.SetVisibility(false);
	}

	public static void OnOpenURL()
	{
		if (!string.IsNullOrEmpty(link))
			Application.OpenURL(link);
		onimage = false;
	}
}
