/*
 * Loads audio, cut-in and graphics-quality settings from PlayerPrefs into the settings panel in
 * Init, and writes each change back to PlayerPrefs as the controls are used. Changes to the
 * sliders only reach CriSoundManager when the master flag read in Init is 1. Choices are shown by
 * moving one indicator object under the selected button, like a radio button. PlayerPrefs.Save is
 * called only when the panel is closed.
 */
using Manager;
using UnityEngine;
using UnityEngine.UI;

///<summary>
////設定画面クラス
////汎用管理
///</summary>
public class SettingView : SingletonMonoBehaviourFast<SettingView>
{
	#region GameObject
	[SerializeField]
	private GameObject _GraphicGroup = null;
	[SerializeField]
	private GameObject _BgmSlider = null;
	[SerializeField]
	private GameObject _SESlider = null;
	[SerializeField]
	private GameObject _VoiceSlider = null;
	[SerializeField]
	private GameObject _Version = null;
	[SerializeField]
	private GameObject _LowButton = null;
    [SerializeField]
	private GameObject _MiddleButton = null;
    [SerializeField]
	private GameObject _HighButton = null;
	[SerializeField]
	private GameObject _SelectGraphicObject = null;

	[SerializeField]
	private GameObject _cutInOnButton = null;
	[SerializeField]
	private GameObject _cutInOffButton = null;
	[SerializeField]
	private GameObject _SelectCutInObject = null;
	#endregion

	/// <summary>
	/// A copy of the "sound_master" pref taken in Init. It is not updated again here, so a mute
	/// toggled elsewhere after Init is not seen by the slider handlers.
	/// </summary>
	private int _masterVolume = 0;


	///<summary>
	////設定初期化
	///</summary>
	public void Init()
	{
		_Version.GetComponent<Text>().text = DeviceHelper.AppVersion();
		// Init must run before the sliders are used, because the handlers read _masterVolume. The
		// audio prefs default to master on and volume 0.7.
		_masterVolume = PlayerPrefs.GetInt("sound_master", 1);
		float bgm = PlayerPrefs.GetFloat("sound_bgm", 0.7f);
		float se = PlayerPrefs.GetFloat("sound_system", 0.7f);
		float voice = PlayerPrefs.GetFloat("sound_voice", 0.7f);

		_SESlider.GetComponent<Slider>().value = se;
		_VoiceSlider.GetComponent<Slider>().value = voice;
		_BgmSlider.GetComponent<Slider>().value = bgm;


		// Any stored value other than 1 counts as cut-in off.
		int setting_cutin_type = PlayerPrefs.GetInt("battle_cutin", 1);
		if (setting_cutin_type == 1)
			SetParentTransformRadioButton(_SelectCutInObject.transform, _cutInOnButton.transform);
		else
			SetParentTransformRadioButton(_SelectCutInObject.transform, _cutInOffButton.transform);

		// The quality levels offered are 0, 1 and 3. Any other stored level, such as 2, marks the
		// Low button without changing QualitySettings. With no stored value, the engine's current
		// level is used.
		int quality_level = PlayerPrefs.GetInt("quality_level", QualitySettings.GetQualityLevel());
		if (quality_level == 0)
			SetParentTransformRadioButton(_SelectGraphicObject.transform, _LowButton.transform);
		else if (quality_level == 1)
			SetParentTransformRadioButton(_SelectGraphicObject.transform, _MiddleButton.transform);
		else if (quality_level == 3)
			SetParentTransformRadioButton(_SelectGraphicObject.transform, _HighButton.transform);
		else
			SetParentTransformRadioButton(_SelectGraphicObject.transform, _LowButton.transform);
	}

	///<summary>
	////BGMボリュームを変更
	///</summary>
	public void OnChangeBgm()
	{
		float newBgmVolume = _BgmSlider.GetComponent<Slider>().value;
		// The new value is compared with the stored one, so unchanged slider events skip the sound
		// call and the write.
		float oldBgmVolume = PlayerPrefs.GetFloat("sound_bgm", 0.7f);

		if (newBgmVolume != oldBgmVolume)
		{
			_BgmSlider.GetComponent<Slider>().value = newBgmVolume;
			// While master is 0 the volume is only stored, not applied to CriSoundManager.
			if (_masterVolume == 1)
			{
				CriSoundManager.Instance.ChangeVolume(1, newBgmVolume);
			}
			PlayerPrefs.SetFloat("sound_bgm", newBgmVolume);
		}
	}

	///<summary>
	////SEボリュームを変更
	///</summary>
	public void OnChangeSE()
	{
		float newSEVol = _SESlider.GetComponent<Slider>().value;
		float oldSEVol = PlayerPrefs.GetFloat("sound_system", 0.7f);

		if (newSEVol != oldSEVol)
		{
			_SESlider.GetComponent<Slider>().value = newSEVol;
			if (_masterVolume == 1)
			{
				// Same pattern as OnChangeBgm, using the "sound_system" pref and sound channel 2.
				CriSoundManager.Instance.ChangeVolume(2, newSEVol);
			}
			PlayerPrefs.SetFloat("sound_system", newSEVol);
		}
	}

	///<summary>
	////ボイスボリュームを変更
	///</summary>
	public void OnChangeVoice()
	{
		float newVoiceVolume = _VoiceSlider.GetComponent<Slider>().value;
		float oldVoiceVolume = PlayerPrefs.GetFloat("sound_voice", 0.7f);
		if (newVoiceVolume != oldVoiceVolume)
		{
			_VoiceSlider.GetComponent<Slider>().value = newVoiceVolume;
            if (_masterVolume == 1)
            {
                // Same pattern, using the "sound_voice" pref and sound channel 4.
                CriSoundManager.Instance.ChangeVolume(4, newVoiceVolume);
            }
			PlayerPrefs.SetFloat("sound_voice", newVoiceVolume);
		}
	}

	///<summary>
	////ローボタン押下
	///</summary>
	public void OnSelectLowButton()
	{
		if (!ClickManager.Instance.isClickEvent())
		{
			return;
		}
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		int select = 0;
		// The false argument skips the expensive changes Unity makes when switching quality
		// levels. The level is stored so Init can mark it next time.
		QualitySettings.SetQualityLevel(select, false);
		PlayerPrefs.SetInt("quality_level", select);
		SetParentTransformRadioButton(_SelectGraphicObject.transform, _LowButton.transform);
	}

	///<summary>
	////ミドルボタン押下
	///</summary>
	public void OnSelectMiddleButton()
	{
		if (!ClickManager.Instance.isClickEvent())
		{
			return;
		}
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		int select = 1;
		QualitySettings.SetQualityLevel(select, false);
		PlayerPrefs.SetInt("quality_level", select);
		SetParentTransformRadioButton(_SelectGraphicObject.transform, _MiddleButton.transform);
	}

	///<summary>
	////ハイボタン押下
	///</summary>
	public void OnSelectHighButton()
	{
        if (!ClickManager.Instance.isClickEvent())
        {
           return;
        }
        CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		// Level 3 matches the check in Init that marks the High button.
		int select = 3;
		QualitySettings.SetQualityLevel(select, false);
		PlayerPrefs.SetInt("quality_level", select);
		SetParentTransformRadioButton(_SelectGraphicObject.transform, _HighButton.transform);
	}

	///<summary>
	////カットインオフボタンを押下
	///</summary>
	public void OnSelectCutInOffButton()
	{
		if (!ClickManager.Instance.isClickEvent())
		{
			return;
		}
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		// 0 means off, matching Init, where any value other than 1 counts as off.
		PlayerPrefs.SetInt("battle_cutin", 0);
		SetParentTransformRadioButton(_SelectCutInObject.transform, _cutInOffButton.transform);
	}

	///<summary>
	////カットインオンボタンを押下
	///</summary>
	public void OnSelectCutInOnButton()
	{
		if (!ClickManager.Instance.isClickEvent())
		{
			return;
		}
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		PlayerPrefs.SetInt("battle_cutin", 1);
		SetParentTransformRadioButton(_SelectCutInObject.transform, _cutInOnButton.transform);
	}

	///<summary>
	///ラジオボタン親子設定
	///</summary>
	private void SetParentTransformRadioButton(Transform base_trans, Transform parent_trans)
	{
		// worldPositionStays is false, and the scale and position are reset, so the indicator sits
		// centred on its new parent button.
		base_trans.SetParent(parent_trans, false);
		base_trans.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		base_trans.localPosition = Vector3.zero;
	}

	///<summary>
	////設定画面を閉じる
	///</summary>
	public void OnCloseConfigSettingPanel()
	{
		if (!ClickManager.Instance.isClickEvent())
		{
			return;
		}
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		// Writes every pref changed while the panel was open to disk before hiding it.
		PlayerPrefs.Save();
		gameObject.SetActive(false);
	}
}
