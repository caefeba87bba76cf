/*
 * Finds a named object and, if it has a ScriptImage, swaps its file fields and reloads its
 * texture. The command then deletes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScriptImageChange : ScriptBaseControl
{
    public void Init(ImageChangeData data)
    {
        GameObject search_object = StoryViewManager.Instance.SeachNameObject(data._changeObjectName);
        // Objects with this name that are not ScriptImage objects are ignored.
        if( search_object != null  && search_object.GetComponent<ScriptImage>() != null)
        {
            search_object.GetComponent<ScriptImage>().ChangeImage(data);
        }

        StoryViewManager.Instance.SeachObjectAndDelete(this.gameObject);
    }
}
