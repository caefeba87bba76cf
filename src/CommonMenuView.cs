/*
 * Shared menu bar. Start shows or hides the home, back and sound buttons, header and global menu
 * by the active scene name, hiding all but sound in SCENE_STORY and SCENE_BATTLE. OnHome and
 * OnShopMoney return early unless ClickManager accepts the click, then play a system sound, set
 * the static next scene name and call NextView, so the name must be set first. The back button's
 * handler is supplied at runtime through SetBackButtonAction.
 */
using Entity;
using Manager;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// 共通メニュービュー
/// </summary>
public class CommonMenuView : SingletonMonoBehaviourFast<CommonMenuView>
{
    [SerializeField] GameObject _HomeButton;          // ホームボタン
    [SerializeField] GameObject _BackButton;          // 戻るボタン
    [SerializeField] GameObject _SoundButton;         // サウンドボタン
    [SerializeField] GameObject _HeaderGroup;         // ヘッダー
    [SerializeField] GameObject _GlobalMenu;          // グローバルメニュー

    private void Start()
    {
        if( SceneManager.GetActiveScene().name == "SCENE_STORY" )
        {
            _HomeButton.SetActive(false);
            _BackButton.SetActive(false);
            _SoundButton.SetActive(true);
            _HeaderGroup.SetActive(false);
            _GlobalMenu.SetActive(false);
        }
        else if( SceneManager.GetActiveScene().name == "SCENE_BATTLE" )
        {
            _HomeButton.SetActive(false);
            _BackButton.SetActive(false);
            _SoundButton.SetActive(true);
            _HeaderGroup.SetActive(false);
            _GlobalMenu.SetActive(false);
        }
        else
        {
            _HomeButton.SetActive(true);
            _BackButton.SetActive(false);
            _SoundButton.SetActive(true);
            _HeaderGroup.SetActive(true);
            _GlobalMenu.SetActive(true);
        }
    }

    /// <summary>
    /// ホームボタン
    /// </summary>
    public void OnHome()
    {
        // Stops here when ClickManager reports that the click should not be handled.
        if( !ClickManager.Instance.isClickEvent() )
        {
            return;
        }

        CriSoundManager.Instance.PlayCue( 2, "CS-SE-System", 102 );
        NextSceneManager._nextSceneName = "SCENE_HOME";
        NextSceneManager.Instance.NextView();
    }

    /// <summary>
    /// 課金ボタン
    /// </summary>
    public void OnShopMoney()
    {
        if( !ClickManager.Instance.isClickEvent() )
        {
            return;
        }

        CriSoundManager.Instance.PlayCue( 2, "CS-SE-System", 102 );
        // Both static values are set before the switch so they are in place when SCENE_GACHA
        // opens.
        ApiCommonDto.gachaViewType = 2;
        ApiCommonDto._shopGroupId = ((int)UserShopDto.ShopGroupType.Core).ToString();
        NextSceneManager._nextSceneName = "SCENE_GACHA";
        NextSceneManager.Instance.NextView();
        
    }

    /// <summary>
    /// 戻るボタンを表示にする
    /// </summary>
    public void SetBackButtonActive( bool isActive )
    {
        _BackButton.SetActive( isActive );
    }
    /// <summary>
    /// メソッドの追加
    /// </summary>
    public void SetBackButtonAction( UnityAction mainMethod )
    {
        // Clearing first leaves exactly one handler, the one passed in, on the back button.
        _BackButton.GetComponent<Button>().onClick.RemoveAllListeners();
        _BackButton.GetComponent<Button>().onClick.AddListener( mainMethod );
    }

    /// <summary>
    /// ボタンアクション削除
    /// </summary>
    public void RemoveButtonAction()
    {
        // Only removes handlers; the button's visibility is set separately through
        // SetBackButtonActive.
        _BackButton.GetComponent<Button>().onClick.RemoveAllListeners();
    }

}
