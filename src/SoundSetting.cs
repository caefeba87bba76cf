/*
 * Toggles a master mute flag stored in the "sound_master" pref, swapping the icon on this object's
 * RawImage between on and off textures loaded from Resources. OnClick applies the flag to
 * CriSoundManager channel 0 and saves the prefs right away.
 */
using Manager;
using UnityEngine;
using UnityEngine.UI;

///<summary>
////ミュート管理クラス
////汎用管理
///</summary>
public class SoundSetting : SingletonMonoBehaviourFast<SoundSetting>
{
	public int _masterVolume = 1;

	///<summary>
	////更新開始
	///</summary>
	void Start()
	{
		// The icon is replaced only when the stored value differs from the field, so with the
		// default of 1 the icon set in the scene stays.
		int volume = PlayerPrefs.GetInt("sound_master", 1);
		if (_masterVolume != volume)
		{
			_masterVolume = volume;
			if (_masterVolume == 1)
			{
                this.gameObject.GetComponent<RawImage>().texture = Resources.Load("MainTexture/Common/sound_button_on") as Texture2D;
			}
            else
            {
                this.gameObject.GetComponent<RawImage>().texture = Resources.Load("MainTexture/Common/sound_button_off") as Texture2D;
            }
		}
	}

	/// <summary>
	/// イメージの音アイコンを変更して再生、停止を切り替える
	/// </summary>
	public void OnClick()
	{
		if (_masterVolume == 1)
		{
			_masterVolume = 0;
            this.gameObject.GetComponent<RawImage>().texture = Resources.Load("MainTexture/Common/sound_button_off") as Texture2D;
		}
		else
		{
			_masterVolume = 1;
            this.gameObject.GetComponent<RawImage>().texture = Resources.Load("MainTexture/Common/sound_button_on") as Texture2D;
		}
		// The flag, 0 or 1, is passed directly as the channel-0 volume.
		CriSoundManager.Instance.ChangeVolume(0, _masterVolume);
		PlayerPrefs.SetInt("sound_master", _masterVolume);
		PlayerPrefs.Save();
	}
}
