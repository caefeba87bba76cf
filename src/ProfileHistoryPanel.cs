/*
 * Shows one profile history row in one of three forms: a gacha log with a detail button, a bare
 * gacha name for detail rows, or a payment log. Unassigned text fields are skipped, but the detail
 * button must be assigned. DetailButton opens the detail list through ProfileView using the index
 * saved by the gacha form.
 */
using UnityEngine;
using UnityEngine.UI;
using Entity;
using Manager;


public class ProfileHistoryPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject _titleText;
    [SerializeField]
    private GameObject _DateText;
    [SerializeField]
    private GameObject _platformText;
    [SerializeField]
    private GameObject _paymentValueText;
    [SerializeField]
    private GameObject _detailButton;

    private UserProfileDto.GachaGroupLog _gachaInfo;
    private UserProfileDto.PaymentLog _paymentInfo;
    /// <summary>
    /// A value of -1 means no gacha row, and DetailButton then does nothing.
    /// </summary>
    private int _index = -1;


    //初期化時の値対策
    private void DataClear()
    {
        _gachaInfo = null;
        _paymentInfo = null;
        _index = -1;
    }

    //ガチャ履歴
    public void Init(int index, UserProfileDto.GachaGroupLog info)
    {
        // Clearing first stops a reused row from keeping data or an index from earlier use.
        DataClear();
        _gachaInfo = info;

        if (_titleText != null)
        {
            _titleText.GetComponent<Text>().text = info.gacha_name;
        }
        if (_DateText != null)
        {
            _DateText.GetComponent<Text>().text = info.regist_date;
        }
        if (_platformText != null)
        {
            _platformText.GetComponent<Text>().text = string.Empty;
        }
        if (_paymentValueText != null)
        {
            _paymentValueText.GetComponent<Text>().text = string.Empty;
        }
        _detailButton.SetActive(true);

        // Set after DataClear, so only gacha rows carry a usable index.
        _index = index;
    }

    //各ガチャ内の詳細履歴
    public void Init(string gacha_name)
    {
        // Changes only the title; the other fields and the saved index stay as they were.
        if (_titleText != null)
        {
            _titleText.GetComponent<Text>().text = gacha_name;
        }
    }

    //課金履歴
    public void Init(UserProfileDto.PaymentLog info)
    {
        DataClear();
        _paymentInfo = info;

        if (_titleText != null)
        {
            _titleText.GetComponent<Text>().text = info.item_name;
        }
        if (_DateText != null)
        {
            _DateText.GetComponent<Text>().text = info.payment_date;
        }
        if (_platformText != null)
        {
            _platformText.GetComponent<Text>().text = info.platform_name;
        }
        if (_paymentValueText != null)
        {
            // Shows a yen sign followed by the raw value, so 480 gives "¥480".
            _paymentValueText.GetComponent<Text>().text = "¥" + info.money;
        }
        _detailButton.SetActive(false);
    }


    /// <summary>
    /// 詳細表示処理
    /// </summary>
    public void DetailButton()
    {
        //SE再生
        CriSoundManager.Instance.PlayCue(CriSoundManager.SoundType.SE_INTERFACE, "CS-SE-System", 102);

        if (_index >= 0)
        {
            SingletonMonoBehaviourFast<ProfileView>.Instance.ShowGachaDetailList(_index);
        }
    }

}
