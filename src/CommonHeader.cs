/*
 * Shows the player's rank, name, gold, paid and free currency and stamina in the shared header,
 * and counts stamina back up while the app runs. CreateHeader parses the server strings into the
 * stamina fields and, when stamina is below its maximum, starts a one-second UniRx timer that
 * calls UpdateStamina. OnApplicationPause records the local clock on pause and, on resume,
 * subtracts the elapsed seconds from the same fields, so the timer and the pause handler share one
 * countdown state. SetStaminaTime and SetStamina are the only writers of the two stamina labels.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Entity;
using Manager;

public class CommonHeader :  SingletonMonoBehaviourFast<CommonHeader>
{

    [SerializeField] GameObject _PlayerRank;                            // プレイヤーのランク
    [SerializeField] GameObject _UserName;                              // プレイヤーの名前
    [SerializeField] GameObject _ApTime;                                // AP回復までの時間
    [SerializeField] GameObject _Ap;                                    // AP
    [SerializeField] GameObject _Gold;                                  // ゴールド
    [SerializeField] GameObject _Core;                                  // 有償石無償石の合計
    [SerializeField] GameObject _CoreInfo;                              // 有償石無償石の情報
    [SerializeField] GameObject _ChargeCount;                           // 所持している有償石
    [SerializeField] GameObject _FreeCount;                             // 所持している無償石


	private const int CYCLE_TIME = 180;               // 回復量が1増えるまでに必要な時間(3分)

	/// <summary>
	/// Handle of the running one-second timer; it is disposed when stamina is full, or before a new
	/// timer replaces it.
	/// </summary>
	private IDisposable _staminaObject;

	private bool  _staminaUpdate;       // スタミナの時間管理中判定
    /// <summary>
    /// Stored as milliseconds since midnight of the local clock, not as a full timestamp.
    /// </summary>
    private int _onPauseTime;            // ポーズした時刻(ミリ秒)
    private int _unPauseTime;   // 再開した時刻(ミリ秒)
    public int _stamina;       // スタミナ
    private int _staminaMax;    // 最大値
    /// <summary>
    /// Seconds left until the next point; the timer adds a point on the tick after this drops below
    /// zero.
    /// </summary>
    private int _staminaTime;   // 次の回復までの時間
    /// <summary>
    /// Seconds left until stamina reaches the maximum; at zero the timer stops itself on its next
    /// tick.
    /// </summary>
    private int _staminaFullTime; // 全回復までの時間

    // ヘッダー作成
    public void CreateHeader( Entity.UserInfoEntity.UserInfo userInfo )
    {
        if( userInfo != null )
        {
            _PlayerRank.GetComponent<Text>().text           = userInfo.player_lv;
            _UserName.GetComponent<Text>().text             = userInfo.user_name;
            _Gold.GetComponent<Text>().text                 = userInfo.gold;
            _Core.GetComponent<Text>().text                 = userInfo.total_money;
            // int.Parse throws on a non-numeric string; N0 adds group separators for the current
            // culture, so 12345 becomes 12,345 under an English culture.
            _ChargeCount.GetComponent<Text>().text          = "有償 : " + int.Parse( userInfo.charge_money ).ToString("N0");
            _FreeCount.GetComponent<Text>().text            = "無償 : " + int.Parse( userInfo.free_money ).ToString("N0");

            _stamina        = int.Parse( userInfo.stamina );
            _staminaMax     = int.Parse( userInfo.stamina_max );
            _staminaTime    = int.Parse( userInfo.stamina_time );
            _staminaFullTime = int.Parse( userInfo.stamina_full_time );
            
            // マイナス値対応
            if( _staminaTime < 0 )
            {
                _staminaTime = 0;
            }

            if( _staminaFullTime < 0 )
            {
                _staminaFullTime = 0;
            }

            SetStaminaTime( _staminaTime );
            SetStamina( _stamina );

            // At or above the maximum no timer is started, so the labels stay as set above.
            if( _stamina < _staminaMax )
            {
                _staminaUpdate = true;
			
                // Disposing the old subscription keeps repeated CreateHeader calls from stacking
                // several timers that would each count down the same fields.
                if( _staminaObject != null )
                {
                    _staminaObject.Dispose();
                }
			
                // AddTo ties the subscription to this component's GameObject, so it is also
                // disposed when that object is destroyed.
                _staminaObject = Observable.Interval( TimeSpan.FromSeconds( 1 ) )
                    .Subscribe( l =>
                    {
                        UpdateStamina();
                    } )
                    .AddTo( this );
            }
        }
    }

    /// <summary>
    /// 有償石無償石の情報
    /// </summary>
    public void OnCoreInfo()
    {
        _CoreInfo.SetActive( true );
    }

    /// <summary>
    /// 有償石無償石の情報
    /// </summary>
    public void OnCoreInfoClose()
    {
        _CoreInfo.SetActive( false );
    }

    /// <summary>
    /// アプリが閉じられた時および開かれた時に呼ばれる
    /// </summary>
    private void OnApplicationPause( bool pauseStatus )
    {
        if( pauseStatus )
        {//ポーズされた時
            if( _staminaUpdate )
            {
                // Milliseconds since local midnight, built from the hour, minute, second and
                // millisecond parts of DateTime.Now.
                _onPauseTime = DateTime.Now.Hour * 60 * 60 * 1000 + DateTime.Now.Minute * 60 * 1000 + DateTime.Now.Second * 1000 + DateTime.Now.Millisecond;
            }
        }
        else
        {//再びスタートした時
            if( _staminaUpdate )
            {
                _unPauseTime = DateTime.Now.Hour * 60 * 60 * 1000 + DateTime.Now.Minute * 60 * 1000 + DateTime.Now.Second * 1000 + DateTime.Now.Millisecond;

                // Integer division drops the remainder, so a pause of 2,999 ms counts as 2
                // seconds.
                int diff = ( _unPauseTime - _onPauseTime ) / 1000;
                if( 0 < diff )
                {
                    // 表示更新
                    if( _staminaFullTime <= diff )
                    {// スタミナ全快
                        _staminaTime = 0;
                        _staminaFullTime = 0;
                        _stamina = _staminaMax;
                        SetStaminaTime( 0 );
                        SetStamina( _staminaMax );
                    }
                    else
                    {
                        // 経過時間を引く
                        _staminaFullTime = _staminaFullTime - diff;
                        // The next-point countdown is rebuilt from the remaining full time: 400
                        // seconds left gives 400 % 180 = 40. The stamina count is rebuilt from the
                        // points still missing: 400 seconds left means 3 points below the maximum.
                        _staminaTime = _staminaFullTime % CYCLE_TIME;
                        // Math.Max keeps the count from falling below the value it had before the
                        // pause.
                        _stamina = Math.Max( _stamina, _staminaMax - ( _staminaFullTime + CYCLE_TIME - 1 ) / CYCLE_TIME );
                        SetStaminaTime( _staminaTime );
                        SetStamina( _stamina );
                    }

                }
            }
        }
    }



    /// <summary>
    /// Runs once per second from the timer. Example with CYCLE_TIME 180: at _staminaTime 0 the next
    /// tick makes it -1, adds one point and restarts the countdown at 180; reaching the maximum
    /// stops the timer instead.
    /// </summary>
    private void UpdateStamina()
	{
		// A zero full-recovery time means nothing is left to count, so the timer stops before any
		// decrement.
		if( _staminaFullTime == 0 )
		{
            _staminaUpdate = false;
			_staminaObject.Dispose();
			return;
		}

		int beforeStamina = _stamina;

		// タイマーの管理
		_staminaTime--;
		_staminaFullTime--;
		if( _staminaTime < 0 )
		{
			_stamina ++;

			if( _stamina == _staminaMax )
			{// スタミナ回復完了
                _staminaUpdate = false;
				_staminaObject.Dispose();

			}
			else
			{// 次の回復待ちへ
             _staminaTime = CYCLE_TIME;
			}
		}

		SetStaminaTime( _staminaTime );

		// The AP label is only rewritten on ticks that added a point.
		if( beforeStamina != _stamina )
		{// スタミナが増減した
			SetStamina( _stamina );
		}
	}

	private void SetStaminaTime( int staminaTime )
	{
		string w_time = "00:00";
		// Zero or negative shows 00:00; 125 seconds gives 125 / 60 = 2 and 125 % 60 = 5, shown as
		// 02:05.
		if( 0 < staminaTime )
		{
			w_time = string.Format( "{0}:{1}", ( staminaTime / 60 ).ToString( "D2" ), ( staminaTime % 60 ).ToString( "D2" ) );
		}

        _ApTime.GetComponent<Text>().text = w_time;
	}

	private void SetStamina( int stamina )
	{
        // The rich-text size tag draws the maximum smaller, e.g. 45<size=32>/100</size>.
        _Ap.GetComponent<Text>().text = string.Format( "{0}<size=32>/{1}</size>", stamina, _staminaMax );
    }

}
