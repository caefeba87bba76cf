/*
 * Opens the branch message window from the given data through StoryViewManager, then asks the
 * manager to delete this object.
 */
using UnityEngine;

public class ScriptBranchMessage : ScriptBaseControl
{
    public void Init(BranchMessageData data)
    {
        SingletonMonoBehaviourFast<StoryViewManager>.Instance.OpenBranchMessageWindow(data);

        SingletonMonoBehaviourFast<StoryViewManager>.Instance.SeachObjectAndDelete(gameObject);
    }
}
