/*
 * Holds a colour list and a group colour, and can add its own GameObject to StoryViewManager's
 * _scriptGameObjectList.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScriptBaseControl : MonoBehaviour
{
    public List<Color> _changeColorList = new List<Color>();

    public Color _groupChangeColor = Color.white;

    public void SetToScriptGameObjectList()
    {
        SingletonMonoBehaviourFast<StoryViewManager>.Instance._scriptGameObjectList.Add(gameObject);
    }
}
