/*
 * Checks a numeric label against a value and calls SeachNameEndLabel when the comparison holds. If
 * the label does not exist, SeachNameEndLabel is always called. An unknown operator logs a warning
 * and ends the script through ForceEndScript.
 */
using UnityEngine;

public class ScriptLabelComparison : ScriptBaseControl
{
    public void Init(LabelComparisonData data)
    {
        //指定したObjectがなければ　強制採用　endlabel
        if (StoryViewManager.Instance.IsContainLabelName(data._labelName) == false)
        {
            StoryViewManager.Instance.SeachNameEndLabel(data._labelName);
            StoryViewManager.Instance.SeachObjectAndDelete(this.gameObject);
            // The early return is needed so that the command is not deleted twice.
            return;
        }

        //比較演算子で分岐
        switch( data._labelComparison )
        {
            // Case 1 calls SeachNameEndLabel when the value is at or below the target. For
            // example, label 3 against 5 calls it, and 6 against 5 does not.
            case 1:

                if(StoryViewManager.Instance.GetLabelValue(data._labelName) <= data._labelValue)
                    StoryViewManager.Instance.SeachNameEndLabel(data._labelName);

                break;
            // Case 2 calls SeachNameEndLabel when the values differ.
            case 2:

                if(StoryViewManager.Instance.GetLabelValue(data._labelName) != data._labelValue)
                    StoryViewManager.Instance.SeachNameEndLabel(data._labelName);

                break;
            // Case 3 calls SeachNameEndLabel when the value is at or above the target.
            case 3:

                if(StoryViewManager.Instance.GetLabelValue(data._labelName) >= data._labelValue)
                    StoryViewManager.Instance.SeachNameEndLabel(data._labelName);

                break;
            default:

                Debug.LogWarning("スクリプトの指定比較演算子の選択がおかしいです！");
                StoryViewManager.Instance.ForceEndScript();

                break;
        }

        StoryViewManager.Instance.SeachObjectAndDelete(this.gameObject);
    }
}
