/*
 * Sends the user_unit_lvup request for one unit with the chosen weapons and a force_flag. On
 * success it replaces that unit's entry and the weapon list in ApiCommonDto.userStrengthInfo with
 * the server's data, then signals the caller through endAction. Error code "1000" shows the
 * server's warning: OK resends the same unit and weapons with force_flag "1" through ForceSend,
 * and cancel only plays the confirm sound.
 */
using System;
using System.Collections.Generic;
using TORVATRA.Unity.Json;
using Entity;
using Manager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// ユニット強化処理..
/// </summary>
public class UserUnitLvupApi : SingletonMonoBehaviourFast<UserUnitLvupApi>
{
	//終了を通知するアクション.
	public Action<bool> endAction;

	//送信データ保存用。
	private string _unitId;
	private List<WeaponEntity.WeaponInfo> _weaponList;

	/// <summary>
	/// Post処理.
	/// </summary>
	public void PostData(string unitId,List<WeaponEntity.WeaponInfo> weaponList,string force_flag = "0")
	{
		//ローディング表示.
		CommonLoading.Instance.SetLoadingActive(true);
		//強制フラグがたっている時は更新をしない.
		if(force_flag == "0")
		{
			// Only a normal send ("0") records the arguments; ForceSend passes the recorded values
			// back in with "1", so the recorded values stay those of the first send.
			_unitId = unitId;
			_weaponList = weaponList;
		}

		HttpManager.Instance.OnLoadComplete += OnLoadComplete;

		List<WeaponEntity.PostWeaponInfo> weapons = new List<WeaponEntity.PostWeaponInfo>();
		foreach(var weapon in weaponList)
		{
			//武器IDのみを最定数渡す.
			WeaponEntity.PostWeaponInfo pw = new WeaponEntity.PostWeaponInfo();
			pw.user_weapon_id = weapon.user_weapon_id;
			weapons.Add(pw);
		}

		Dictionary<string,string> param = new Dictionary<string, string>();
		param.Add("api_name","user_unit_lvup");
		param.Add("unit_id",unitId);
		param.Add("weapon_list",JsonMapper.ToJson(weapons));
		param.Add("force_flag",force_flag);
		HttpManager.Instance.Request(param, true);
	}

	/// <summary>
	/// 通信完了後の処理.
	/// </summary>
	/// <param name="result"></param>
	/// <param name="entity"></param>
	private void OnLoadComplete(bool result, ApiCommonDto.ResultInfo entity)
	{
		Debug.Log("Api result : " + result);
		CommonLoading.Instance.SetLoadingActive(false);
		HttpManager.Instance.OnLoadComplete -= OnLoadComplete;
		bool resultFlag = false;
		if (result && entity != null)
		{
			if (entity.errorCode == "0")
			{
				try
				{
					ApiCommonDto.unitLvupInfo = JsonUtility.FromJson<UserStrengthDto.UserUnitLvupInfo> (entity.data);
					//ユーザー強化情報をチェックして、ほかランクアップ後のユニットを入れ込む.
					int pos = 0;
					foreach(var s in ApiCommonDto.userStrengthInfo.unit_list)
					{
						if(s.unit_id == _unitId)
						{
							// The whole unit entry is replaced by unit_info from the reply; if no
							// unit matches, the list is left unchanged.
							ApiCommonDto.userStrengthInfo.unit_list[pos] = ApiCommonDto.unitLvupInfo.unit_info;
							break;
						}
						pos++;
					}
					// weapon_list is replaced even when no unit matched.
					ApiCommonDto.userStrengthInfo.weapon_list = ApiCommonDto.unitLvupInfo.weapon_list;

					resultFlag = true;
				}
				catch(Exception e)
				{
					Debug.LogError(e.Message);
				}
			}
			else
			{
				//合体ユニット警告.
				if (entity.errorCode == "1000")
				{
					CommonLoading.Instance.SystemPopup("確認",entity.errorMsg,ForceSend,CallbackError,true,"OK","キャンセル");
					return;
				}
				//その他.
				Debug.LogError("Api Message : " + entity.errorMsg);
				CommonLoading.Instance.SystemPopup("確認",entity.errorMsg,CallbackError,null,true,"OK","キャンセル");
				return;
			}
		}

		if (resultFlag)
		{
			//終了アクション読み込み.
			if(endAction != null)endAction(result);
		}
		else
		{
			CommonLoading.Instance.SystemPopup("確認","データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください",CallbackError,null,true,"OK","キャンセル");
		}
	}

	/// <summary>
	/// 強制送信処理.
	/// </summary>
	public void ForceSend()
	{
		CriSoundManager.Instance.PlayCue(2,"CS-SE-System",102);
		// Re-enters PostData, which subscribes OnLoadComplete again, since the handler was removed
		// before this popup appeared.
		PostData(_unitId,_weaponList,"1");
	}

	/// <summary>
	/// エラー時の処理.
	/// </summary>
	public void CallbackError()
	{
		CriSoundManager.Instance.PlayCue(2,"CS-SE-System",102);
	}
}
