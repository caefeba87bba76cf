/*
 * After the click guard and a sound, a non-genuine build gets a popup whose OK quits the app;
 * otherwise the device API post is sent.
 */
using UnityEngine;

public class StartButton : MonoBehaviour
{
    public void OnClick()
    {
        // When isClickEvent returns false, the click is dropped entirely, before any sound plays.
        if (!SingletonMonoBehaviourFast<ClickManager>.Instance.isClickEvent()) return;

        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 101);

        if (!Application.genuine)
        {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "このアプリでは起動できません", ApplicationFinish, null, true, "OK", "キャンセル");
            return;
        }

        SingletonMonoBehaviourFast<StartSceneManager>.Instance.GetComponent<UserDeviceApi>().PostData();
    }

    public void ApplicationFinish()
    {
        Application.Quit();
    }
}
