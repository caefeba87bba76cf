/*
 * Plays the gacha reveal for a list of draw results, one draw at a time, driven by tap handlers
 * and coroutines. Init stores the list and binds each result to the left-hand circle item at the
 * same index. It then starts the first Spine sequence, whose circle animation begins in
 * OnClickPush. For each draw, ToCardScequence preloads images, plays the card Spine animation and
 * lights the card. It then optionally runs a character reveal with a blur fade and offers either
 * the next draw (by tap or a 2-second auto advance) or the result screen. _GachaIndex is the
 * shared cursor into both _GachaExecList and _GachaEffectCircleItemList, and the skip paths end in
 * ToFinishEffect or the result scene.
 */
using Entity;
using Manager;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using uTools;

/**********************************************
 * ガチャ演出 View
 **********************************************/
public class GachaEffectView : SingletonMonoBehaviourFast<GachaEffectView>
{
    [Header("Bg Group")]
    [SerializeField]
    private GameObject _Particle1;                  // 左からの稲妻エフェクト
    [SerializeField]
    private GameObject _Particle2;                  // 右からの稲妻エフェクト
    [SerializeField]
    private GameObject _Bg2;                        // 連閃背景
    [SerializeField]
    private GameObject _Bg3;                        // 虹背景
    [SerializeField]
    private GameObject _Bg4;                        // 紅背景

    [Header("Left Group")]
    [SerializeField]
    private GameObject _LeftCircleList;             // 引いたガチャの丸リスト

    [Header("Bottom Group")]
    [SerializeField]
    private GameObject _BottomCharacterTetx;        // 味方ユニット追加         
    [SerializeField]
    private GameObject _BottomCharacterName;        // 味方ユニット名

    [Header("Center Group")]
    [SerializeField]
    private GameObject _CenterPushImage;            // プッシュ画像
    [SerializeField]
    private GameObject _CenterHackLimitImage;       // ハックガチャ回数枠
    [SerializeField]
    private GameObject _CenterHackLimitCount;       // ハックガチャ回数
    [SerializeField]
    private GameObject _CenterLight;                // 光源
    [SerializeField]
    private GameObject _CenterLine;                 // カード生成部分の回り
    [SerializeField]
    private GameObject _CenterCircle;               // 中央の丸い膨らみ
    [SerializeField]
    private GameObject _CenterCardImage;            // デッキ画像
    [SerializeField]
    private GameObject _CenterCardWeaponRank;       // 武器のレア度
    [SerializeField]
    private GameObject _CenterCardWeaponName;       // 武器名
    [SerializeField]
    private GameObject _FlushMask;                  // 隙間からもれないためのマスク
    [SerializeField]
    private GameObject _CenterCardLuster;           // 被せる光
    [SerializeField]
    private GameObject _CenterCharacterImage;       // 完了演出に表示するキャラ画像
    [SerializeField]
    private GameObject _CenterWhiteOut;             // 完了時の白黒演出

    [Header("Character Group")]
    [SerializeField]
    private GameObject _CharacterBg1;               // 白黒用背景
    [SerializeField]
    private GameObject _CharacterBg2;               // カラー用背景
    [SerializeField]
    private GameObject _CharacterBg3;               // 波紋アニメーション用
    [SerializeField]
    private GameObject _CharacterImage;             // ガチャ画像
    [SerializeField]
    private GameObject _CharacterText;              // キャラ入荷中テキスト
  　
    [Header("CutIn Group")]
    [SerializeField]
    private GameObject _Cutin1Image;                // １枚目用の画像プレハブ
    [SerializeField]
    private GameObject _Cutin2Image;                // ２枚目用の画像プレハブ
    [SerializeField]
    private GameObject _Cutin3Image;                // ３枚目用の画像プレハブ
    

    [Header("Tap")]
    [SerializeField]
    private GameObject _TapArea;                    // 押す場所
    [SerializeField]
    private GameObject _TapAreaNext;                // 次の箱へ
    [SerializeField]
    private GameObject _TapAreaToResult;            // 結果へ
    [SerializeField]
    private GameObject _TapAreaSkip;                // スキップ
    [SerializeField]
    private GameObject _TapAllSkip;                 // 全スキップ

    [Header("Blur Data")]
    [SerializeField]
    private GameObject _CharacterBlur;              // キャラ画像ブラー用オブジェ

    /// <summary>
    /// Sequence 1 carries the push and circle stage (Init, StartCircleSequence, ResetView);
    /// sequence 2 carries the per-draw card animations and is reset with ResetEvent.
    /// </summary>
    [Header("Spine Data")]
    [SerializeField]
    private GameObject _GachaEffectScequence1;      // 演出用スパインデータ
    [SerializeField]
    private GameObject _GachaEffectScequence2;      // 演出用スパインデータ

    private List<UserGachaDto.GachaExecInfo> _GachaExecList;    // ガチャ情報
    /// <summary>
    /// Shared cursor read by every per-draw method; it indexes both _GachaExecList and
    /// _GachaEffectCircleItemList, which line up because Init fills the circle list in draw order.
    /// </summary>
    private int _GachaIndex;                                    // 今のガチャのindex
    /// <summary>
    /// Incremented on entry to OnClickToNextGacha and set back to 0 at its end; a call that sees a
    /// value above 1 returns without advancing.
    /// </summary>
    private int _NextTapCount;                                  // 次の箱は２度押しできないように管理
    private bool _IsCardShowEffect = false;                     // カードを光らしている状態
    /// <summary>
    /// Set by OnClickEffectSkip and read by StartCardShowEffect and ToCardEffect so that only
    /// StartSkip starts the finish stage; cleared again in ToFinishEffect.
    /// </summary>
    private bool _IsEffectSkip = false;                         // タップしてスキップする状態

    // 左の丸のリスト
    public List<GachaEffectCircleItem> _GachaEffectCircleItemList = new List<GachaEffectCircleItem>();


    /// <summary>
    /// ガチャ演出初期化処理
    /// </summary>
    /// <param name="gachaExecList"></param>
    public void Init(List<UserGachaDto.GachaExecInfo> gachaExecList)
    {
        // チュートリアル中は全スキップボタンを非アクティブにして押せない設定
        if (ApiCommonDto.tutorialFlag)
        {
            _TapAllSkip.SetActive(false);
        }

        _GachaExecList = gachaExecList;
        _GachaIndex = 0;
        // Cleared so that calling Init a second time replaces the circle items instead of
        // appending to them.
        _GachaEffectCircleItemList.Clear();

        // 全て非表示に
        ResetAll();

        // 左側の丸リストを初期化
        int count = 0;
        // Binds the first N child circles to the N draw results in order, and children past the
        // draw count are left as they are. Example: with 10 children and 3 draws, children 0–2 get
        // draws 0–2 and the loop breaks at count 3.
        foreach (Transform listChild in _LeftCircleList.transform)
        {
            // 引いたガチャ数以上は処理しない
            if (count >= _GachaExecList.Count)
            {
                break;
            }

            // 左ガチャリストにガチャ情報を初期化
            listChild.gameObject.GetComponent<GachaEffectCircleItem>().Init(count, _GachaExecList[count]);
            _GachaEffectCircleItemList.Add(listChild.gameObject.GetComponent<GachaEffectCircleItem>());

            count++;
        }

        // The first Spine sequence is activated and initialised here; its circle animation waits
        // for OnClickPush.
        _GachaEffectScequence1.SetActive(true);
        _GachaEffectScequence1.GetComponent<GachaEffectScequence1>().Init();

        _TapArea.SetActive(true);
        // All-skip stays hidden until Push is tapped, whatever the tutorial state; OnClickPush
        // decides whether it appears.
        _TapAllSkip.SetActive(false);
    }

    /// <summary>
    ///  Pushを押した時のイベント
    /// </summary>
    public void OnClickPush()
    {
        // サウンド再生
        CriSoundManager.Instance.PlayCue(2, "CS-SE-Other", 121);

        _TapArea.SetActive(false);
        // All-skip becomes available once the circle sequence starts, except during the tutorial.
        _TapAllSkip.SetActive(!ApiCommonDto.tutorialFlag);

        _GachaEffectScequence1.GetComponent<GachaEffectScequence1>().StartCircleSequence();
    }

    /// <summary>
    /// サークルの背景を更新 
    /// </summary>
    public void UpdateCircleBg()
    {
        // 左リストにrarityが４のキャラがいれば紅の抽選
        foreach (UserGachaDto.GachaExecInfo circleInfo in _GachaExecList)
        {
            // 星４のキャラがいる場合
            if (int.Parse(circleInfo.rarity) == 4 && !string.IsNullOrEmpty(circleInfo.unit_image_id))
            {
                // 0～99の整数から乱数で紅を当てる
                int _BgRandom = UnityEngine.Random.Range(0, 100);

                // 確率は半分
                if (_BgRandom >= 50)
                {
                    // Random.Range with int arguments excludes the upper bound, so a value from 0
                    // to 99 is drawn, and the 50 values from 50 to 99 turn the red background on:
                    // a 50% chance.
                    _Bg4.SetActive(true);
                }

                // Only the first rarity-4 draw with a unit image rolls, and the break keeps the
                // chance at 50% however many draws qualify. int.Parse throws if rarity is not
                // numeric text.
                break;
            }
        }

        // 連続用背景はアクティブにしておく
        _Bg2.SetActive(true);
    }

    /// <summary>
    /// 今の固有のカラーを持っているかを取得
    /// </summary>
    /// <param name="circleCount"></param>
    /// <returns></returns>
    public int GetCircleHoldColorType(int circleCount)
    {
        // circleCount is a draw position and must be below the number of circles bound by Init;
        // the item's colour enum is returned cast to int.
        GachaEffectCircleItem item = _GachaEffectCircleItemList[circleCount].GetComponent<GachaEffectCircleItem>();
        return (int)item._GachaHoldColor;
    }

    /// <summary>
    /// 左リストのCircleにフォーカスを入れる
    /// </summary>
    public void ShowLeftCircleFocus()
    {   
        // Focuses only the current draw's circle; it does not remove focus elsewhere, so callers
        // hide focus first, as ResetAll does.
        _GachaEffectCircleItemList[_GachaIndex].ShowFocus();
    }


    /// <summary>
    /// 左リストのCircleにフォーカスを外す
    /// </summary>
    public void HideLeftCircleFocus()
    {
        // 左側のサークルのフォーカスを外す
        foreach (Transform listChild in _LeftCircleList.transform)
        {
            // Walks every child, including those Init did not bind, so each child needs a
            // GachaEffectCircleItem component.
            listChild.GetComponent<GachaEffectCircleItem>().HideFocus();
        }
    }

    /// <summary>
    /// ハック回数カウントを更新
    /// </summary>
    /// <param name="count"></param>
    public void UpdateHacklimitCount(int count)
    {
        _CenterHackLimitCount.SetActive(true);
        _CenterHackLimitCount.GetComponent<Text>().text = count.ToString();

        // 連続回数が11回になったら点滅する
        if (count == 11)
        {
            // Only a count of exactly 11 starts the blink; any other value just updates the text.
            StartCoroutine(BlinkCountText());
        }
    }

    /// <summary>
    /// Toggles visibility in 0.1 s steps: hidden at 0.1 s, shown at 0.2 s and hidden again at 0.3
    /// s, so the count ends hidden.
    /// </summary>
    private IEnumerator BlinkCountText()
    {
        // ０．１秒間隔で点滅させる
        yield return new WaitForSeconds(0.1f);
        _CenterHackLimitCount.SetActive(false);

        yield return new WaitForSeconds(0.1f);
        _CenterHackLimitCount.SetActive(true);

        yield return new WaitForSeconds(0.1f);
        _CenterHackLimitCount.SetActive(false);
    }

    /// <summary>
    /// 演出２の起動
    /// </summary>
    public void ToScequence2Animation()
    {
        // Replays the second Spine sequence for the current draw; OnClickToNextGacha calls this
        // after resetting its events.
        _GachaEffectScequence2.GetComponent<GachaEffectScequence2>().Init();
    }

    /// <summary>
    /// カード演出へ
    /// </summary>
    public void ToCardScequence()
    {
        // The card icon is requested first so it is set before ShowCardEffect activates the card.
        loadCardImage();

        // キャラ演出に使う画像をあらかじめ読み込んでおく
        if (!string.IsNullOrEmpty(_GachaExecList[_GachaIndex].unit_image_id) && _GachaExecList[_GachaIndex].new_flag == "1")
        {
            // Uses the same test as ToFinishEffect: only new units (new_flag "1") with an image id
            // get the character reveal, so their texture is requested before the reveal needs it.
            loadCharacterImage();
        }

        StartCoroutine(ToCardEffect());
    }

    /// <summary>
    /// Per-draw chain: the Spine card animation, then card lighting, then the finish stage unless a
    /// skip has taken over.
    /// </summary>
    public IEnumerator ToCardEffect()
    {
        // スキップタップ
        _TapAreaSkip.SetActive(true);
        // Turns off the red background that UpdateCircleBg may have enabled, so that the card
        // colours set it again.
        _Bg4.SetActive(false);

        // The circle is made fully transparent and scaled to zero so it stays invisible until
        // StartCardShowEffect replays its tweens.
        _CenterCircle.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        _CenterCircle.GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);

        yield return StartCoroutine(StartCardSpineEffect());
        yield return StartCoroutine(StartCardShowEffect());

        if (_IsEffectSkip)
        {
            // After a skip, StartSkip has already started ToFinishEffect, so this path ends here
            // instead of starting it a second time.
            yield break;
        }

        StartCoroutine(ToFinishEffect());
    }


    /// <summary>
    /// 完了演出へ
    /// </summary>
    private IEnumerator ToFinishEffect()
    {
        Debug.Log("完了演出へ");

        // スキップタップの非アクティブ化
        _TapAreaSkip.SetActive(false);
        // Hides the card Spine before the optional character reveal.
        _GachaEffectScequence2.SetActive(false);

        // 新規の味方キャラならキャラ演出
        if (!string.IsNullOrEmpty(_GachaExecList[_GachaIndex].unit_image_id) && _GachaExecList[_GachaIndex].new_flag == "1")
        {
            // Reveal order: a 1 s pause, the monochrome entrance, the colour finish, then the blur
            // fade, which is waited on before moving on.
            yield return new WaitForSeconds(1.0f);
            yield return StartCoroutine(StartCharacterEffect());
            StartFinishEffect();
            yield return StartCoroutine(StartFinishBlur());          
        }

        // Clears both flags so the next draw starts unskipped.
        _IsEffectSkip = false;
        _IsCardShowEffect = false;

        // 次のガチャがまだあるなら
        if (_GachaExecList.Count > _GachaIndex + 1)
        {
            // Worked case: with 3 draws, indices 0 and 1 offer the next tap (3 > 1, 3 > 2) and
            // index 2 offers the result tap (3 > 3 is false).
            _TapAreaNext.SetActive(true);

            // 自動遷移２秒で次の箱へ行く
            int _NextIndex = _GachaIndex;
            // _NextIndex is captured before the 2 s wait; if the player tapped meanwhile, either
            // _GachaIndex has moved or the next tap area has been hidden by ResetAll, and the auto
            // advance is dropped.
            yield return new WaitForSeconds(2.0f);

            // 自動遷移時に次に行ってなければ
            if (_TapAreaNext.activeInHierarchy && (_NextIndex == _GachaIndex))
            {
                // Passing true suppresses the tap sound.
                OnClickToNextGacha(true);
            }
        }
        else
        {
            _TapAreaToResult.SetActive(true);
            // On the last draw the result tap replaces all-skip.
            _TapAllSkip.SetActive(false);
        }
    }

    /// <summary>
    ///  カード演出開始
    /// </summary>
    private IEnumerator StartCardSpineEffect()
    {
        // Set by whichever Spine completion callback runs, and waited on at the end. Separately, a
        // UniRx timer calls UpdateCardShowEffect(0) 0.5 s after start to show the first card's
        // colour during the animation.
        bool isSpineAnimeFinished = false;

        // スパイン演出をアクティブに
        _GachaEffectScequence2.SetActive(true);

        // 回数表示は非アクティブに
        _CenterHackLimitCount.SetActive(false);

        // 0.5秒後にカード演出へ
        Observable.Timer(System.TimeSpan.FromSeconds(0.5)).Subscribe(_ =>
        {
            // カードを出す動き
            UpdateCardShowEffect(0);

        });

        // サウンド再生
        CriSoundManager.Instance.PlayCue(2, "CS-SE-Other", 123);

        // カードの枚数に応じてスパインが出る
        switch (_GachaEffectCircleItemList[_GachaIndex]._GachaCardColorList.Count)
        {
            // The draw's card count picks one of three Spine sequences; any other count starts
            // none, and then nothing sets the flag.
            case 1:
                _GachaEffectScequence2.GetComponent<GachaEffectScequence2>().StartCard1Sequence(() =>
                {
                    isSpineAnimeFinished = true;
                });
                break;

            case 2:
                _GachaEffectScequence2.GetComponent<GachaEffectScequence2>().StartCard2Sequence(() =>
                {
                    isSpineAnimeFinished = true;
                });
                break;

            case 3:
                _GachaEffectScequence2.GetComponent<GachaEffectScequence2>().StartCard3Sequence(() =>
                {
                    isSpineAnimeFinished = true;
                });
                break;
        }

        // 完了するまで待機
        yield return new WaitUntil(() => isSpineAnimeFinished);
    }

    /// <summary>
    /// カードを光らす演出を更新
    /// </summary>
    /// <param name="count"></param>
    public void UpdateCardShowEffect(int count)
    {
        Debug.Log("UpdateCardShowEffect" + " : " + count + "/" + _GachaIndex);
        
        // Keeps the consecutive background on underneath the colour layers.
        _Bg2.SetActive(true);
        // count indexes this draw's colour list. Red turns on _Bg4 and hides _Bg3, Rainbow does
        // the reverse, and any other colour leaves both as they were.
        switch (_GachaEffectCircleItemList[_GachaIndex]._GachaCardColorList[count])
        {
            case GachaCardColor.Red:
                _Bg4.SetActive(true);
                _Bg3.SetActive(false);
                break;

            case GachaCardColor.Rainbow:
                _Bg4.SetActive(false);
                _Bg3.SetActive(true);
                break;

            default:
                break;
        }

        // 右上の演出
        if (_GachaEffectCircleItemList[_GachaIndex]._GachaCardColorList.Count >= 3)
        {
            // Cut-ins play only for draws with 3 or more cards. Counts 0 and 1 always play one;
            // count 2 plays only when the draw is a rarity 3 or 4 unit with an image. Example: a
            // 3-card rarity-2 weapon shows two cut-ins.
            if(count == 0)
            {
                // サウンド再生
                CriSoundManager.Instance.PlayCue(2, "CS-SE-Other", 124);

                _Cutin1Image.SetActive(true);
                // ResetToBeginning before Play restarts the fade even when the same tween already
                // ran for an earlier draw.
                _Cutin1Image.GetComponent<uTools.uTweenColor>().ResetToBeginning();
                _Cutin1Image.GetComponent<uTools.uTweenColor>().Play(true);
            }
            else if (count == 1)
            {
                // サウンド再生
                CriSoundManager.Instance.PlayCue(2, "CS-SE-Other", 124);

                _Cutin2Image.SetActive(true);
                _Cutin2Image.GetComponent<uTools.uTweenColor>().ResetToBeginning();
                _Cutin2Image.GetComponent<uTools.uTweenColor>().Play(true);
            }
            else if (count == 2)
            {
                // ３枚目かつ星４か星３ならば、ユニットが出るのでカットインの準備
                if (int.Parse(_GachaExecList[_GachaIndex].rarity) == 4 || int.Parse(_GachaExecList[_GachaIndex].rarity) == 3)
                {
                    if ( !string.IsNullOrEmpty(_GachaExecList[_GachaIndex].unit_image_id))
                    {
                        // サウンド再生
                        CriSoundManager.Instance.PlayCue(2, "CS-SE-Other", 124);

                        _Cutin3Image.SetActive(true);
                        _Cutin3Image.GetComponent<uTools.uTweenColor>().ResetToBeginning();
                        _Cutin3Image.GetComponent<uTools.uTweenColor>().Play(true);

                    }
                }
            }

        }
    }

    /// <summary>
    /// スキップ処理
    /// </summary>
    public void OnClickEffectSkip()
    {
        // The flag is set before StartSkip so that the running ToCardEffect sees it and leaves the
        // finish stage to StartSkip.
        _IsEffectSkip = true;

        // サウンド再生
        CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);

        StartCoroutine(StartSkip());
    }

    /// <summary>
    /// カード光らせて行く演出
    /// </summary>
    private IEnumerator StartCardShowEffect()
    {
        Debug.Log("StartCardShowEffect");
        // Returns at once after a skip, so the card is lit only once, by StartSkip's call to
        // ShowCardEffect.
        if (_IsEffectSkip)
        {
            yield break;
        }

        _IsCardShowEffect = true;

        _CenterCircle.SetActive(true);
        // Replays the scale and colour tweens from their start, which brings back the circle that
        // ToCardEffect had set to zero scale and a clear colour.
        _CenterCircle.GetComponent<uTools.uTweenScale>().ResetToBeginning();
        _CenterCircle.GetComponent<uTools.uTweenScale>().Play(true);
        _CenterCircle.GetComponent<uTools.uTweenColor>().ResetToBeginning();
        _CenterCircle.GetComponent<uTools.uTweenColor>().Play(true);

        yield return StartCoroutine(ShowCardEffect());
    }

    /// <summary>
    /// 現在のカードの演出をスキップして次の演出へ行く
    /// </summary>
    private IEnumerator StartSkip()
    {
        Debug.Log("StartSkip");
        // スキップは即時非アクティブ
        _TapAreaSkip.SetActive(false);
        _CenterCircle.SetActive(false);

        // 再生中のスパインを止める
        _GachaEffectScequence2.GetComponent<GachaEffectScequence2>().ResetEvent();
        _GachaEffectScequence2.SetActive(false);

        // 下の背景を同期する
        _Bg2.SetActive(true);

        // Jumps to the background of the last card colour, the state the step-by-step reveal would
        // end in. Example: a list ending in Rainbow turns _Bg3 on and _Bg4 off, while any other
        // last colour leaves both as they are. An empty list would throw here.
        var color = _GachaEffectCircleItemList[_GachaIndex]._GachaCardColorList;
        switch (color[color.Count - 1])
        {
            case GachaCardColor.Red:
                _Bg4.SetActive(true);
                _Bg3.SetActive(false);
                break;

            case GachaCardColor.Rainbow:
                _Bg4.SetActive(false);
                _Bg3.SetActive(true);
                break;

            default:
                break;
        }

        // カード一括表示
        yield return StartCoroutine(ShowCardEffect());
        // The finish stage is started here because ToCardEffect stops when it sees the skip flag.
        StartCoroutine(ToFinishEffect());
    }

    /// <summary>
    /// カード演出
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowCardEffect()
    {
        Debug.Log("ShowCardEffect");
        // スキップは即時非アクティブ
        _TapAreaSkip.SetActive(false);

        _CenterCardImage.SetActive(true);

        // 大きさを固定して回転
        var rotators = _CenterCardImage.transform.GetComponents<uTools.uTweenRotation>();
        // Every uTweenRotation on the card is restarted, not only the first.
        foreach (var rotator in rotators)
        {
            rotator.ResetToBeginning();
            rotator.Play(true);
        }

        // 回転が止まってから詳細を出す
        yield return new WaitForSeconds(0.6f);

        // Details appear 0.6 s after the rotation starts; the whole method takes 0.6 + 0.6 + 1.0 =
        // 2.2 s.
        _CenterCardWeaponRank.GetComponent<Text>().text = _GachaEffectCircleItemList[_GachaIndex]._GachaRarityType.ToString();
        _CenterCardWeaponRank.SetActive(true);

        _CenterCardWeaponName.GetComponent<Text>().text = _GachaExecList[_GachaIndex].name;
        _CenterCardWeaponName.SetActive(true);

        // サウンド再生
        CriSoundManager.Instance.PlayCue(2, "CS-SE-Other", 126);

        // 表示してから演出
        yield return new WaitForSeconds(0.6f);
        // The mask is switched on before the luster tween starts moving.
        _FlushMask.SetActive(true);
        _CenterCardLuster.GetComponent<uTools.uTweenPosition>().ResetToBeginning();
        _CenterCardLuster.GetComponent<uTools.uTweenPosition>().Play(true);

        // サウンド再生
        CriSoundManager.Instance.PlayCue(2, "CS-SE-Other", 127);

        // The last 1 s lets the luster finish before the caller continues.
        yield return new WaitForSeconds(1.0f);
    }

    /// <summary>
    /// カード枚数で次のカードの色を自動更新
    /// </summary>
    /// <param name="cardCount"></param>
    public int GetCardChangeColor(int cardCount)
    {
        var colorList = _GachaEffectCircleItemList[_GachaIndex].GetComponent<GachaEffectCircleItem>()._GachaCardColorList;

        // A cardCount past the end returns 0 instead of throwing. Example: with 2 colours,
        // cardCount 1 returns the second colour's enum value and cardCount 2 returns 0.
        if (cardCount >= colorList.Count)
        {
            return 0;
        }

        return (int)colorList[cardCount];
    }

    /// <summary>
    /// キャラ登場演出
    /// </summary>
    /// <returns></returns>
    private IEnumerator StartCharacterEffect()
    {
        // 白黒
        _CharacterBg1.SetActive(true);
        // Every uTweenColor on the monochrome background is restarted.
        var cb1Rotators = _CharacterBg1.GetComponents<uTools.uTweenColor>();
        foreach (var cb1Rotator in cb1Rotators)
        {
            cb1Rotator.ResetToBeginning();
            cb1Rotator.Play(true);
        }

        // The card elements are hidden only after 0.5 s, while the monochrome background is fading
        // in.
        yield return new WaitForSeconds(0.5f);

        // カード演出を消す
        _FlushMask.SetActive(false);
        _CenterCardImage.SetActive(false);
        _CenterCircle.SetActive(false);
        _CenterCardWeaponRank.SetActive(false);
        _CenterCardWeaponName.SetActive(false);
        _Cutin1Image.SetActive(false);
        _Cutin2Image.SetActive(false);
        _Cutin3Image.SetActive(false);

        // テキスト表示
        _CharacterText.SetActive(true);

        // 画像演出
        _CharacterImage.SetActive(true);

        _CharacterImage.GetComponent<uTools.uTweenPosition>().ResetToBeginning();
        _CharacterImage.GetComponent<uTools.uTweenPosition>().Play(true);

        // 波紋演出
        _CharacterBg3.SetActive(true);

        // Gives the image slide and the ripple 1 s before StartFinishEffect swaps to the colour
        // layers.
        yield return new WaitForSeconds(1.0f);
    }

    /// <summary>
    /// 完了演出
    /// </summary>
    private void StartFinishEffect()
    {
        // 真ん中の演出を消す
        _CharacterBg1.SetActive(false);
        _CharacterBg3.SetActive(false);
        _CharacterText.SetActive(false);
        _CharacterImage.SetActive(false);

        // カラー演出
        _CharacterBg2.SetActive(true);
        _CharacterBg2.GetComponent<uTools.uTweenColor>().ResetToBeginning();
        _CharacterBg2.GetComponent<uTools.uTweenColor>().Play(true);

        // カラー演出画像をアクティブに
        _CenterCharacterImage.SetActive(true);

        // 戦線追加テキストを追加
        _BottomCharacterTetx.SetActive(true);
        // The unit name comes from the current draw and is shown under the fixed unit-added text.
        _BottomCharacterName.GetComponent<Text>().text = _GachaExecList[_GachaIndex].unit_name;
        _BottomCharacterName.SetActive(true);
    }

    /// <summary>
    /// キャラ画像のブラー演出
    /// </summary>
    /// <returns></returns>
    private IEnumerator StartFinishBlur()
    {
        // Set by the interval subscription when the fade ends; the coroutine waits on it.
        bool isFinished = false;

        yield return new WaitForSeconds(0.5f);

        // サウンド再生
        CriSoundManager.Instance.PlayCue(2, "CS-SE-Other", 128);

        // ブラー表示
        _CharacterBlur.GetComponent<RawImage>().enabled = true;
        var material = _CharacterBlur.GetComponent<RawImage>().material;

        SingleAssignmentDisposable disposable = new SingleAssignmentDisposable();
        // Every 20 ms the alpha drops by 0.03 and the blur distance grows by 0.02. From alpha 1,
        // after 33 ticks the alpha is 0.01 and tick 34 takes it to -0.02, ending the fade after
        // about 0.68 s. AddTo(this) ties the subscription to this component.
        disposable.Disposable = Observable.Interval(System.TimeSpan.FromMilliseconds(20))
            .Subscribe(
            l =>
            {
                var distance = material.GetFloat("_BlurDistance");
                var color = material.GetColor("_ApplyColor");

                color.a -= 0.03f;
                material.SetFloat("_BlurDistance", distance + 0.02f);
                material.SetColor("_ApplyColor", color);

                // On finishing, the material is put back to blur 0 and alpha 1 so that the next
                // run starts from the same values, and then the subscription disposes itself.
                if (color.a <= 0)
                {
                    _CharacterBlur.GetComponent<RawImage>().enabled = false;
                    material.SetFloat("_BlurDistance", 0);
                    color.a = 1;
                    material.SetColor("_ApplyColor", color);
                    disposable.Dispose();

                    isFinished = true;
                }
            }).AddTo(this);

        // 演出が終わるまで待機する
        yield return new WaitUntil(() => isFinished);
    }

	/// <summary>
	/// 次のガチャなど表示する時の処理
	/// </summary>
	/// <param name="isAuto"></param>
	public void OnClickToNextGacha( bool isAuto = false )
    {
        // A second call that arrives while one is in progress returns here; the counter goes back
        // to 0 at the end of the method.
        _NextTapCount++;
        if (_NextTapCount > 1)
        {
            return;
        }

        // 自動での遷移時は音をならさない
        if (!isAuto)
        {
            // サウンド再生
            CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
        }
        
        // The cursor moves before ShowLeftCircleFocus, which reads it to focus the new draw's
        // circle.
        _GachaIndex++;

        // ResetAll removes every circle's focus, which is why focus is applied again after it.
        ResetAll();

        // 左リスト更新
        ShowLeftCircleFocus();

        // Sequence 2 is reactivated, since ToFinishEffect hid it, and its events are reset before
        // it plays again.
        _GachaEffectScequence2.SetActive(true);
        _GachaEffectScequence2.GetComponent<GachaEffectScequence2>().ResetEvent();

        // 再生
        ToScequence2Animation();

        _NextTapCount = 0;
    }


    /// <summary>
    /// ガチャ結果へ
    /// </summary>
    public void OnClickToGachaResult()
    {
        // サウンド再生
        CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);

        // Resets sequence 1 before the scene manager switches to the result view.
        _GachaEffectScequence1.GetComponent<GachaEffectScequence1>().ResetView();

        GachaSceneManager.Instance.ToGachaResult();
    }

    /// <summary>
    /// 全てのデータを非表示に
    /// </summary>
    private void ResetAll()
    {
        // Called by Init and for each next draw; it hides the backgrounds, character, card and tap
        // layers and clears the circle focus.
        _Bg2.SetActive(false);
        _Bg3.SetActive(false);
        _Bg4.SetActive(false);

        _CharacterBg1.SetActive(false);
        _CharacterBg2.SetActive(false);
        _CharacterBg3.SetActive(false);
        _CharacterText.SetActive(false);
        _CharacterImage.SetActive(false);

        _CenterCharacterImage.SetActive(false);
        _BottomCharacterTetx.SetActive(false);
        _BottomCharacterName.SetActive(false);
        _FlushMask.SetActive(false);
        _CenterCardImage.SetActive(false);
        _CenterCardWeaponName.SetActive(false);
        _CenterCardWeaponRank.SetActive(false);

        _TapArea.SetActive(false);
        _TapAreaNext.SetActive(false);
        _TapAreaToResult.SetActive(false);
        _TapAreaSkip.SetActive(false);

        // Only the count text is cleared here; its visibility is set by UpdateHacklimitCount and
        // StartCardSpineEffect.
        _CenterHackLimitCount.GetComponent<Text>().text = string.Empty;
        HideLeftCircleFocus();
    }

    #region 画像類
    /// <summary>
    /// カードの画像を読み込む
    /// </summary>
    private void loadCardImage()
    {
        // file_type_id is a string, so the enum value is compared as decimal text. Weapons and
        // units also pass attribute_id and "0", and any other type is shown as an item icon.
        if (_GachaExecList[_GachaIndex].file_type_id == ((int)FileType.Weapon).ToString())
        {
            // 武器
            _CenterCardImage.GetComponent<CommonIconView>().SetWeaponIcon(
                _GachaExecList[_GachaIndex].weapon_image_id,
                _GachaExecList[_GachaIndex].rarity,
                _GachaExecList[_GachaIndex].attribute_id,
                "0",
                true);
        }
        else if (_GachaExecList[_GachaIndex].file_type_id == ((int)FileType.Unit).ToString())
        {
            // キャラ
            _CenterCardImage.GetComponent<CommonIconView>().SetUnitIcon(
                _GachaExecList[_GachaIndex].unit_image_id,　
                _GachaExecList[_GachaIndex].rarity,
                _GachaExecList[_GachaIndex].attribute_id,
                "0",
                true);
        }
        else
        {
            // その他
            _CenterCardImage.GetComponent<CommonIconView>().SetItemIcon(
               _GachaExecList[_GachaIndex].item_image_id,
                _GachaExecList[_GachaIndex].rarity,
                true);
        }
    }

    /// <summary>
    /// キャラの画像をロード
    /// </summary>
    private void loadCharacterImage()
    {
       
        // ロード
        string url =
            HttpManager.CreateContentsPath(0, 10,
            _GachaExecList[_GachaIndex].unit_image_id,
            ".png",
            _GachaExecList[_GachaIndex].unit_image_id, "_l");

        // The same URL is loaded into two targets: the entrance image and the colour finish image
        // for the same draw.
        new HttpTextureManager(this).LoadTexture(0, url, _CharacterImage, true, null);
        new HttpTextureManager(this).LoadTexture(0, url, _CenterCharacterImage, true, null);
    }
    #endregion

    /// <summary>
    /// 全てをスキップして結果へ飛ばす
    /// </summary>
    public void OnAllSkipEffect()
    {
        // The Spine is stopped only if it is active, then sequence 1 is reset and the card
        // elements are hidden before the jump to the result.
        if (_GachaEffectScequence2.activeSelf)
        {
            _GachaEffectScequence2.GetComponent<GachaEffectScequence2>().ResetEvent();
            _GachaEffectScequence2.SetActive(false);
        }
        _GachaEffectScequence1.GetComponent<GachaEffectScequence1>().ResetView();

        _FlushMask.SetActive(false);
        _CenterCardImage.SetActive(false);
        _CenterCircle.SetActive(false);
        _CenterCardWeaponRank.SetActive(false);
        _CenterCardWeaponName.SetActive(false);
        _Cutin1Image.SetActive(false);
        _Cutin2Image.SetActive(false);
        _Cutin3Image.SetActive(false);

        GachaSceneManager.Instance.ToGachaResult();
    }
}
