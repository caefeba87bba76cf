/*
 * Sends the user_unit_awake request for one unit, posting only each weapon's user_weapon_id as
 * JSON. On success it updates ApiCommonDto: the matching unit's awake rank and max level in
 * userStrengthInfo, the stored awake info, the header, and the strength data's user info and
 * weapon list. The caller learns of success through endAction; on any failure only a popup is
 * shown and endAction is not called.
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
public class UserUnitAwakeApi : SingletonMonoBehaviourFast<UserUnitAwakeApi>
{
	//終了を通知するアクション.
	public Action<bool> endAction;

	//送信データ保存用。
	private string _unitId;

	/// <summary>
	/// Post処理.
	/// </summary>
	public void PostData(string unitId,List<WeaponEntity.WeaponInfo> weaponList)
	{
		//ローディング表示.
		CommonLoading.Instance.SetLoadingActive(true);
		HttpManager.Instance.OnLoadComplete += OnLoadComplete;

		// Each WeaponInfo is reduced to a new PostWeaponInfo holding just user_weapon_id, and the
		// list is serialized with JsonMapper into one string parameter.
		List<WeaponEntity.PostWeaponInfo> weapons = new List<WeaponEntity.PostWeaponInfo>();
		foreach(var weapon in weaponList)
		{
			//武器IDのみを最定数渡す.
			WeaponEntity.PostWeaponInfo pw = new WeaponEntity.PostWeaponInfo();
			pw.user_weapon_id = weapon.user_weapon_id;
			weapons.Add(pw);
		}

		Dictionary<string,string> param = new Dictionary<string, string>();
		param.Add("api_name","user_unit_awake");
		param.Add("unit_id",unitId);
		param.Add("weapon_list",JsonMapper.ToJson(weapons));
		// _unitId is kept so the reply handler can find this unit in userStrengthInfo.unit_list.
		_unitId = unitId;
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
					//ユーザー強化情報をチェックしてランクアップの結果を返却する
					int pos = 0;
					foreach(var s in ApiCommonDto.userStrengthInfo.unit_list)
					{

						// The first entry with a matching unit_id is updated in place through its
						// index; with no match, nothing in unit_list changes.
						if(s.unit_id == _unitId)
						{
							//覚醒のみだという保証が無いので、ランクのみの入れ替えに止める.
							ApiCommonDto.userStrengthInfo.unit_list[pos].awake_rank = ApiCommonDto.unitAwakeInfo.unit_awake_info.awake_rank;
							ApiCommonDto.userStrengthInfo.unit_list[pos].max_lv = ApiCommonDto.unitAwakeInfo.unit_awake_info.max_lv;
							break;
						}
						pos++;
					}

					ApiCommonDto.unitAwakeInfo = JsonUtility.FromJson<UserStrengthDto.UserUnitAwakeInfo> (entity.data);
					//ヘッダーは書き換えとく
					CommonHeader.Instance.CreateHeader(ApiCommonDto.unitAwakeInfo.user_info);

					ApiCommonDto.userStrengthInfo.user_info = ApiCommonDto.unitAwakeInfo.user_info;
					ApiCommonDto.userStrengthInfo.weapon_list = ApiCommonDto.unitAwakeInfo.weapon_list;
					// Any exception in this block, such as from a null userStrengthInfo or
					// unitAwakeInfo, is caught and logged. That leaves resultFlag false, so the
					// failure popup is shown instead of calling endAction.
					resultFlag = true;
				}
				catch(Exception e)
				{
					Debug.LogError(e.Message);
				}
			}
			else
			{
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
	/// エラー時の処理.
	/// </summary>
	public void CallbackError()
	{
		CriSoundManager.Instance.PlayCue(2,"CS-SE-System",102);
	}
}
