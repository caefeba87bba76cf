/*
 * Applies a group tint to every story object whose name contains the search string. For each match
 * that has a ScriptBaseControl, the parsed colour is stored in _groupChangeColor. One exact-name
 * exception is reset to white. The object's colour is then tweened to the group tint multiplied by
 * the last individual colour that ScriptChangeColor recorded in _changeColorList. The data carries
 * no timing, so each tween keeps whatever duration and delay it already holds, or zero when the
 * tween is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Spine.Unity;

public class ScriptGroupChangeColor : ScriptBaseControl
{
    public void Init(GroupChangeColorData data)
    {
        // Matches come from a substring search over object names, so one search string can match
        // many objects.
        List<GameObject> object_list = StoryViewManager.Instance.SearchNameContainsObjectList(data._changeSearchName);//strでシーンから名前が近いオブジェクトを複数取ってくるよ

        if ( object_list.Count > 0 )
        {
            foreach(GameObject search_object in object_list)
            {
                // Matched objects without a ScriptBaseControl are skipped entirely.
                ScriptBaseControl baseControl = search_object.GetComponent<ScriptBaseControl>();

                if ( baseControl != null )
                {
                    Color color = Color.white;
                    // If the colour string does not parse, _groupChangeColor keeps its previous
                    // value instead of becoming white.
                    if (ColorUtility.TryParseHtmlString(data._changeColor, out color))
                    {
                        baseControl._groupChangeColor = color;
                    }

                    // The excepted name is compared exactly. Its group colour becomes white, so it
                    // shows only its individual colour.
                    if ( search_object.name == data._changeSearchExceptName)
                    {
                        baseControl._groupChangeColor = Color.white;
                    }

                    // Only the first matching component type is handled, in this order: RawImage,
                    // ScriptUSM, Text, ScriptSpine, UGUIVertexAnimationImage. An object with a
                    // RawImage and a Text is treated as a RawImage.
                    if ( search_object.GetComponent<RawImage>() != null )
                    {
                        if ( search_object.GetComponent<uTools.uTweenColor>() == null )
                        {
                            search_object.AddComponent<uTools.uTweenColor>();
                        }

                        ChangeColor(data, search_object);
                    }
                    else if ( search_object.GetComponent<ScriptUSM>() != null )
                    {
                        Debug.Log("USMは現状色変更　できない仕様です" );
                    }
                    else if ( search_object.GetComponent<Text>() != null )
                    {
                        if ( search_object.GetComponent<uTools.uTweenColor>() == null )
                        {
                            search_object.AddComponent<uTools.uTweenColor>();
                        }

                        ChangeColor(data, search_object);
                    }
                    else if(search_object.GetComponent<ScriptSpine>() != null)
                    {
                        // For Spine objects the tween goes on the first child, matching where
                        // ScriptChangeColor puts it.
                        if (search_object.transform.GetChild(0).GetComponent<uTools.uTweenColor>() == null)
                        {
                            search_object.transform.GetChild(0).gameObject.AddComponent<uTools.uTweenColor>();
                        }
                        ChangeColor(data, search_object);
                    }
                    else if (search_object.GetComponent<UGUIVertexAnimationImage>() != null)
                    {
                        if (search_object.GetComponent<uTools.uTweenColor>() == null)
                        {
                            search_object.AddComponent<uTools.uTweenColor>();
                        }

                        ChangeColor(data, search_object);
                    }

                }
            }
        }

        StoryViewManager.Instance.SeachObjectAndDelete(this.gameObject);
    }

    /// <summary>
    /// Works out the end colour as the group tint times the last individually set colour, then
    /// restarts the tween on the right object.
    /// </summary>
    private void ChangeColor(GroupChangeColorData data, GameObject seached_object)
    {
        Color group_color = Color.white;

        // If no individual colour was recorded, white is used, so the result is just the group
        // tint. For example, a last entry of (1,0.5,0.5,1) with a group tint of (0.5,0.5,0.5,1)
        // gives (0.5,0.25,0.25,1).
        if (seached_object.GetComponent<ScriptBaseControl>()._changeColorList.Count > 0)
        {
            group_color = seached_object.GetComponent<ScriptBaseControl>()._changeColorList[seached_object.GetComponent<ScriptBaseControl>()._changeColorList.Count - 1];
        }
        else
        {
            group_color = Color.white;
        }

        Color target_group_color = seached_object.GetComponent<ScriptBaseControl>()._groupChangeColor;

        if (seached_object.GetComponent<RawImage>() != null)
        {
            seached_object.GetComponent<uTools.uTweenColor>().from = seached_object.GetComponent<RawImage>().color;
            seached_object.GetComponent<uTools.uTweenColor>().to = new Color(target_group_color.r * group_color.r, target_group_color.g * group_color.g, target_group_color.b * group_color.b, target_group_color.a * group_color.a);

            // A disabled tween has its duration and delay set to zero before it is replayed. An
            // enabled tween keeps the timing from its last setup.
            if(seached_object.GetComponent<uTools.uTweenColor>().enabled == false)
            {
                seached_object.GetComponent<uTools.uTweenColor>().duration = 0.0f;
                seached_object.GetComponent<uTools.uTweenColor>().delay = 0.0f;
            }

            seached_object.GetComponent<uTools.uTweenColor>().ResetToBeginning();
            seached_object.GetComponent<uTools.uTweenColor>().Play(true);
        }
        else if (seached_object.GetComponent<Text>() != null)
        {
            seached_object.GetComponent<uTools.uTweenColor>().from = seached_object.GetComponent<Text>().color;
            seached_object.GetComponent<uTools.uTweenColor>().to = new Color(target_group_color.r * group_color.r, target_group_color.g * group_color.g, target_group_color.b * group_color.b, target_group_color.a * group_color.a);

            if (seached_object.GetComponent<uTools.uTweenColor>().enabled == false)
            {
                seached_object.GetComponent<uTools.uTweenColor>().duration = 0.0f;
                seached_object.GetComponent<uTools.uTweenColor>().delay = 0.0f;
            }

            seached_object.GetComponent<uTools.uTweenColor>().ResetToBeginning();
            seached_object.GetComponent<uTools.uTweenColor>().Play(true);
        }
        else if(seached_object.GetComponent<ScriptSpine>()!=null)
        {
            // The start colour is read from the child's SkeletonGraphic. The parent only supplies
            // the ScriptBaseControl values.
            seached_object.transform.GetChild(0).GetComponent<uTools.uTweenColor>().from = seached_object.transform.GetChild(0).GetComponent<SkeletonGraphic>().color;
            seached_object.transform.GetChild(0).GetComponent<uTools.uTweenColor>().to = new Color(target_group_color.r * group_color.r, target_group_color.g * group_color.g, target_group_color.b * group_color.b, target_group_color.a * group_color.a);

            if (seached_object.transform.GetChild(0).GetComponent<uTools.uTweenColor>().enabled == false)
            {
                seached_object.transform.GetChild(0).GetComponent<uTools.uTweenColor>().duration = 0.0f;
                seached_object.transform.GetChild(0).GetComponent<uTools.uTweenColor>().delay = 0.0f;
            }

            seached_object.transform.GetChild(0).GetComponent<uTools.uTweenColor>().ResetToBeginning();
            seached_object.transform.GetChild(0).GetComponent<uTools.uTweenColor>().Play(true);
        }
        else if (seached_object.GetComponent<UGUIVertexAnimationImage>() != null)
        {
            seached_object.GetComponent<uTools.uTweenColor>().from = seached_object.GetComponent<UGUIVertexAnimationImage>().color;
            seached_object.GetComponent<uTools.uTweenColor>().to = new Color(target_group_color.r * group_color.r, target_group_color.g * group_color.g, target_group_color.b * group_color.b, target_group_color.a * group_color.a);

            if (seached_object.GetComponent<uTools.uTweenColor>().enabled == false)
            {
                seached_object.GetComponent<uTools.uTweenColor>().duration = 0.0f;
                seached_object.GetComponent<uTools.uTweenColor>().delay = 0.0f;
                // With zero timing, the end colour is also written straight onto the vertex image
                // and refreshed with ColorCheckUpdate before the tween replays.
                seached_object.GetComponent<UGUIVertexAnimationImage>().color = seached_object.GetComponent<uTools.uTweenColor>().to;
                seached_object.GetComponent<UGUIVertexAnimationImage>().ColorCheckUpdate();
            }

            seached_object.GetComponent<uTools.uTweenColor>().ResetToBeginning();
            seached_object.GetComponent<uTools.uTweenColor>().Play(true);
        }
    }
}
