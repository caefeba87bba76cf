/*
 * Tweens a named object's local position to the x and y in the data over the given duration and
 * delay, and can also set its draw order. It adds a uTweenPosition if needed, then deletes this
 * command object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScriptPositionMove : ScriptBaseControl
{
    public void Init(PositionMoveData data)
    {
        GameObject search_object = StoryViewManager.Instance.SeachNameObject(data._changeObjectName);
        if( search_object != null )
        {
            if ( search_object.GetComponent<uTools.uTweenPosition>() == null )
            {
                search_object.AddComponent<uTools.uTweenPosition>();
            }

            // Passing 9999 for both x and y keeps the current x and y, for example to change only
            // the depth. If just one of them is 9999, it is used as a real coordinate.
            if (data._movex == 9999.0f && data._movey == 9999.0f)
            {
                data._movex = search_object.transform.localPosition.x;
                data._movey = search_object.transform.localPosition.y;
            }

            // This depth value becomes the tween's target z.
            int depth = 0;

            if (data._depthChange)
            {
                depth = data._depth;
                // With _depthChange, the sibling index is set now, before the tween, and the same
                // number is used as z.
                search_object.transform.SetSiblingIndex(data._depth);
            }
            else
            {
                // Otherwise z comes from this command object's own local z, truncated to an int,
                // not from the target's.
                depth = (int)this.gameObject.transform.localPosition.z;
            }

            search_object.GetComponent<uTools.uTweenPosition>().from = search_object.transform.localPosition;
            search_object.GetComponent<uTools.uTweenPosition>().to = new Vector3(data._movex , data._movey, depth);
            search_object.GetComponent<uTools.uTweenPosition>().duration = data._duration;
            search_object.GetComponent<uTools.uTweenPosition>().delay = data._delay;
            search_object.GetComponent<uTools.uTweenPosition>().ResetToBeginning();
            search_object.GetComponent<uTools.uTweenPosition>().Play(true);

        }

        StoryViewManager.Instance.SeachObjectAndDelete(this.gameObject);
    }
}
