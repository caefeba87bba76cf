/*
 * Sets up the download scene on Start. It creates the shared game objects, starts the base BGM
 * coroutine and hides the navigation object if one exists. It then shows the introduction and,
 * half a second later, asks the download view to run its download check.
 */
using Entity;
using Manager;
using UnityEngine;
using UnityEngine.UI;
using Helper;

public class DownloadSceneManager : SingletonMonoBehaviourFast <DownloadSceneManager>
{
	private static System.Action asb;

	/// <summary>
	/// スタートメソッド
	/// </summary>
	void Start ()
	{
		SingletonMonoBehaviourFast<GameObjectManager>.Instance.CreateGameObject ();
		StartCoroutine (SingletonMonoBehaviourFast<CriSoundManager>.Instance.BGMRegistToPlay ("CS-BGM-Base", 1001));

		if (SingletonMonoBehaviourFast<HttpManager>.Instance._TorvatraNavi != null) {
			SingletonMonoBehaviourFast<HttpManager>.Instance._TorvatraNavi.SetActive (false);
		}

		SingletonMonoBehaviourFast<DownloadView>.Instance.InitIntroduction ();
		StartCoroutine (WaitActionTimeHelper.deferredInvoke (0.5f, () => {
			SingletonMonoBehaviourFast<DownloadView>.Instance.DownloadCheck (true);
		}));
	}
}
