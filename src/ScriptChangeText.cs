/*
 * Finds a named object and, if it has a ScriptText, restarts it with the message, speed, font size
 * and log flag from the data. The command object then removes itself.
 */
using UnityEngine;

public class ScriptChangeText : ScriptBaseControl
{
    public void Init(TextChangeData data)
    {
        GameObject search_object = StoryViewManager.Instance.SeachNameObject(data._changeObjectName);
        if( search_object != null )
        {
            if (search_object.GetComponent<ScriptText>() != null)
            {
                search_object.GetComponent<ScriptText>().ResetText(data._message, data._speed,data._fontSize, data._addLog);
            }
        }

        StoryViewManager.Instance.SeachObjectAndDelete(this.gameObject);
    }
}
