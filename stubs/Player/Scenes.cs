// Stand-in for the Unity player's build settings and scene files (the engine and the project's
// scenes can't be had here): the build's scene list, each scene making the root objects that the
// code looks up, through plain engine calls.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
	/// <summary>
	/// The scenes of the build, in build order, as ESceneName names them. Each scene has an
	/// EventSystem with its input module, a "SCENE" object carrying the scene's script (made from the blank prefab, so its
	/// serialized parts are blank objects) and a "Canvas" holding those parts.
	/// </summary>
	public static class Scenes
	{
		#region Register
		/// <summary>
		/// Fills the engine's scene list (emptied first, so a test may call this again).
		/// </summary>
		public static void Register()
		{
			SceneManager.ClearBuildScenes();
			SceneManager.RegisterScene("00.Splash", () => Build<SplashScene>("00.Splash", null));
			// No script of the code belongs to the intro: it carries the base scene script only.
			SceneManager.RegisterScene("01.Intro", () => Build<BaseScene>("01.Intro", null));
			SceneManager.RegisterScene("02.Main", () => Build<MainScene>("02.Main", WireMain));
			SceneManager.RegisterScene("03.Game", () => Build<GameScene>("03.Game", WireGame));
			SceneManager.RegisterScene("-MapEditor", () => Build<MapEditorScene>("-MapEditor", null));
		}
		#endregion

		#region Build
		/// <summary>
		/// Makes the scene's root objects. The "SCENE" object is put together inactive and switched
		/// on last, as a loaded scene's objects all exist before the first Awake: the EventSystem
		/// first (BaseScene.Awake reads EventSystem.current), then the scene script, then its parts.
		/// </summary>
		private static void Build<T>(string sceneName, Action<T> wire) where T : BaseScene
		{
			GameObject goEventSystem = new GameObject("EventSystem");
			goEventSystem.AddComponent<EventSystem>();
			goEventSystem.AddComponent<StandaloneInputModule>();

			T prefab = Resources.Load<T>("Scenes/" + sceneName + "/SCENE");
			prefab.gameObject.SetActive(false);
			T scene = UnityEngine.Object.Instantiate(prefab);
			scene.gameObject.name = "SCENE";

			GameObject goCanvas = null;
			if (scene.transform.childCount > 0)
			{
				goCanvas = new GameObject("Canvas");
				goCanvas.SetActive(false);
				goCanvas.AddComponent<Canvas>();
				goCanvas.AddComponent<GraphicRaycaster>();
				while (scene.transform.childCount > 0)
				{
					scene.transform.GetChild(0).SetParent(goCanvas.transform, false);
				}
			}

			if (null != wire)
			{
				wire(scene);
			}

			scene.gameObject.SetActive(true);
			if (null != goCanvas)
			{
				goCanvas.SetActive(true);
			}
		}

		/// <summary>
		/// What the 02.Main scene file sets in the inspector: the login panel belongs to this
		/// MainScene and starts hidden (CreateAccount shows it).
		/// </summary>
		private static void WireMain(MainScene main)
		{
			UserLogin login = main.m_UserLogin;
			if (null != login.m_MainScene && login.m_MainScene != main)
			{
				// The blank panel got a blank MainScene of its own; the scene's one takes its place.
				// It is taken off the panel first, switched off so that it never wakes.
				GameObject blank = login.m_MainScene.gameObject;
				blank.SetActive(false);
				blank.transform.SetParent(null, false);
				UnityEngine.Object.DestroyImmediate(blank);
			}
			login.m_MainScene = main;
			login.gameObject.SetActive(false);
			login.AskUseAccountPopup.SetActive(false);
		}

		/// <summary>
		/// The 03.Game scene's "SCENE" object also carries the Purchaser that GameHelper looks for.
		/// </summary>
		private static void WireGame(GameScene game)
		{
			game.gameObject.AddComponent<Purchaser>();
		}
		#endregion
	}
}
