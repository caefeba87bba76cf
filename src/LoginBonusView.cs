/*
 * Steps the player through the login bonus screens one panel at a time before returning to home.
 * BonusShowAllCheck collects the bonus groups from the home data, ordered by bonus type, and
 * resets the panel index. Each call to ShowBonusPanel takes the next group and fills one of three
 * panels: today's bonus, the seven-day bonus or the friend support bonus. Each init method
 * destroys the item objects it created earlier and builds new ones from the prefab. Tap handlers
 * advance to the next group, and once the groups run out ToHomeInit hides everything and refreshes
 * the home screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ログインボーナスの画面制御
/// </summary>
public class LoginBonusView : SingletonMonoBehaviourFast<LoginBonusView>
{
	//ログインボーナス区分ID
	public enum BONUS_TYPE_ID
	{
		LOGIN_BONUS       = 1,  		//ログインボーナス
		KEEP_LOGIN_BONUS  = 2,  		//継続ログインボーナス
		FRIEND_BONUS      = 3, 		    //フレンドサポートボーナス
	};

	//現在表示しているパネルのインデックスを保持。
	private int _nowShowBonusPanelIndex;

	//[本日のログインボーナスパネル]
	[SerializeField] GameObject _todayLoginBonusPanel; //本日のログインボーナスパネル【ItemTodayLoginBonus】
	[SerializeField] GameObject _itemTodayBonusGroup;  //本日ログインボーナスのアイテムの親
	[SerializeField] GameObject _todayBonusItemObject; //本日ボーナスランプアイテムオブジェクト

	//リストで使用
	private List<Entity.UserHomeDto.LoginBonusGroup> _bonusGroupList = new List<Entity.UserHomeDto.LoginBonusGroup>();//ログインボーナス一覧
	/// <summary>
	/// These objects are destroyed and rebuilt each time today's panel is initialized with a
	/// non-empty list.
	/// </summary>
	private List<GameObject> _todayBonusObjectList = new List<GameObject>();//本日のログインボーナスで作られたオブジェクトのList

	//[７日間のログインボーナスパネル]
	[SerializeField] GameObject _LoginKeepBonusPanel; //七日間のログインボーナスパネル【IteLoginKeepBonus】
	[SerializeField] GameObject _itemKeepBonusGroup;  //七日間ログインボーナスのアイテムの親
	[SerializeField] GameObject _keepBonusItemObject; //本日ボーナスランプアイテムオブジェクト
	[SerializeField] GameObject _loginKeepBonusBackgroudImage; //七日間ログインボーナスの背景
	[SerializeField] GameObject _loginBonusBackgroudImage; //ログインボーナスの背景

	//リストで使用
	private List<GameObject> _keepBonusObjectList = new List<GameObject>();//七日間ログインボーナスアイテムListを作るときのPoolList

	//[フレンドサポートボーナスパネル]
	[SerializeField] GameObject _friendBonusPanel;  //フレンドサポートボーナスパネル【ItemFriendSupportBonus】
	[SerializeField] GameObject _itemFiendBonusGroup; //フレンドサポートのアイテムの親

	[SerializeField] GameObject _nextFriendBonusItemObject; //次のフレンドサポートボーナスのアイテムオブジェクト
	[SerializeField] GameObject _supportNumberText;         //サポートを獲得した棟数UI
	[SerializeField] GameObject _countForGetRewardSupportText; //次回の報酬取得までの数UI
	[SerializeField] GameObject _supportNumberRateBarObject;   //用回スライドバーのオブジェクト

	//リストで使用
	private List<GameObject> _friendBonusObjectList = new List<GameObject>();//フレンドサポーターボーナスアイテムListを作るときのPoolList

	//表示するログインボーナスを確認して抽出する
	public void BonusShowAllCheck()
	{
		// 表示対象のパネルをリストに抽出
		_bonusGroupList.Clear();
		// The outer loop runs over enum values, so groups end up ordered by type (1, 2, 3) and
		// keep their server order within a type. Groups whose type id matches no enum value are
		// dropped.
		foreach (BONUS_TYPE_ID bonusType in System.Enum.GetValues(typeof(BONUS_TYPE_ID)))
		{
			foreach(var bGroup in Entity.ApiCommonDto.userHomeInfo.login_bonus_list){
                if (int.Parse(bGroup.bonus_type_id) == ((int)bonusType))
                {
                    _bonusGroupList.Add(bGroup);
                }
            }
		}

        // With at least one group, the voice cue for the user's unit plays once and display starts
        // from the first group; with none, the view goes straight home.
        if(_bonusGroupList.Count != 0){
			SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(4, ("CS-SE-Unit" + Entity.ApiCommonDto.userHomeInfo.user_info.unit_id), 7);
			_nowShowBonusPanelIndex = 0;
			ShowBonusPanel();
        }else{
            ToHomeInit();
        }
	}

	// パネルの表示
	public void ShowBonusPanel()
	{
		// When the index has passed the last group, the view closes and returns home.
		if (_bonusGroupList.Count > _nowShowBonusPanelIndex){
			Entity.UserHomeDto.LoginBonusGroup showGroup = _bonusGroupList[_nowShowBonusPanelIndex];
			_nowShowBonusPanelIndex += 1;
			switch (int.Parse(showGroup.bonus_type_id))
			{
			case ((int)BONUS_TYPE_ID.LOGIN_BONUS):
			case ((int)BONUS_TYPE_ID.KEEP_LOGIN_BONUS):
                    // 7件の場合は継続ログインボーナス、それ以外は本日のログインボーナスとして表示
                    if(showGroup.bonus_list.Count == 7){
                        LoginKeepPanelInit(showGroup);
                    }else{
                        InitTodayLoginBonus(showGroup);
                    }
                    break;
			case ((int)BONUS_TYPE_ID.FRIEND_BONUS):
                    FriendBonusInit(showGroup);
                    break;
			}
		}else{
            ToHomeInit();
        }
    }

	///=========================本日のログインボーナス画面用=========================///
	//本日のログインボーナス画面を初期化する処理
	public void InitTodayLoginBonus(Entity.UserHomeDto.LoginBonusGroup group_info)
	{
        // 表示
		_todayLoginBonusPanel.SetActive(true);
        _LoginKeepBonusPanel.SetActive(false);
		_friendBonusPanel.SetActive(false);

		_loginBonusBackgroudImage.GetComponent<RawImage>().color = new Color(1,1,1,0);

		//背景テクスチャ
		string contentsPath = Manager.HttpManager.CreateContentsPath(0 ,60, group_info.login_bonus_id, ".png", "login_bonus", ("_"+group_info.bonus_list.Count.ToString()));
		// The background path carries an underscore plus the entry count, e.g. "_5" for five
		// entries, so each list length requests its own background image.
		new Manager.HttpTextureManager(this).LoadTexture(0, contentsPath, _loginBonusBackgroudImage, true, (bool success) =>
		{
		});

        // リストデータからパネルを生成（内容量の分だけループする）
        int bonus_count = group_info.bonus_list.Count;

		// An empty bonus list skips straight to the next group. In that case the old item objects
		// are kept and not destroyed.
		if(bonus_count > 0){
			// _todayBonusObjectListの中身を削除する
			foreach (GameObject o in _todayBonusObjectList)
			{
				Destroy(o);
			}
			_todayBonusObjectList.Clear();
			
			//新た作成
			for (int i = 0; i < bonus_count; i++){
				//アイテム作成
				GameObject objTodayBonusItem = Instantiate(Resources.Load("Prefab/Home/LoginBonusItem")) as GameObject;
				//親を設定
				objTodayBonusItem.transform.SetParent(_itemTodayBonusGroup.transform, false);
				objTodayBonusItem.transform.localScale = new Vector3(((float)1),((float)1),((float)1));
				// The appearance delay is staggered per item: 0.5 s plus 0.06 s per index, so the
				// third item (i = 2) starts at 0.62 s.
				objTodayBonusItem.GetComponent<LoginBonusItem>().Init(group_info.bonus_list[i], 0.5f + (i * 0.06f), 0.1f, true);
				_todayBonusObjectList.Add(objTodayBonusItem);

                // The entry whose day string equals the group's day count is also drawn in the
                // large highlight object, with a 2 s delay and no grayscale.
                if(group_info.bonus_list[i].date_count == group_info.date_count){
                    _todayBonusItemObject.GetComponent<LoginBonusItem>().Init(group_info.bonus_list[i], 2f, 0.1f, false);
                }
			}
		}else{
            ShowBonusPanel();
        }
	}

	//本日のログインボーナスの画面をタップした時
	public void onTapToLoginKeepBonus(){
        // Taps are ignored unless ClickManager reports that a click event is allowed.
        if(!SingletonMonoBehaviourFast<ClickManager>.Instance.isClickEvent()){
            return;
        }
		SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        ShowBonusPanel();
	}

	///=========================7日間ログインボーナス画面用=========================／
	//継続ログインボーナス画面を初期化する
	public void LoginKeepPanelInit(Entity.UserHomeDto.LoginBonusGroup group_info)
	{	
        // 表示
		_todayLoginBonusPanel.SetActive(false);
		_LoginKeepBonusPanel.SetActive(true);
		_friendBonusPanel.SetActive(false);

		_loginKeepBonusBackgroudImage.GetComponent<RawImage>().color = new Color(1,1,1,0);
		//背景テクスチャ
		string contentsPath = Manager.HttpManager.CreateContentsPath(0 ,60, group_info.login_bonus_id, ".png", "login_bonus", ("_"+group_info.bonus_list.Count.ToString()));
		new Manager.HttpTextureManager(this).LoadTexture(0, contentsPath, _loginKeepBonusBackgroudImage, true, (bool success) =>
		{
		});

        // リストデータからパネルを生成（内容量の分だけループする）
		if(group_info.bonus_list.Count > 0){
			// _keepBonusObjectListの中身を削除する
			foreach (GameObject o in _keepBonusObjectList)
			{
				Destroy(o);
			}
			_keepBonusObjectList.Clear();
			
			//新た生成
			for (int i = 0; i < group_info.bonus_list.Count; i++){
				//アイテム作成
				GameObject objKeepBonusItem = Instantiate(Resources.Load("Prefab/Home/LoginKeepBonusItem")) as GameObject;
				//親を設定
				objKeepBonusItem.transform.SetParent(_itemKeepBonusGroup.transform, false);
				objKeepBonusItem.transform.localScale = new Vector3(((float)1),((float)1),((float)1));
				objKeepBonusItem.GetComponent<LoginKeepBonusItem>().Init(group_info.bonus_list[i], 0.5f + (i * 0.08f), 0.1f, true);
				_keepBonusObjectList.Add(objKeepBonusItem);
                // The entry for today is marked as received and copied into the highlight object,
                // using the same staggered delay as its list item.
                if(group_info.date_count == group_info.bonus_list[i].date_count){
                    objKeepBonusItem.GetComponent<LoginKeepBonusItem>().SetOK(true);
                    _keepBonusItemObject.GetComponent<LoginKeepBonusItem>().Init(group_info.bonus_list[i], 0.5f + (i * 0.08f), 0.1f, false);
                }

                // Both day counts must parse as integers. With date_count "3", the entry for day
                // "4" gets the next marker.
                if((int.Parse(group_info.date_count)+1) == (int.Parse(group_info.bonus_list[i].date_count))){
                    objKeepBonusItem.GetComponent<LoginKeepBonusItem>().SetNext(true);
                }
			}
		}else{
            ShowBonusPanel();
        }
	}

	//フレンドサポートボーナスの画面をタップした時
	public void onTapToFriendBonus(){
        if(!SingletonMonoBehaviourFast<ClickManager>.Instance.isClickEvent()){
            return;
        }
		SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        ShowBonusPanel();
	}

	///=========================フレンドサポートボーナス画面用=========================／
	//フレンドサポートボーナス
	private void FriendBonusInit(Entity.UserHomeDto.LoginBonusGroup group_info)
	{
        // 表示
		_todayLoginBonusPanel.SetActive(false);
		_LoginKeepBonusPanel.SetActive(false);
		_friendBonusPanel.SetActive(true);
        //サポート獲得数
        _supportNumberText.GetComponent<Text>().text = string.Format("{0}回", group_info.support_count);

		//次回の報酬取得までのフレンド数
		int NextGetFriendSupportBonusPointNum = (int.Parse(group_info.max_point) - int.Parse(group_info.point));
        _countForGetRewardSupportText.GetComponent<Text>().text = string.Format("あと{0}回フレンドをサポートすると報酬GET!!", NextGetFriendSupportBonusPointNum.ToString());

		//フレンドサポート獲得値
		if (_supportNumberRateBarObject != null)
		{
			// The fill ratio is point over max_point as floats, so 4 of 10 sets the slider to 0.4.
			float friendRate = (float.Parse(group_info.point) / float.Parse(group_info.max_point));
			_supportNumberRateBarObject.GetComponent<Slider>().value = friendRate;
		}

		//次で受け取れる報酬
		if (group_info.next_reward_info != null){
			_nextFriendBonusItemObject.SetActive(true);
			_nextFriendBonusItemObject.GetComponent<LoginBonusFriendItem>().Init(group_info.next_reward_info, 0f, 0f);
		}

        // リストデータからパネルを生成（内容量の分だけループする）
		if(group_info.bonus_list != null){
			// _friendBonusObjectListの中身を削除する
			foreach (GameObject o in _friendBonusObjectList)
			{
				Destroy(o);
			}
			_friendBonusObjectList.Clear();

			//新た生成
			for (int i = 0; i < group_info.bonus_list.Count; i++)
			{
				GameObject objFriendBonusItem = Instantiate(Resources.Load("Prefab/Home/LoginFriendBonusItem")) as GameObject;
				objFriendBonusItem.transform.SetParent(_itemFiendBonusGroup.transform, false);
				objFriendBonusItem.transform.localScale = new Vector3(((float)1),((float)1),((float)1));
				objFriendBonusItem.GetComponent<LoginBonusFriendItem>().Init(group_info.bonus_list[i], 0.5f + (i * 0.08f), 0.1f);
				//表示ペインが変わっても、次回またそれぞれのペインを表示する際に使用するためリストを作っておく
				_friendBonusObjectList.Add(objFriendBonusItem);
			}
		}else{
            ShowBonusPanel();
        }
	}

	//フレンドサポートの画面をタップした時
	public void onTapToHome()
	{
        // This handler behaves the same as the other tap handlers: it plays the system cue and
        // shows the next group, or returns home when none are left.
        if(!SingletonMonoBehaviourFast<ClickManager>.Instance.isClickEvent()){
            return;
        }
		SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        ShowBonusPanel();
	}

	//ホーム画面へ
	private void ToHomeInit()
	{
        // The view deactivates itself and all three panels. SetHomeInfo is called only when a
        // HomeView instance exists.
        gameObject.SetActive(false);
        _todayLoginBonusPanel.SetActive(false);
        _LoginKeepBonusPanel.SetActive(false);
        _friendBonusPanel.SetActive(false);

        if(HomeView.Instance != null){
            SingletonMonoBehaviourFast<HomeSceneManager>.Instance.SetHomeInfo();
        }
	}

	private void ListClean()
	{

	}

	//アウトトランジション終了時に呼ばれるコールバック
	void OnLoadOutMovieComplete()
	{
	}

	//インイントランジション終了時に呼ばれるコールバック
	void OnLoadInMovieComplete()
	{
	}

	//パネルスキップタップ演出入り
	public void NextEffect()
	{

	}
}
