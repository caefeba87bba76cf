/*
 * Deletes the story object with the given name if one exists. The command object is removed either
 * way.
 */
using UnityEngine;

public class ScriptDeleteOrder : ScriptBaseControl
{
    public void Init(DeleteOrderData data)
    {
        GameObject search_object = StoryViewManager.Instance.SeachNameObject(data._deleteObjectName);
        if( search_object != null )
        {
            StoryViewManager.Instance.SeachNameObjectAndDelete(data._deleteObjectName);
        }
        StoryViewManager.Instance.SeachObjectAndDelete(this.gameObject);
    }
}
