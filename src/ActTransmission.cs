using System.Collections;
using UnityEngine;

namespace ActTransmission
{
	/// <summary>
	/// One form field of a request to a server.
	/// </summary>
	public class PostData
	{
		public string Key { get; private set; }
		public string Value { get; private set; }

		public PostData(string key, int value) : this(key, value.ToString())
		{
		}

		public PostData(string key, string value)
		{
			Key = key;
			Value = value;
		}
	}

	public static class DataTransmission
	{
		/// <summary>
		/// Logs an event of the game, such as a stage cleared, on the game's server.
		/// </summary>
		public static IEnumerator LogToServer(bool islog, PostData data)
		{
			return IPostRequest(PublicMethod.StringBuild(ServerExamination.BaseURL, "log.php"), islog, new PostData[] { data });
		}

		/// <summary>
		/// Posts the fields to the URL as a form and waits for the answer, which is logged when
		/// islog is set.
		/// </summary>
		public static IEnumerator IPostRequest(string url, bool islog, PostData[] data)
		{
			var form = new WWWForm();
			foreach (var pd in data)
				form.AddField(pd.Key, pd.Value);

			using (WWW www = new WWW(url, form))
			{
				yield return www;

				if (!string.IsNullOrEmpty(www.error))
					Debug.LogWarning(PublicMethod.StringBuild(url, "---->", www.error));
				else if (islog)
					Debug.Log(PublicMethod.StringBuild(url, "---->", www.text));
			}
		}
	}
}
