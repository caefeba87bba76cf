/*
 * Drives the card stage of the gacha effect on a Spine skeleton and switches the card frame image
 * through a color sequence taken from GachaEffectView. Init resets the change counter, caches the
 * SkeletonGraphic and detaches any earlier handler before asking the view to start the card stage.
 * Each StartCard call plays one of three animations, schedules the first frame change for half a
 * second later, attaches OnHandleEvent and stores the callback. Frame-change events move
 * _GachaCardChangeCount through the sequence, and the card_on event resets it and fires the stored
 * callback. ResetEvent detaches the handler and clears the frame attachments.
 */
using System;
using UnityEngine;
using Manager; 
using Spine.Unity;
using Spine;
using UniRx;

public class GachaEffectScequence2 : MonoBehaviour
{
    /// <summary>
    /// コールバック
    /// </summary>
    private System.Action _CallBack;

    /// <summary>
    /// カードを切り替えた回数
    /// </summary>
    private int _GachaCardChangeCount;

    /// <summary>
    /// アタッチされているスケルトン
    /// </summary>
    private SkeletonGraphic _SkeletonGraphic;

    public void Init()
    {
        _GachaCardChangeCount = 0;

        // The component is fetched once and reused on later Init calls.
        if (this._SkeletonGraphic == null)
        {
            this._SkeletonGraphic = this.gameObject.GetComponent<SkeletonGraphic>();
        }

        if (_SkeletonGraphic.AnimationState != null)
        {
            // Every StartCard call attaches the handler, so detaching here keeps it from running
            // twice per event; removing a handler that is not attached does nothing.
            _SkeletonGraphic.AnimationState.Event -= OnHandleEvent;
        }

        SingletonMonoBehaviourFast<GachaEffectView>.Instance.ToCardScequence();

    }

    /// <summary>
    /// 次の演出に移行するまでショートカットを禁止
    /// </summary>
    public void ResetEvent()
    {
        _SkeletonGraphic.AnimationState.Event -= OnHandleEvent;
        UpdateAttachment(null);
    }

    /// <summary>
    /// 最初のイベント実行
    /// </summary>
    public void StartCard1Sequence(System.Action callback = null)
    {
        // 0.5秒おいてカードを１枚切り替え
        Observable.Timer(TimeSpan.FromSeconds(0.5f)).Subscribe(
            _ =>
            {
                // Runs on the UniRx timer half a second after the call and sets the first frame of
                // the sequence while the animation plays.
                UpdateCardImage();
            });

        _SkeletonGraphic.enabled = false;
        _SkeletonGraphic.AnimationState.ClearTrack(0);
        _SkeletonGraphic.AnimationState.SetAnimation(0, "sequence2_1",false);
        _SkeletonGraphic.enabled = true;
    
        // トラックイベント追加
        _SkeletonGraphic.AnimationState.Event += OnHandleEvent;
        
        // コールバック登録
        if (callback != null)
        {
            // A null callback keeps the one stored before, and card_on fires that one.
            _CallBack = callback;
        }
    }

    /// <summary>
    /// Same steps as StartCard1Sequence, playing sequence2_2; StartCard3Sequence plays sequence2_3.
    /// </summary>
    public void StartCard2Sequence(System.Action callback = null)
    {
        // 0.5秒おいてカードを１枚切り替え
        Observable.Timer(TimeSpan.FromSeconds(0.5f)).Subscribe(
            _ =>
            {
                UpdateCardImage();
            });

        _SkeletonGraphic.enabled = false;
        _SkeletonGraphic.AnimationState.ClearTrack(0);
        _SkeletonGraphic.AnimationState.SetAnimation(0, "sequence2_2", false);
        _SkeletonGraphic.enabled = true;

        // トラックイベント追加
        _SkeletonGraphic.AnimationState.Event += OnHandleEvent;

        // コールバック登録
        if (callback != null)
        {
            _CallBack = callback;
        }
    }

    public void StartCard3Sequence(System.Action callback = null)
    {
        // 0.5秒おいてカードを１枚切り替え
        Observable.Timer(TimeSpan.FromSeconds(0.5f)).Subscribe(
            _ =>
            {
                UpdateCardImage();
            });

        _SkeletonGraphic.enabled = false;
        _SkeletonGraphic.AnimationState.ClearTrack(0);
        _SkeletonGraphic.AnimationState.SetAnimation(0, "sequence2_3", false);
        _SkeletonGraphic.enabled = true;

        // トラックイベント追加
        _SkeletonGraphic.AnimationState.Event += OnHandleEvent;

        // コールバック登録
        if (callback != null)
        {
            _CallBack = callback;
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
        Debug.Log("OnHandleEvent : " + trackEntry.TrackIndex);

        Debug.Log("EventDataName : " + e.Data.Name);

        // Plays a sound cue and moves the frame one step further along the sequence.
        if (e.Data.Name == "flamechange")
        {
            //フレーム切り替えサウンドに変更
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.CriAtomType.BonusSE,
                                                      "CS-SE-Other",
                                                      (int)CriSoundManager.CriSeTypeInfo.S03_FORCED);

            //カードテクスチャを変更
            UpdateCardImage();
        }
        else if (e.Data.Name == "card_on")
        {
            // The counter goes back to 0 so the next StartCard call starts at the beginning of the
            // sequence; _CallBack must have been set by a StartCard call before card_on arrives.
            _GachaCardChangeCount = 0;
            // コールバック発火
            _CallBack();
        }
    }

    /// <summary>
    /// 現在に表示するフレーム画像名を更新する
    /// </summary>
    private void UpdateCardImage()
    {
        // A 0 from the view stops here without moving the counter, so the frame stays as it is and
        // later calls read the same index again.
        int gachaCardChangeColor = GachaEffectView.Instance.GetCardChangeColor(_GachaCardChangeCount);
        if (gachaCardChangeColor == 0)
        {
            return;
        }

        // The first change only sets the frame; from the second change on, the view also updates
        // its show effect with the change index, e.g. 1 for the second change.
        if (_GachaCardChangeCount != 0)
        {
            //２枚目以降はスマッシュアニメーションの画像を切り替え
            GachaEffectView.Instance.UpdateCardShowEffect(_GachaCardChangeCount);
        }

        string cardAttachImageName = string.Empty;

        //カード枚数分で画像を更新
        switch (gachaCardChangeColor)
        {
            // Each card color maps to a frame image: White 1, Blue 2, Red 3, Rainbow 4.
            case (int)GachaCardColor.White:
                cardAttachImageName = "gacha_frame_1";
                break;

            case (int)GachaCardColor.Blue:
                cardAttachImageName = "gacha_frame_2";
                break;

            case (int)GachaCardColor.Red:
                cardAttachImageName = "gacha_frame_3";
                break;

            case (int)GachaCardColor.Rainbow:
                cardAttachImageName = "gacha_frame_4";
                break;
        }

        // Spine側のAttachmentを更新
        UpdateAttachment(cardAttachImageName);

        // Counted only after a frame was set, e.g. the timer call moves index 0 to 1, and the
        // first flamechange then reads index 1.
        _GachaCardChangeCount++;
    }

    /// <summary>
    /// Attachmentを更新
    /// </summary>
    private void UpdateAttachment(string cardAttachImageName = null)
    {
        // Null hides the frame, shuuchuusen, flash and gacha_ef_1 slots; a name sets the frame and
        // shows shuuchuusen and flash, leaving gacha_ef_1 as it is.
        if (cardAttachImageName == null)
        {
            _SkeletonGraphic.Skeleton.SetAttachment("gacha_frame", null);
            _SkeletonGraphic.Skeleton.SetAttachment("shuuchuusen", null);
            _SkeletonGraphic.Skeleton.SetAttachment("flash", null);
            _SkeletonGraphic.Skeleton.SetAttachment("gacha_ef_1", null);
        }
        else
        {
            _SkeletonGraphic.Skeleton.SetAttachment("gacha_frame", cardAttachImageName);
            _SkeletonGraphic.Skeleton.SetAttachment("shuuchuusen", "shuuchuusen");
            _SkeletonGraphic.Skeleton.SetAttachment("flash", "flash");
        }
    }
}
