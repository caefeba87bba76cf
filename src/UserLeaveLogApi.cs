/*
 * Declares a pause hook, a scene-name post method and a load handler; none has a body, so calling
 * them does nothing.
 */
using Entity;
using Manager;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UserLeaveLogApi : SingletonMonoBehaviourFast<UserLeaveLogApi>
{
    void OnApplicationPause(bool pauseStatus)
    {
    }

    public void PostData(string sceneName)
    {
    }

    void OnLoadComplete(bool result, ApiCommonDto.ResultInfo entity)
    {
    }
}
