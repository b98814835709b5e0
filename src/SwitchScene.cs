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
		JDefaultSceneInfo jdsi = JsonUtility.FromJson<JDefaultSceneInfo> (sceneInfo);
		Debuger.Log("Unity SwitchScene: " + jdsi.scene);

		if (jdsi != null && jdsi.scene == Constant.MovieChooseSceneName) {
			UnityEngine.SceneManagement.SceneManager.LoadScene(Constant.MovieChooseSceneName);
		}else if (jdsi != null && jdsi.scene == Constant.MoviePlaySceneName) {
			PlayerApi.StartPlayVideo(jdsi.videoID, jdsi.videoItem, jdsi.label, jdsi.feedType, jdsi.defaultPlayVideoIndex, jdsi.playerOnly);
		}else {
			Debuger.LogError("Unity SwitchScene: imvalid default scene name: "+ jdsi.scene);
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
