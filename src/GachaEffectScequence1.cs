/*
 * Drives the first stage of the gacha effect on a Spine skeleton: a looping idle animation, then a
 * circle animation whose Spine events fill in one circle per gacha result. Init must run first,
 * because it caches the SkeletonGraphic, resets the circle counter and subscribes OnHandleEvent;
 * StartCircleSequence then switches to the circle animation. The handler reads per-circle colors
 * and the result count from GachaEffectView and updates the view's count display.
 * _GachaCircleCount tracks which circle slot the next event must name. When the stage's end event
 * arrives, the handler detaches and hands over to GachaEffectView for the second stage.
 */
using UnityEngine;
using Manager; 
using Spine.Unity;
using Spine;
using System;
/// <summary>
/// ガチャのエフェクト演出その１
/// </summary>
public class GachaEffectScequence1 : MonoBehaviour
{
    /// <summary>
    /// 生成した丸の数
    /// </summary>
    private int _GachaCircleCount = 0;

    /// <summary>
    /// アタッチされているスケルトン
    /// </summary>
    private SkeletonGraphic _SkeletonGraphic;


    public void Init()
    {
        _GachaCircleCount = 0;
        _SkeletonGraphic = this.gameObject.GetComponent<SkeletonGraphic>();
                
        // Track 0 loops the idle animation until StartCircleSequence replaces it.
        _SkeletonGraphic.AnimationState.SetAnimation(0, "sequence0", true);
        
        // The handler stays attached until the gacha_sequence2_on event removes it.
        _SkeletonGraphic.AnimationState.Event += OnHandleEvent;
    }

    public void StartCircleSequence()
    {
        _SkeletonGraphic.enabled = false;
        _SkeletonGraphic.AnimationState.ClearTrack(0);
        _SkeletonGraphic.AnimationState.SetAnimation(0, "sequence1",false);
        _SkeletonGraphic.enabled = true;
    
    }

    /// <summary>
    /// 丸の色を更新する
    /// </summary>
    public void UpdateCircleColor(int gachaCircleCount, int gachaHoldColor)
    {
        // White returns early and leaves the slot's current attachments in place.
        if (gachaHoldColor == (int)GachaHoldColor.White)
        {
            return;
        }
        
        string backImageName = string.Empty;
        string sideImageName = string.Empty;

        switch (gachaHoldColor)
        {
            case (int)GachaHoldColor.Blue:
                 sideImageName = "gacha_circle" + (int)GachaHoldColor.Blue;
                 backImageName = "circle_" + (int)GachaHoldColor.Blue;
                break;

            case (int)GachaHoldColor.Red:
                 sideImageName = "gacha_circle" + (int)GachaHoldColor.Red;
                 backImageName = "circle_" + (int)GachaHoldColor.Red;
                break;

            case (int)GachaHoldColor.Rainbow:
                 sideImageName = "gacha_circle" + (int)GachaHoldColor.Rainbow;
                 backImageName = "circle_" + (int)GachaHoldColor.Rainbow;
                break;

            case (int)GachaHoldColor.Green:
                 sideImageName = "gacha_circle" + (int)GachaHoldColor.Green;
                 backImageName = "circle_" + (int)GachaHoldColor.Green;
                break;
        }

        // Slot names are 1-based: circle index 0 updates side_circle_1 and back_circle_1, using
        // images named from the color's enum number.
        this._SkeletonGraphic.Skeleton.SetAttachment("side_circle_" + (gachaCircleCount+1), sideImageName);
        this._SkeletonGraphic.Skeleton.SetAttachment("back_circle_" + (gachaCircleCount+1), backImageName);
    }

    /// <summary>
    /// 画像をリセットする
    /// </summary>
    public void ResetView()
    {
        // Clears the side and back attachments of every slot counted so far, e.g. slots 1 to 3
        // after three circle events.
        for (int index = 0; index < _GachaCircleCount; index++)
        {
            this._SkeletonGraphic.Skeleton.SetAttachment("side_circle_" + (index+1), null);
            this._SkeletonGraphic.Skeleton.SetAttachment("back_circle_" + (index+1), null);
        }
    }

    /// <summary>
    /// Spineのイベントトラック
    /// </summary>
    /// <remarks>
    /// ここでの演出を分けたかったのでイベントハンドラを使っている
    /// </remarks>
    private void OnHandleEvent(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "bg_change")
        {
            //１つ目以降の丸に触れた時の背景を変更
            GachaEffectView.Instance.UpdateCircleBg();
        }
        else if (e.Data.Name == ("side_circle_" + (_GachaCircleCount+1)))
        {
            
            // Only the event for the next slot matches, so events for slots already handled are
            // ignored. When the animation has more circles than results, each surplus slot is
            // emptied but still counted, so the slots after it keep matching.
            if (GachaEffectView.Instance._GachaEffectCircleItemList.Count <= _GachaCircleCount)
            {
                // ガチャ結果に対して丸が多くなる場合は非表示
                this._SkeletonGraphic.Skeleton.SetAttachment("side_circle_" + (_GachaCircleCount+1), null);
                this._SkeletonGraphic.Skeleton.SetAttachment("back_circle_" + (_GachaCircleCount+1), null);
                _GachaCircleCount++;
                return;
            }
            
            // カウント演出であれば
            if(_GachaCircleCount == 0)
            {
                // 数値によって使うサウンドを変更
                int gachaExecCount = Entity.ApiCommonDto.userGachaExec.gacha_exec_list.Count;
                // The first circle plays a sound picked by the number of results: 1-2 cracker, 3-4
                // sight, 5-6 noon, 7-9 flower, 10 or more electric, and none for 0.
                if(1 <= gachaExecCount && 3 > gachaExecCount)
                {
                    SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.CriAtomType.BonusSE,
                                              "CS-SE-Other",
                                              (int)CriSoundManager.CriSeTypeInfo.S33_CRACKER);
                }else if(3 <= gachaExecCount && 5 > gachaExecCount)
                {
                    SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.CriAtomType.BonusSE,
                                              "CS-SE-Other",
                                              (int)CriSoundManager.CriSeTypeInfo.S34_SIGHT);
                }
                else if (5 <= gachaExecCount && 7 > gachaExecCount)
                {
                    SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.CriAtomType.BonusSE,
                                              "CS-SE-Other",
                                              (int)CriSoundManager.CriSeTypeInfo.S35_NOON);
                }
                else if (7 <= gachaExecCount && 10 > gachaExecCount)
                {
                    SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.CriAtomType.BonusSE,
                                              "CS-SE-Other",
                                              (int)CriSoundManager.CriSeTypeInfo.S36_FLOWER);
                }
                else if (10 <= gachaExecCount)
                {
                    SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.CriAtomType.BonusSE,
                                              "CS-SE-Other",
                                              (int)CriSoundManager.CriSeTypeInfo.S37_ELECTRIC);
                }
            }


            // The view returns the color for this circle index as an int that is compared against
            // GachaHoldColor values.
            int gachaHoldColor = GachaEffectView.Instance.GetCircleHoldColorType(_GachaCircleCount);

            UpdateCircleColor(_GachaCircleCount, gachaHoldColor);

            //最初の１つ目の時は丸のフォーカス位置を変ええる
            if (_GachaCircleCount == 0)
            {
                // Only the first circle moves the focus to the left circle.
                GachaEffectView.Instance.ShowLeftCircleFocus();
            }
            
            // カウント部分の更新
            GachaEffectView.Instance.UpdateHacklimitCount(_GachaCircleCount + 1);

            // Incremented last, after the count display has been given the 1-based number, so the
            // next matching event names the following slot.
            _GachaCircleCount++;
        }
        else if(e.Data.Name == "gacha_sequence2_on")
        {
            //次の演出に移行するまでショートカットを禁止
            ResetEvent();
            // The handler was detached just before this, so no further events of this animation
            // reach it during the hand-over.
            GachaEffectView.Instance.ToScequence2Animation();
        }
    }

    /// <summary>
    /// イベントリセット
    /// </summary>
    private void ResetEvent()
    {
        // Init subscribes the handler again.
        _SkeletonGraphic.AnimationState.Event -= OnHandleEvent;
    }
}
