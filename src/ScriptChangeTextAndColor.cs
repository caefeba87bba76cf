/*
 * Like the plain text change, but it first passes _colorChange to the ScriptText and then restarts
 * the text. If the object has no ScriptText, nothing happens before the command deletes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScriptChangeTextAndColor : ScriptBaseControl
{
    public void Init(TextAndColorChangeData data)
    {
        GameObject search_object = StoryViewManager.Instance.SeachNameObject(data._changeObjectName);
        if( search_object != null )
        {
            if (search_object.GetComponent<ScriptText>() != null)
            {
                // The colour is set before ResetText, so the new text is shown with the new
                // colour.
                search_object.GetComponent<ScriptText>().ChangeTextColor(data._colorChange);
                search_object.GetComponent<ScriptText>().ResetText(data._message, data._speed,data._fontSize, data._addLog);
            }
        }

        StoryViewManager.Instance.SeachObjectAndDelete(this.gameObject);
    }
}
