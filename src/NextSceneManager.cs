/*
 * Changes scene by fading the screen out through CommonLoading and, when the fade-out reports
 * completion, redirecting to the scene named in the static _nextSceneName, which callers set
 * before NextView.
 */
using Manager;
using UnityEngine;
using UnityEngine.SceneManagement;


public class NextSceneManager : SingletonMonoBehaviourFast<NextSceneManager>
{
	public static string _nextSceneName = string.Empty;

	/// <summary>
	/// 画面遷移
	/// </summary>
	public void NextView()
	{
		// The handler removes itself when it fires, so each NextView triggers one redirect.
		CommonLoading.Instance.OnBeforeLoadComplete += OnLoadOutMovieComplete;
		CommonLoading.Instance.ScreenToBlackout();
	}

	private void OnLoadOutMovieComplete()
	{
		CommonLoading.Instance.OnBeforeLoadComplete -= OnLoadOutMovieComplete;
		SceneLoadManager.NextSceneRedirect(_nextSceneName, SceneManager.GetActiveScene().name);
	}

	/// <summary>
	/// ムービーの表示が終わったら呼ばれます。
	/// </summary>
	public void OnLoadInMovieComplete()
	{
		CommonLoading.Instance.OnAfterLoadComplete -= OnLoadInMovieComplete;
	}
}
