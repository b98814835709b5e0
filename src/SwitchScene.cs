/*
 * Waits mWaitTime seconds after Awake, calls the Android splash-end function, then parses the
 * startup JSON to load the video-choice scene or start playback; an empty request or an
 * unrecognised scene name falls back to the video-choice scene.
 */
using UnityEngine;
using System.Collections;
using VideoPlayerApi;
using MyJsonClasses;

public class SwitchScene : MonoBehaviour {

	public float mWaitTime = 1.0f;

	public const string AndroidEndSplashFunction = "endSplash";

	void Awake() {
		// Device must be set up here, before the coroutine later calls Device.GetSceneFunction.
		InterFaceFactory.IniteDevice ();
		StartCoroutine (WaitToSwitch());
	}

	void DoSwitchScene() {
		string sceneInfo = InterFaceFactory.Device.GetSceneFunction();
		if (string.IsNullOrEmpty(sceneInfo)) {
			Debuger.LogError("can not get data");
			UnityEngine.SceneManagement.SceneManager.LoadScene(Constant.MovieChooseSceneName);
			return;
		}
		JDefaultSceneInfo defaultSceneInfo = JsonUtility.FromJson<JDefaultSceneInfo> (sceneInfo);
		Debuger.Log("Unity SwitchScene: " + defaultSceneInfo.scene);

		if (defaultSceneInfo != null && defaultSceneInfo.scene == Constant.MovieChooseSceneName) {
			UnityEngine.SceneManagement.SceneManager.LoadScene(Constant.MovieChooseSceneName);
		}else if (defaultSceneInfo != null && defaultSceneInfo.scene == Constant.MoviePlaySceneName) {
			PlayerApi.StartPlayVideo(defaultSceneInfo.videoID, defaultSceneInfo.videoItem, defaultSceneInfo.label, defaultSceneInfo.feedType, defaultSceneInfo.defaultPlayVideoIndex, defaultSceneInfo.playerOnly);
		}else {
			Debuger.LogError("Unity SwitchScene: imvalid default scene name: "+ defaultSceneInfo.scene);
			UnityEngine.SceneManagement.SceneManager.LoadScene(Constant.MovieChooseSceneName);
		}
	}

	IEnumerator WaitToSwitch()
	{
		yield return new WaitForSeconds(mWaitTime);

		// Sent before DoSwitchScene, so the host ends its splash whichever branch is taken.
		AndroidInterface.Call (AndroidEndSplashFunction);

		DoSwitchScene ();
	}
}
