/*
 * Does nothing with its data and only deletes its own command object.
 */
using UnityEngine;

public class ScriptLabelEnd : ScriptBaseControl
{
    public void Init(LabelEndData data)
    {
        StoryViewManager.Instance.SeachObjectAndDelete(this.gameObject);
    }
}
