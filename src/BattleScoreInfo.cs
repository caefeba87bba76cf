/*
 * Fills one score row with its title and a "+"-prefixed score. It also sets the delay of the row's
 * alpha tween, so rows can fade in one after another.
 */
using UnityEngine;
using uTools;
using UnityEngine.UI;
using Entity;

public class BattleScoreInfo : MonoBehaviour {
	[SerializeField]
	private GameObject _ScoreTitle;

	[SerializeField]
	private GameObject _Score;

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Init(string scoreTitle, string score, float delayTime){
		_ScoreTitle.GetComponent<Text>().text = scoreTitle;
		_Score.GetComponent<Text>().text = "+" + score;
		this.gameObject.GetComponent<uTweenAlpha>().delay = delayTime;
	}
}
