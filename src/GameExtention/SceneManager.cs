/*
 * Tracks the current position in a scene list read from game settings. The static constructor runs
 * on first use of any static member; it makes a persistent holder object and loads that list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace GameExtention
{
	public class SceneManager : MonoBehaviour {

		private static readonly MonoBehaviour mMonoBehaviour;

		static SceneManager()
		{
			GameObject obj = new GameObject("SceneManager");
			mMonoBehaviour = obj.AddComponent<SceneManager>();
			DontDestroyOnLoad(obj);
			GameDataExtension.LoadSetting();
			data = GameDataExtension.Data.SceneList;
		}

		public static int MaxSceneCount { get; private set; }
		public static int NowSceneID { get; private set; }

		public static string FirstSceneName
		{
			get { return _FirstSceneName(); }
		}

		public static string NowSceneName { get; private set; }

		public static string NextSceneName
		{
			get { return _NextSceneName(); }
		}

		/// <summary>
		/// Call this after each scene load. NowSceneID becomes the scene's index in the list, or -1
		/// when the scene is absent.
		/// </summary>
		public static void Init()
		{
			NowSceneName = Application.loadedLevelName;
			NowSceneID = -1;
			MaxSceneCount = data.Count;
			for(int i=0; i<data.Count; i++)
			{
				if(data[i] == NowSceneName)
				{
					NowSceneID = i;
					break;
				}
			}
		}

		private static List<string> data;
		
		private static string _FirstSceneName()
		{
			string value = "Title";
			if(data.Count > 0)
			{
				value = data[0];
			}
			return value;
		}
		
		/// <summary>
		/// With the list A, B, C, scene B gives C. Scene C, a scene missing from the list, or an
		/// empty list gives None.
		/// </summary>
		private static string _NextSceneName()
		{
			string value = "None";
			int nextid = NowSceneID + 1;
			if(data.Count > 0 && NowSceneID >= 0 && nextid < data.Count)
			{
				value = data[nextid];
			}
			return value;
		}
	}
}
