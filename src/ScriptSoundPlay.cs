/*
 * Controls sound through CriSoundManager according to the data. A cue ID of -1 stops, -2 pauses
 * and -3 resumes the sound type. A type ID of 1 registers and plays BGM in a coroutine. Anything
 * else plays the cue directly.
 */
using UnityEngine;
using Manager;

public class ScriptSoundPlay : ScriptBaseControl
{
    public void Init(SoundPlayData data)
    {
        // The negative cue IDs are checked before the type, so they also apply to BGM.
        if( data._cueID == -1 )
        {
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.Stop( data._TypeID,false,string.Empty);
            StoryViewManager.Instance.SeachObjectAndDelete(this.gameObject);
        }
        else if(data._cueID == -2)
        {
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.Pause(data._TypeID,true, string.Empty);//再生一時停止
            StoryViewManager.Instance.SeachObjectAndDelete(this.gameObject);
        }
        else if(data._cueID == -3)//一時停止解除
        {
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.Pause(data._TypeID,false, string.Empty);//再生一時停止 解除
            StoryViewManager.Instance.SeachObjectAndDelete(this.gameObject);
        }
        else if(data._TypeID == 1)//BGMの場合スレッドを起動して終わるまで待って次のスクリプトに進ませます
        {
            // The coroutine runs on this object, so in this branch the object is not deleted. It
            // is renamed and moved under StoryViewManager instead.
            StartCoroutine(SingletonMonoBehaviourFast<CriSoundManager>.Instance.BGMRegistToPlay(data._cueSheetName,data._cueID));
            gameObject.name = "BGMThreadWait";
            gameObject.transform.SetParent(StoryViewManager.Instance.transform);
            // It is placed last among the StoryViewManager's children and keeps the name
            // BGMThreadWait, which makes it findable while the coroutine runs.
            gameObject.transform.SetAsLastSibling();
        }
        else
        {
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(data._TypeID,data._cueSheetName,data._cueID);
            StoryViewManager.Instance.SeachObjectAndDelete(this.gameObject);
        }
    }
}
