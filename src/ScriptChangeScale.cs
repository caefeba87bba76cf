/*
 * Tweens a named object's local scale from its current value to the x and y scale in the data over
 * the given duration and delay, adding a uTweenScale if needed, then deletes this command object.
 */
using UnityEngine;

public class ScriptChangeScale : ScriptBaseControl
{
    public void Init(ChangeScaleData data)
    {
        GameObject search_object = StoryViewManager.Instance.SeachNameObject(data._changeObjectName);
        if( search_object != null )
        {
            if ( search_object.GetComponent<uTools.uTweenScale>() == null )
            {
                search_object.AddComponent<uTools.uTweenScale>();
            }

            // The tween starts from the target's scale at the moment the command runs, so repeated
            // commands chain smoothly.
            search_object.GetComponent<uTools.uTweenScale>().from = search_object.transform.localScale;
            // The z scale comes from this command object's own localScale, not from the target's.
            search_object.GetComponent<uTools.uTweenScale>().to = new Vector3(data._scalex , data._scaley , gameObject.transform.localScale.z);
            search_object.GetComponent<uTools.uTweenScale>().duration = data._duration;
            search_object.GetComponent<uTools.uTweenScale>().delay = data._delay;
            search_object.GetComponent<uTools.uTweenScale>().ResetToBeginning();
            search_object.GetComponent<uTools.uTweenScale>().Play(true);
        }

        StoryViewManager.Instance.SeachObjectAndDelete(this.gameObject);
    }
}
