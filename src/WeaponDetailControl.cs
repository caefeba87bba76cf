/*
 * Shows a weapon's details and toggles its lock. ActiveParameter activates the object and hands
 * the weapon data to the WeaponItemView on the same object; OnClickLockWeapon flips that weapon's
 * lock flag, posts the change and raises the inspector-assigned event when the request ends.
 */
using UnityEngine;
using UnityEngine.UI;
using Entity;
using Manager;
using TableUtil;

/// <summary>
/// 武器の詳細Viewのコントローラ
/// </summary>
public class WeaponDetailControl : MonoBehaviour
{
    [SerializeField] UnityEngine.Events.UnityEvent OnLockFlagChangeCallBack;
    /// <summary>
    /// 武器情報を設定します
    /// </summary>
    /// <param name="weaponInfo">武器情報</param>
    public void ActiveParameter(WeaponEntity.WeaponInfo weaponInfo)
    {
        gameObject.SetActive(true);
        WeaponItemView weaponItem = gameObject.GetComponent<WeaponItemView>();
        weaponItem.setData(weaponInfo);
    }

    /// <summary>
    /// 武器のロックボタンのイベント
    /// </summary>
    public void OnClickLockWeapon()
    {
        PlaySystemSE();
        WeaponItemView weaponItem = gameObject.GetComponent<WeaponItemView>();
        // Only "0" and "1" are flipped, and the flag is changed locally before the request is
        // sent; any other value is posted unchanged.
        if(weaponItem.weaponInfo.lock_flag == "0")
        {
            weaponItem.weaponInfo.lock_flag = "1";
        }
        else if(weaponItem.weaponInfo.lock_flag == "1")
        {
            weaponItem.weaponInfo.lock_flag = "0";
        }
        // The completion handler is set before PostData so it is in place when the request
        // finishes.
        SingletonMonoBehaviourFast<UserWeaponLockApi>.Instance.endAction = OnClickLockWeaponCallBack;
        SingletonMonoBehaviourFast<UserWeaponLockApi>.Instance.PostData(weaponItem.weaponInfo.user_weapon_id, weaponItem.weaponInfo.lock_flag);
    }

    private void OnClickLockWeaponCallBack(bool result)
    {
        // The event fires whatever the result value is.
        OnLockFlagChangeCallBack.Invoke();
    }
    
    public void PlaySystemSE()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(
            TableUtil.VoiceGeneration.SE_SYSTEM,
            "CS-SE-System",
            102);
    }

}
