/*
 * Shows one unit's experience result and animates its experience gauge. Init sets the level text,
 * an optional quest-opened badge, and the start and end widths of the gauge tween.
 * UnitInfoComplete then enables the tween. Each FinishGauge call with a level-up pending shows the
 * level-up mark, sets the new level text, plays a sound and replays the gauge from empty. The
 * _isLvup and _lvupLoopCount fields carry the level-up progress between those calls.
 */
using UnityEngine;
using UnityEngine.UI;
using Entity;
using Helper;
using uTools;
using Manager;

public class BattleResultUnit : MonoBehaviour {

    [SerializeField]
    private GameObject _ExpGauge;

    [SerializeField]
    private GameObject _LvUp;

    [SerializeField]
    private GameObject _UnitLv;

    [SerializeField]
    private GameObject _ResultQuestOpen;

    private bool _isLvup;
    /// <summary>
    /// Extra full-gauge fills still to play after the current one. For a jump from level 5 to 8 it
    /// starts at 2.
    /// </summary>
    private int _lvupLoopCount; 
    /// <summary>
    /// Stored only when a level-up happened, and FinishGauge reads it only while _isLvup is set.
    /// </summary>
    private UserBattleDto.ExpInfo _expInfo;


    //各ユニット情報の初期化
    //引数はユニット情報
    public void Init(UserBattleDto.ExpInfo expInfo){
        if (expInfo.before_lv < expInfo.after_lv) {
            _isLvup = true;
            _expInfo = expInfo;
        }

        // The starting width comes from the maximum gauge width, the experience held before
        // battle, and the total needed for that level (before_exp + before_next_exp).
        float gaugeSize = GaugeHelper.GaugeSize(BattleConstants.GAUGE_EXP_MAX_UNIT.x, 
            (float)expInfo.before_exp, (float)(expInfo.before_exp + expInfo.before_next_exp));
        _ExpGauge.GetComponent<RectTransform>().sizeDelta = 
            new Vector2(gaugeSize, _ExpGauge.GetComponent<RectTransform>().sizeDelta.y);
        // from and to both start at the current width, so when no experience was gained the tween
        // plays without changing the gauge.
        _ExpGauge.GetComponent<uTweenRect>().from = 
            _ExpGauge.GetComponent<RectTransform>().sizeDelta;
        _ExpGauge.GetComponent<uTweenRect>().to = 
            _ExpGauge.GetComponent<RectTransform>().sizeDelta;

        if (expInfo.before_exp < expInfo.after_exp) {
            // On a level-up the first fill always runs to the full width, and the remaining levels
            // are counted for FinishGauge. Without a level-up the gauge tweens straight to the
            // after-battle fraction.
            if (_isLvup) {
                // Example: before_lv 5 and after_lv 8 give 8 - 5 - 1 = 2 extra full fills after
                // this one.
                _lvupLoopCount = expInfo.after_lv - expInfo.before_lv - 1;
                _ExpGauge.GetComponent<uTweenRect>().to =
                    new Vector2(BattleConstants.GAUGE_EXP_MAX_UNIT.x, _ExpGauge.GetComponent<RectTransform>().sizeDelta.y);
            } else {
                gaugeSize = GaugeHelper.GaugeSize(BattleConstants.GAUGE_EXP_MAX_UNIT.x, 
                    (float)expInfo.after_exp, (float)(expInfo.after_exp + expInfo.after_next_exp));
                _ExpGauge.GetComponent<uTweenRect>().to =
                    new Vector2(gaugeSize, _ExpGauge.GetComponent<RectTransform>().sizeDelta.y);
            }
        }

		// Shows the level before battle. FinishGauge replaces it with after_lv once the gauge
		// completes a level.
		string lvSpace = LvSpaceString (expInfo.before_lv);
		_UnitLv.GetComponent<Text> ().text = "LV" + lvSpace + expInfo.before_lv.ToString();

        //クエスト開放したか
        if(expInfo.quest_open_flag == "1"){
            _ResultQuestOpen.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
            _ResultQuestOpen.SetActive(true);
        }
    }


    //親からのアニメーション終了後の処理
    public void UnitInfoComplete(){
        // Enabling the tween starts the gauge animation whose from and to were prepared in Init.
        _ExpGauge.GetComponent<uTweenRect>().enabled = true;
    }

	/// <summary>
	/// UTweet用のステータス.
	/// </summary>
    public void FinishGauge(){
        // Does nothing unless a level-up is pending. The call that follows the final partial fill
        // therefore ends the sequence.
        if (_isLvup) {
            // On the last fill the flag is cleared, so the next call does nothing.
            if(_lvupLoopCount == 0){
                _isLvup = false;
            }

            _LvUp.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
            _LvUp.SetActive(true);

			string lvSpace = LvSpaceString (_expInfo.after_lv);
			_UnitLv.GetComponent<Text> ().text = "LV" + lvSpace + _expInfo.after_lv.ToString();

			// Each new level starts the gauge from zero width. Both the current size and the
			// tween's from value are reset.
			_ExpGauge.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0f, _ExpGauge.GetComponent<RectTransform> ().sizeDelta.y);
			_ExpGauge.GetComponent<uTweenRect> ().from = new Vector2 (0f, _ExpGauge.GetComponent<RectTransform> ().sizeDelta.y);

            // The final level fills to the after-battle fraction (after_exp of after_exp +
            // after_next_exp). Any other level fills completely and uses up one loop count.
            if (_lvupLoopCount == 0){
                float gaugeSize = GaugeHelper.GaugeSize(BattleConstants.GAUGE_EXP_MAX_UNIT.x, 
                    (float)_expInfo.after_exp, (float)(_expInfo.after_exp + _expInfo.after_next_exp));
                _ExpGauge.GetComponent<uTweenRect>().to =
					new Vector2(gaugeSize, _ExpGauge.GetComponent<RectTransform>().sizeDelta.y);
            }else{
				_ExpGauge.GetComponent<uTweenRect>().to =
                    new Vector2(BattleConstants.GAUGE_EXP_MAX_UNIT.x, _ExpGauge.GetComponent<RectTransform>().sizeDelta.y);
                _lvupLoopCount--;
            }

            // Rewinding before Play makes the tween restart from the new from value rather than
            // resume.
            _ExpGauge.GetComponent<uTweenRect>().ResetToBeginning();
			_ExpGauge.GetComponent<uTweenRect> ().Play (true);

			SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 206);
        }
    }

	/// <summary>
	/// レベルに入れるスペースを作る.
	/// </summary>
	private string LvSpaceString(int lv){
		// Pads the level so that numbers line up: 1 digit gets three spaces, 2 digits get two and
		// 3 digits get one. Longer numbers get none. Example: level 7 gives "LV   7".
		string space = string.Empty;
		if (lv.ToString ().Length == 1) {
			space = "   ";
		} else if (lv.ToString ().Length == 2) {
			space = "  ";
		} else if (lv.ToString ().Length == 3) {
			space = " ";
		}

		return space;
	}
}
