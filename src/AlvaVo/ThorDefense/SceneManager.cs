/*
 * Maps the Scene enum to Unity scene names and moves the player between screens.
 * LoadSceneWithLoadingScreen remembers the target in nextScene and starts a panel fade; at the end
 * of the fade, EndFadeIn opens the Loading scene. LoadNextScene then loads the remembered target,
 * either at once or through the LoadingScene coroutine, depending on IsAsync. After every level
 * load, OnLevelWasLoaded fades the panel out and EndFadeOut hides the screen plane. The Continue
 * and Back handlers pick the next screen from the current one and the profile's game mode.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using AlvaVo.LegacyMethods;

namespace AlvaVo.ThorDefense {
	public class SceneManager : MonoBehaviour {
		/// <summary>
		/// Every Scene value to be loaded must be registered in Awake; LoadScene ignores values
		/// that are not registered.
		/// </summary>
		private Dictionary<Scene,string> sceneName;
		
		private Scene currentScene;
		private Scene nextScene;
		private Scene lastScene;

		private bool isLoading;
		private bool isAsync;

		public float loadStart = 0f;
		public float loadEnd = 0f;

		private float loadProgress;
		
		public bool IsAsync{
		get {return isAsync;}
		set {isAsync = value;}
	}
	
		public float LoadProgress{
		get {return loadProgress;}
		set {loadProgress = value;}
	}

	public bool forceLoading = true;

    /// <summary>
    /// Reverse lookup of the active Unity scene's name; when no registered name matches, the value
    /// from the previous lookup is returned.
    /// </summary>
    public Scene CurrentScene{
            get{
		foreach(KeyValuePair<Scene, string> entry in sceneName){
			if(entry.Value.Equals(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)){
                		currentScene = entry.Key;
			}
		}

                return currentScene;
            }
	}

	public Scene LastScene{
		get{
			foreach(KeyValuePair<Scene, string> entry in sceneName){
				if(entry.Value.Equals(lastScene)){
					return entry.Key;
				}
			}
			return lastScene;
		}
	}

		// Use this for initialization
		public void Awake() {
			sceneName = new Dictionary<Scene, string>();
			sceneName.Add(Scene.Title                  ,"Title");
			sceneName.Add(Scene.MapSelection         ,"Map");
			sceneName.Add(Scene.UserProfile            ,"Profile");
			sceneName.Add(Scene.UpgradeMenu            ,"Upgrade");
			sceneName.Add(Scene.SelectionMenu                ,"SelectMenu");
			sceneName.Add(Scene.PlayGame               ,"InGame");
			sceneName.Add(Scene.Loading                ,"Loading");
			sceneName.Add(Scene.Tutorial                ,"Tutorial");
			sceneName.Add(Scene.OP_Hero1                ,"OP_garfield");
			sceneName.Add(Scene.OP_Hero2                ,"OP_odie");
			sceneName.Add(Scene.OP_Hero3                ,"OP_nermal");
			sceneName.Add(Scene.Lobby					,"Lobby");
			sceneName.Add(Scene.Ending					,"Ending");
			sceneName.Add(Scene.Option					,"Options");
		}

		public void LoadScene(Scene scene){
			LoadScene (scene, false);
		}

		/// <summary>
		/// The isAsync parameter hides the field of the same name. Clearing isLoading stops a
		/// pending LoadNextScene from loading a second time.
		/// </summary>
		public void LoadScene(Scene scene, bool isAsync){	// load a single scene	
			if(sceneName.ContainsKey(scene)){
				if(CurrentScene != Scene.Loading){
					lastScene = CurrentScene;
				}
				UnityEngine.Debug.Log("LastScene :"+Enum.GetName(typeof(Scene), lastScene));
				isLoading = false;
				Manager.PanelManager.ResetPanelManager();
				if(isAsync){
					// The coroutine loads nextScene rather than its argument, so an async load
					// relies on an earlier LoadSceneWithLoadingScreen call having set nextScene.
					StartCoroutine(LoadingScene(scene));
				}else{
					UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName[scene]);
				}
			}
		}

        public IEnumerator LoadingScene(Scene scene){
			AsyncOperation async = null;
			if(this.isLoading){
				UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName[Scene.Loading]);
				yield return true;
			}else{
				async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName[nextScene]);
			}

			// Progress is time-based rather than taken from the operation: it rises evenly over 9
			// seconds and holds at 0.9 until loading is done, then jumps to 1. For example, 4.5
			// seconds in it reads 0.5.
			loadStart = Time.time;
			loadEnd = loadStart + 9f;

			LoadProgress = 0f;

			while(!async.isDone){
				LoadProgress = Mathf.InverseLerp(loadStart, loadEnd, Time.time);
				LoadProgress = Mathf.Clamp(LoadProgress, 0f, 0.9f);
				yield return new WaitForEndOfFrame();
			}
			LoadProgress = 1f;
			// Frees assets that the newly loaded scene no longer references.
			Resources.UnloadUnusedAssets();
			yield return async;
			Debug.Log(Mathf.RoundToInt(loadProgress*100));
		}

	public void OnLevelWasLoaded (int level)
	{
		Manager.PanelManager.TweenAlpha.enabled = false;
		// The name passed here matches EndFadeOut below, and the one in LoadSceneWithLoadingScreen
		// matches EndFadeIn; keep them in step if either method is renamed.
		Manager.PanelManager.FadeOut(this.gameObject, "EndFadeOut");
		if(CurrentScene == Scene.Loading) LoadNextScene();
	}

	public void LoadSceneWithLoadingScreen(Scene scene){
		// With forceLoading off, the target loads at once, with no fade and no Loading scene.
		if(!forceLoading){
			LoadScene(scene);
			return;
		}
		
		this.nextScene = scene;
		if(sceneName.ContainsKey(scene)){
			if(sceneName.ContainsKey(Scene.Loading)){
				// Arms LoadNextScene; it stays unarmed if the Loading scene is not registered.
				isLoading = true;
			}

			if(CurrentScene != Scene.Loading){
				// lastScene records the last scene left other than Loading.
				lastScene = CurrentScene;
			}
			
			Manager.PanelManager.ResetPanelManager();

			Manager.PanelManager.FadeIn(this.gameObject, "EndFadeIn");
			UnityEngine.Debug.Log("LoadSceneWithLoadingScreen - LastScene :"+Enum.GetName(typeof(Scene), lastScene));
		}
	}

        /// <summary>
        /// Acts only once per LoadSceneWithLoadingScreen, because isLoading is cleared before
        /// loading.
        /// </summary>
        public void LoadNextScene(){
            if(!isLoading)
                return;

            isLoading = false;
            LoadScene(nextScene, this.isAsync);
        }

        public void EndFadeIn(){
          UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName[Scene.Loading]);
        }

        public void EndFadeOut(){
            ActiveRecursion.SetActiveRecursivelyLegacy(Manager.PanelManager.ScreenPlaneClone, false);
            Manager.PanelManager.TweenAlpha.enabled = false;
        }

	#region Common Button Response
	/// <summary>
	/// Continue acts only from UserProfile, MapSelection, UpgradeMenu, SelectionMenu and Ending;
	/// from any other scene it does nothing.
	/// </summary>
	public void OnClickContinue(){
		if(CurrentScene == Scene.UserProfile){
			// A profile that has not passed the tutorial goes straight into a game.
			if(Manager.UserProfileManager.isPassedTutorial == false){
				LoadSceneWithLoadingScreen(Scene.PlayGame);
			}else{
				LoadSceneWithLoadingScreen(Scene.MapSelection);
			}
		}
		else if(CurrentScene == Scene.MapSelection){
			// Continuing from the map always starts a PvE run.
			Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.PVE;
			if(Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon != -10){
				LoadSceneWithLoadingScreen(Scene.UpgradeMenu);
			}else{
				LoadSceneWithLoadingScreen(Scene.SelectionMenu);
			}
		}
		else if(CurrentScene == Scene.UpgradeMenu){
			Manager.UserProfileManager.ReloadPVPProfile();
			LoadSceneWithLoadingScreen(Scene.SelectionMenu);
		}
		else if(CurrentScene == Scene.SelectionMenu){
			if(Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE){ // If game mode is PvE
				LoadSceneWithLoadingScreen(Scene.PlayGame);
			}else{
				Manager.UserProfileManager.ReloadPVPProfile();
				LoadSceneWithLoadingScreen(Scene.Lobby);
			}
		}
		else if(CurrentScene == Scene.Ending){
			LoadSceneWithLoadingScreen(Scene.MapSelection);
		}
	}

	public void OnClickBack(){
		if(CurrentScene == Scene.UserProfile){
			LoadSceneWithLoadingScreen(Scene.Title);
		}
		else if(CurrentScene == Scene.MapSelection){
			LoadSceneWithLoadingScreen(Scene.UserProfile);
		}
		else if(CurrentScene == Scene.Lobby){
			// Leaving the lobby also asks the network manager to create a room.
			LoadSceneWithLoadingScreen(Scene.MapSelection);
			Manager.NetworkEventManager.CreateRoom();
		}
		else if(CurrentScene == Scene.UpgradeMenu){
				if(Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE){ // If game mode is PvE
					LoadSceneWithLoadingScreen(Scene.MapSelection);
				}else{
					Manager.UserProfileManager.ReloadPVPProfile();
					LoadSceneWithLoadingScreen(Scene.Lobby);
			}
		}
		else if(CurrentScene == Scene.SelectionMenu){
				if(Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE){ // If game mode is PvE
					if(Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon != -10){
						LoadSceneWithLoadingScreen(Scene.UpgradeMenu);
					}else{
						LoadSceneWithLoadingScreen(Scene.MapSelection);
					}
				}else if(Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVP && Manager.NetworkEventManager.StartGameState == StartGameState.None){ // If game mode is PvP
					LoadSceneWithLoadingScreen(Scene.UpgradeMenu);
				}else{
					Manager.UserProfileManager.ReloadPVPProfile();
					LoadSceneWithLoadingScreen(Scene.Lobby);
			}
		}else if(CurrentScene == Scene.Option) {
			LoadSceneWithLoadingScreen(Scene.Title);
		}else{
			LoadSceneWithLoadingScreen(Scene.MapSelection);
		}
	}
	#endregion

}
}
