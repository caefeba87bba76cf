/*
 * Shows one line of story text on a UI Text under StoryViewManager's text root, revealing it a
 * character at a time in Update. Init builds the Text component from TextData, replaces
 * "[username]" in the message, and optionally adds the message to the text log. ResetText swaps
 * the message, speed and font size and restarts the reveal from zero. Update reads _data and
 * _showTextTime, so Init must run before the first frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using static StoryViewManager;

/// <summary>
/// 文字のスクリプト
/// </summary>
public class ScriptText : ScriptBaseControl
{
	/// <summary>
	/// 色のアニメーション状態を設定（アニメーション用に使ってる）
	/// </summary>
	/// <param name="change_color"></param>
	public void SetColorAnimation(Color change_color){
		// The value is only stored in _changeColor; nothing in this class reads it back.
		_changeColor = change_color;
	}

	// 文字色のアニメーション用変数
	private Color _changeColor;

	/// <summary>
	/// テキスト流し用の変数
	/// </summary>
	private float _showTextTime;

	/// <summary>
	/// 読み込んだデータ
	/// </summary>
	private TextData _data;

	/// <summary>
	/// 表示処理
	/// </summary>
	/// <param name="data">読み込んだデータ</param>
	public void Init(TextData data)
	{
		//読み込んだデータ
		gameObject.name = data._objectName;
		// The Text is added here and fetched again with GetComponent for every later setting.
		gameObject.AddComponent<Text>();
		gameObject.transform.SetParent(StoryViewManager.Instance._textTransform);
        gameObject.transform.localScale = new Vector3(1, 1, 1);
		// The depth sets both the sibling order and the negative z below, so one value controls
		// draw order and z placement.
		gameObject.transform.SetSiblingIndex(data._depth);

		// フォントデータを取得する
		gameObject.GetComponent<Text>().font = Resources.Load<Font>("Font/NtMotoyaAporoStd-W4");
		gameObject.GetComponent<Text>().lineSpacing = 0.65f;
		gameObject.GetComponent<Text>().fontSize = data._fontsize;
		gameObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(data._x, data._y, -data._depth);
		gameObject.GetComponent<Text>().color = new Color(data._red, data._green, data._blue, data._alpha);
		gameObject.GetComponent<RectTransform>().sizeDelta = new Vector4(data._sizex, data._sizey);

		gameObject.GetComponent<Text>().raycastTarget = false;

		// ユーザー名を変換する
		if(Entity.ApiCommonDto.userStoryInfo != null) {
			// The replaced message is written back into the passed TextData, so the caller's data
			// changes as well.
			data._message = data._message.Replace("[username]", Entity.ApiCommonDto.userStoryInfo.user_info.user_name);
		} else {
			// With no user story info the placeholder becomes a fixed default name, whereas
			// ResetText removes it.
			data._message = data._message.Replace("[username]", "主人公");
		}

		// Only a non-empty message with _addLog equal to 1 goes to the text log.
		if (data._message != string.Empty
			&& data._addLog == 1
		)
		{
			StoryViewManager.Instance.AddTextLog(data._message);
		}

		_data = data;

		// 一時リストに追加する
		SetToScriptGameObjectList();
	}

	/// <summary>
	/// 文字リセット（文字が変更されると反映される）
	/// </summary>
	/// <param name="message">メッセージ</param>
	/// <param name="speed">流れる速さ</param>
	/// <param name="fontsize">フォントの大きさ</param>
	/// <param name="addlog">テキストログへの追加フラグ</param>
	public void ResetText(string message,int speed ,int fontsize ,int addlog)
	{

		// ユーザー名に置き換える
		if(Entity.ApiCommonDto.userStoryInfo != null) {
			message = message.Replace("[username]", Entity.ApiCommonDto.userStoryInfo.user_info.user_name);
		} else {
			// Here a missing user info removes the placeholder entirely.
			message = message.Replace("[username]", string.Empty);
		}

		// データ更新
		_data._message = message;
		_data._speed = speed;
		_data._fontsize = fontsize;

		gameObject.GetComponent<Text>().fontSize = fontsize;
		gameObject.GetComponent<Text>().text = string.Empty;
		// Resetting the counter to 0 restarts the reveal in Update from the first character.
		_showTextTime = 0;

		if(addlog == 1)
		{
			// テキストログに表示
			StoryViewManager.Instance.AddTextLog(message);
		}
	}

	/// <summary>
	/// 文字色変更
	/// </summary>
	/// <param name="color">色</param>
	public void ChangeTextColor(string color)
	{
		Color tmp = Color.white;
		// An unparseable color string leaves the current text color unchanged.
		if(ColorUtility.TryParseHtmlString(color, out tmp))
			gameObject.GetComponent<Text>().color = tmp;
	}

	/// <summary>
	/// Updateは毎フレーム呼ばれる
	/// </summary>
	void Update()
	{
		// 一文字ずつ増やしていく
		if (_data._message.Length > 0 && (_data._message.Length > _showTextTime))
		{
			// The counter grows by speed characters per second, for example speed 20 at 0.05
			// seconds per frame reveals one character per frame.
			_showTextTime += Time.deltaTime * _data._speed;

			// テキスト送り
			if(_data._message.Length >= _showTextTime)
			{
				// The fractional count is truncated, so 3.7 shows three characters, and the
				// next-tap arrow stays hidden while text is still appearing.
				gameObject.GetComponent<Text>().text = _data._message.Substring(0, (int)_showTextTime);
				StoryViewManager.Instance._nextTapArrowObject.SetActive(false);
			}
			else
			{
				// Once the counter passes the length, the whole message is shown and the next-tap
				// arrow appears.
				gameObject.GetComponent<Text>().text = _data._message;
				StoryViewManager.Instance._nextTapArrowObject.SetActive(true);
			}
		}
	}
}
