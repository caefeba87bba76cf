/*
 * On start, creates the shared game objects and stops a BGM cue. Only when user story info is
 * present does it build a content path from the story type and id. It then asks HttpManager to
 * load that .bin and hands the bytes to StoryViewManager.StorySceneStartLoadBinary, which begins
 * playback.
 */
using UnityEngine;
using UnityEngine.Events;
using Manager;

public class StorySceneManager : SingletonMonoBehaviourFast<StorySceneManager> {

    private void Start() {
		SingletonMonoBehaviourFast<GameObjectManager>.Instance.CreateGameObject();

		SingletonMonoBehaviourFast<CriSoundManager>.Instance.Stop(1, false, "CS-BGM-Base");
		if (Entity.ApiCommonDto.userStoryInfo != null) {
			var downloadUrlPath = HttpManager.CreateContentsPath(0, HttpManager.BinaryFileType(Entity.ApiCommonDto.userStoryInfo.story_type_id),
				Entity.ApiCommonDto.userStoryInfo.story_id, ".bin", Entity.ApiCommonDto.userStoryInfo.story_id, string.Empty);

			SingletonMonoBehaviourFast<HttpManager>.Instance.BinaryLoad(0, downloadUrlPath,
									new UnityAction<byte[]>(SingletonMonoBehaviourFast<StoryViewManager>.Instance.StorySceneStartLoadBinary));
		}
	}
}
