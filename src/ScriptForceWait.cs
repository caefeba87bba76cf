/*
 * Passes the wait time to StoryViewManager.SetForceWait and then removes the command object.
 */
using UnityEngine;

public class ScriptForceWait : ScriptBaseControl
{
    public void Init(ForceWaitData data)
    {
        StoryViewManager.Instance.SetForceWait( data._waitTime);
        StoryViewManager.Instance.SeachObjectAndDelete(this.gameObject);
    }

}
