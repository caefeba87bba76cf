/*
 * Persistent overlay that blacks the screen out around scene changes, shows a loading indicator,
 * progress text and system popups, and blocks input with a full-screen collider. ScreenToBlackout
 * plays the first color tween; BlackoutFinish raises OnBeforeLoadComplete; BlackoutToScreen plays
 * the second tween, or in SCENE_OPENING clears at once; ScreenOpen clears the overlay. _isFeeder
 * records that the fade overlay is up, so hiding the loading indicator does not drop the collider
 * mid-fade.
 */
using UnityEngine;
using UnityEngine.UI;
using Manager;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class CommonLoading : SingletonMonoBehaviourFast<CommonLoading>
{
    public delegate void OnBeforeLoadDelegate();
    public event OnBeforeLoadDelegate OnBeforeLoadComplete;

    public delegate void OnAfterLoadDelegate();
    public event OnAfterLoadDelegate OnAfterLoadComplete;

    [SerializeField] GameObject             _BgCollider;
    [SerializeField] GameObject             _SceneChnageView;
    [SerializeField] GameObject             _LoadingGroup;
    [SerializeField] GameObject             _ProgressText;
    [SerializeField] GameObject             _SystemPopup;
    private bool _isFeeder;
    
    private void Start()
    {
        // Keeps this overlay alive across scene loads so it can cover the switch.
        DontDestroyOnLoad( gameObject );
    }

    public void ScreenToBlackout()
    {
        _BgCollider.SetActive( true );
        _SceneChnageView.GetComponent<Image>().enabled = true;
        // Index 0 is the first uTweenColor on the object and is reset before playing so each
        // blackout starts from its beginning.
        _SceneChnageView.GetComponents<uTools.uTweenColor>()[ 0 ].ResetToBeginning();
        _SceneChnageView.GetComponents<uTools.uTweenColor>()[ 0 ].Play( true );
        _isFeeder = true;
    }

    public void BlackoutFinish()
    {
        // Raised directly, so at least one handler must be subscribed or this throws a
        // NullReferenceException.
        OnBeforeLoadComplete();
    }

    public void BlackoutToScreen()
    {
        if( SceneManager.GetActiveScene().name == "SCENE_OPENING" )
        {
            _SceneChnageView.GetComponent<Image>().enabled = false;
            _BgCollider.SetActive( false );
            _isFeeder = false;
        }
        else
        {
            _SceneChnageView.GetComponents<uTools.uTweenColor>()[1].ResetToBeginning();
            _SceneChnageView.GetComponents<uTools.uTweenColor>()[1].Play( true );
        }
    }

    public void ScreenOpen()
    {
        _SceneChnageView.GetComponent<Image>().enabled = false;
        _BgCollider.SetActive( false );
        _isFeeder = false;
    }

    public void SetLoadingActive( bool isActive )
    {
        _LoadingGroup.SetActive( isActive );
        if(!isActive )
        {
            // While a blackout is up, the collider stays on even though the indicator hides.
            if(!_isFeeder )
            {
                _BgCollider.SetActive( isActive );
            }
        }
        else 
        {
            _BgCollider.SetActive( isActive );

        }
    }

    public void SetProgressText( string text = "" )
    {
        // The default empty text hides the label instead of showing an empty one.
        if( text == string.Empty )
        {
            _ProgressText.SetActive( false );
        }
        else
        {
            _ProgressText.GetComponent<Text>().text = text;
            if( !_ProgressText.activeSelf )
            {
                _ProgressText.SetActive( true );
            }
        }
    }

    public void SystemPopup( string title, string body, UnityAction mainMethod, UnityAction subMethod = null, bool closeFlag = true, string rightButton = "OK", string leftText = "キャンセル" )
    {
        _SystemPopup.GetComponent<SystemPopup>().DisplayPopup( title, body, mainMethod, subMethod, closeFlag, rightButton, leftText );
        // The collider is turned on with the popup to block touches on the screen behind it.
        _BgCollider.SetActive( true );
        _SystemPopup.SetActive( true );
    }

    public void BgColliderActive( bool isActive ) 
    {
        _BgCollider.SetActive( isActive );
    }
}
