/*
 * Writes a label value: a _setOrAdd of 1 replaces it, and any other value adds to it. The command
 * then deletes itself.
 */
using UnityEngine;

public class ScriptLabelSet : ScriptBaseControl
{
    public void Init(LabelSetData data)
    {
        if( data._setOrAdd == 1 )
        {
            StoryViewManager.Instance.SetLabelValue(data._labelName, data._labelValue);
        }
        else
        {
            StoryViewManager.Instance.AddLabelValue(data._labelName, data._labelValue);
        }

        StoryViewManager.Instance.SeachObjectAndDelete(this.gameObject);
    }
}
