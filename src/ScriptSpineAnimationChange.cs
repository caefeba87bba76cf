/*
 * Finds a named object and switches the first SkeletonGraphic found in it or its children to the
 * given animation, looping on track 0. The command then deletes itself.
 */
using UnityEngine;
using Spine.Unity;

public class ScriptSpineAnimationChange : ScriptBaseControl
{
    public void Init(SpineChangeAnimationData data)
    {
        GameObject search_object = StoryViewManager.Instance.SeachNameObject(data._changeObjectName);
        if( search_object != null )
        {
            SkeletonGraphic skeletonGraphic = search_object.GetComponentInChildren<SkeletonGraphic>();

            if ( skeletonGraphic != null )
            {
                // The graphic is enabled before the animation is set, so a disabled skeleton still
                // shows the change.
                skeletonGraphic.enabled = true;
                // SetAnimation on track 0 replaces whatever that track was playing, and the new
                // animation loops.
                skeletonGraphic.AnimationState.SetAnimation(0, data._changeAnimationName, true);
            }
        }

        StoryViewManager.Instance.SeachObjectAndDelete(this.gameObject);
    }
}
