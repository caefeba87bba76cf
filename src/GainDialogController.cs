/*
 * Shows a confirmation panel filled with a target name, the material count and an exp total read
 * from the StrengthSceneManager singleton's controllers. Each open method records whether a weapon
 * or a unit is being raised. OK hides the panel, plays a cue and calls the matching controller's
 * strengthen method, while Cancel only hides it and plays the same cue.
 */
using System.Collections.Generic;
using Entity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 強化確認ダイアログ. Shows the target, the number of materials and the exp they give; OK runs
/// the unit or weapon level-up that opened it.
/// </summary>
public class GainDialogController : MonoBehaviour
{
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text materialCountText;
    [SerializeField]
    private Text expText;

    /// <summary>
    /// Both open methods write this, and OnClickOk reads it to choose StrengthWeapon or
    /// StrengthUnit.
    /// </summary>
    private bool isWeapon = false;

    /// <summary>
    /// ユニット強化の確認
    /// </summary>
    public void OpenGainDialog(List<WeaponEntity.WeaponInfo> materialList)
    {
        isWeapon = false;
        StrengthSceneManager manager = SingletonMonoBehaviourFast<StrengthSceneManager>.Instance;
        // Only the list's Count is shown; the exp figure comes from the controller's TotalAddExp,
        // not from the list.
        Open(manager.CurrentUnitInfo.unit_name, materialList.Count, manager.UnitController.TotalAddExp);
    }

    /// <summary>
    /// 武器強化の確認
    /// </summary>
    public void OpenWeaponGainDialog(List<WeaponEntity.WeaponInfo> materialList, WeaponEntity.WeaponInfo weapon)
    {
        isWeapon = true;
        Open(weapon.weapon_name, materialList.Count, SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.WeaponController.TotalAddExp);
    }

    private void Open(string targetName, int materialCount, int addExp)
    {
        nameText.text = targetName;
        materialCountText.text = materialCount.ToString();
        expText.text = addExp.ToString();
        gameObject.SetActive(true);
    }

    // ボタンイベント:OK
    public void OnClickOk()
    {
        gameObject.SetActive(false);
        Manager.CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
        if (isWeapon)
            SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.WeaponController.StrengthWeapon();
        else
            SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.UnitController.StrengthUnit();
    }

    // ボタンイベント:キャンセル
    public void OnClickCancel()
    {
        gameObject.SetActive(false);
        Manager.CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
    }
}
