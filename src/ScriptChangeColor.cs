/*
 * Tweens one named story object toward a target colour, then deletes this command object. Init
 * finds the target by name and picks a branch from the target's components: RawImage, Text,
 * ScriptUSM, a SkeletonGraphic in its children, or UGUIVertexAnimationImage. It makes sure a
 * uTweenColor exists and appends the untinted target colour to the target's _changeColorList,
 * which the group colour command later reads back. ChangeColor then fills in the tween's start and
 * end, multiplying the end by the target's _groupChangeColor, and restarts the tween.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class ScriptChangeColor : ScriptBaseControl
{
    public void Init(ChangeColorData data)
    {
        // If no object has this name, nothing is tweened, but the command still deletes itself at
        // the end of Init.
        GameObject search_object = StoryViewManager.Instance.SeachNameObject(data._changeObjectName);
        if( search_object != null )
        {
            if ( search_object.GetComponent<RawImage>() != null )
            {
                // A uTweenColor is added only when missing, so later commands reuse one tween per
                // object and restart it.
                if ( search_object.GetComponent<uTools.uTweenColor>() == null )
                {
                    search_object.AddComponent<uTools.uTweenColor>();
                }

                Color temp = new Color(data._redTo, data._greenTo, data._blueTo, data._alphaTo);

                // The list keeps the colour before any group tint. ScriptGroupChangeColor later
                // multiplies its last entry by the group colour, so the order of entries matters.
                search_object.GetComponent<ScriptBaseControl>()._changeColorList.Add(temp);
                ChangeColor(data, search_object, search_object.GetComponent<RawImage>().color);
            }
            else if ( search_object.GetComponent<Text>() != null )
            {
                if ( search_object.GetComponent<uTools.uTweenColor>() == null )
                {
                    search_object.AddComponent<uTools.uTweenColor>();
                }

                Color temp = new Color(data._redTo, data._greenTo, data._blueTo, data._alphaTo);

                search_object.GetComponent<ScriptBaseControl>()._changeColorList.Add(temp);

                ChangeColor(data, search_object, search_object.GetComponent<Text>().color);
            }
            else if ( search_object.GetComponent<ScriptUSM>() != null )
            {
                // The ScriptUSM branch only logs. No tween is added and nothing goes into
                // _changeColorList.
                Debug.Log("USMに色変更命令は今のところできないです...");
            }
            else if (search_object.GetComponentInChildren<SkeletonGraphic>() != null)
            {
                // For Spine objects the tween is placed on the first child, not on the found
                // object, and ChangeColor is given that child.
                if (search_object.transform.GetChild(0).GetComponent<uTools.uTweenColor>() == null)
                {
                    search_object.transform.GetChild(0).gameObject.AddComponent<uTools.uTweenColor>();
                }

                Color temp = new Color(data._redTo, data._greenTo, data._blueTo, data._alphaTo);

                // The colour is still recorded on the parent's ScriptBaseControl, because the
                // group command looks it up there.
                search_object.GetComponent<ScriptBaseControl>()._changeColorList.Add(temp);

                ChangeColor(data, search_object.transform.GetChild(0).gameObject, search_object.transform.GetChild(0).GetComponent<SkeletonGraphic>().color);
            }
            else if (search_object.GetComponent<UGUIVertexAnimationImage>() != null)
            {
                if (search_object.GetComponent<uTools.uTweenColor>() == null)
                {
                    search_object.AddComponent<uTools.uTweenColor>();
                }

                Color temp = new Color(data._redTo, data._greenTo, data._blueTo, data._alphaTo);

                search_object.GetComponent<ScriptBaseControl>()._changeColorList.Add(temp);

                ChangeColor(data, search_object, search_object.GetComponent<UGUIVertexAnimationImage>().color);
            }
        }

        // Every path ends here, so the command object is removed whether or not a target was
        // found.
        StoryViewManager.Instance.SeachObjectAndDelete(this.gameObject);
    }

    /// <summary>
    /// Works out the tween's from and to values on the object that carries the tween. The color
    /// argument is not read.
    /// </summary>
    private void ChangeColor(ChangeColorData data, GameObject search_object, Color color)
    {
        Color group_color = Color.white;

        // When _nowOrFrom is set, the start colour comes from the data and group_color stays
        // white. The end colour is then the raw target, with no group tint.
        if ( data._nowOrFrom )
        {
            search_object.GetComponent<uTools.uTweenColor>().from = new Color(data._red, data._green, data._blue, data._alpha);
        }
        else if (search_object.GetComponent<RawImage>() != null )
        {
            search_object.GetComponent<uTools.uTweenColor>().from = search_object.GetComponent<RawImage>().color;
            // Otherwise the end colour is tinted by the group colour. For example, a target of
            // (1,1,1,1) with a group colour of (0.5,0.5,0.5,1) gives an end colour of
            // (0.5,0.5,0.5,1).
            group_color = search_object.GetComponent<ScriptBaseControl>()._groupChangeColor;
        }
        else if(search_object.GetComponent<Text>() != null )
        {
            search_object.GetComponent<uTools.uTweenColor>().from = search_object.GetComponent<Text>().color;
            group_color = search_object.GetComponent<ScriptBaseControl>()._groupChangeColor;
        }
        else if(search_object.GetComponent<ScriptUSM>() != null )
        {

        }
        else if(search_object.GetComponentInChildren<SkeletonGraphic>() != null)
        {
            // In the Spine case search_object is the child. Its colour comes from its own
            // SkeletonGraphic, and the group colour comes from its parent, which holds the
            // ScriptBaseControl.
            search_object.GetComponent<uTools.uTweenColor>().from = search_object.GetComponent<SkeletonGraphic>().color;
            group_color = search_object.transform.parent.GetComponent<ScriptBaseControl>()._groupChangeColor;
        }
        else if (search_object.GetComponent<UGUIVertexAnimationImage>() != null)
        {
            search_object.GetComponent<uTools.uTweenColor>().from = search_object.GetComponent<UGUIVertexAnimationImage>().color;
            group_color = search_object.GetComponent<ScriptBaseControl>()._groupChangeColor;

            // When both delay and duration are zero or less, the tinted colour is written straight
            // to the vertex image and ColorCheckUpdate is called. The tween below is still set up
            // and played.
            if (data._delay <= 0.0f && data._duration <= 0.0f)
            {
                search_object.GetComponent<UGUIVertexAnimationImage>().color = new Color(data._redTo * group_color.r, data._greenTo * group_color.g, data._blueTo * group_color.b, data._alphaTo* group_color.a);
                search_object.GetComponent<UGUIVertexAnimationImage>().ColorCheckUpdate();
            }
        }

        search_object.GetComponent<uTools.uTweenColor>().to = new Color(data._redTo * group_color.r, data._greenTo * group_color.g, data._blueTo * group_color.b, data._alphaTo * group_color.a);

        // This is the delay-free timing for the tween. A duration of zero gives the tween no time
        // span.
        search_object.GetComponent<uTools.uTweenColor>().duration = data._duration;

        search_object.GetComponent<uTools.uTweenColor>().delay = data._delay;
        // ResetToBeginning comes before Play so that a tween that already ran starts again from
        // the new from value.
        search_object.GetComponent<uTools.uTweenColor>().ResetToBeginning();
        search_object.GetComponent<uTools.uTweenColor>().Play(true);
    }
}
