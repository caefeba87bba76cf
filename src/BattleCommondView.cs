/*
 * Runs the battle screen's command panel: the attack button, the auto battle, auto skill and auto
 * SP switches, the pause menu with its sound and retire screens, and the gear gauge. The gauge
 * holds a charge from 0 to 900, split into three levels of 300. UpdateGearCharge changes the
 * charge and animates the current gauge segment. GearCharge then reads the new charge to pick the
 * level, switch segments and update the label, and 0.2 seconds later passes any charge held back
 * at a level boundary into another UpdateGearCharge. A burst is armed by OnGearReady, fired by
 * OnGearBurst and committed by OnAttack, or started in one step by OnAutoGearBurst at full charge;
 * while it runs, GearTurnUpdate drains the gauge and GearCharge ends the burst once the charge
 * reaches 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class BattleCommondView :  SingletonMonoBehaviourFast<BattleCommondView> {

    /// <summary>
    /// Scene objects wired in the Inspector; each On/Off pair below is shown one at a time by the
    /// toggle and auto methods.
    /// </summary>
    [SerializeField]
    GameObject _BattleCamera;
    [SerializeField]
    GameObject _BattleEffect;
    [SerializeField]
    GameObject _BattleRetireView;
    [SerializeField]
    GameObject _BattleMenuView;
    [SerializeField]
    GameObject _MenuColider;
    [SerializeField]
    GameObject _MenuButton;
    [SerializeField]
    GameObject _SoundButtonOn;
    [SerializeField]
    GameObject _CommandGroup;
    [SerializeField]
    GameObject _CommandCollider;
    [SerializeField]
    GameObject _AttackButton;
    [SerializeField]
    GameObject _AutoBattleOn;
    [SerializeField]
    GameObject _AutoBattleOff;
    [SerializeField]
    GameObject _AutoSkillOn;
    [SerializeField]
    GameObject _AutoSkillOff;
    [SerializeField]
    GameObject _AutoSpOn;
    [SerializeField]
    GameObject _AutoSpOff;

    [SerializeField]
    GameObject _GearBurstBg;
    [SerializeField]
    GameObject _GearBurstEffect;
    [SerializeField]
    GameObject _GearChargeEffect;
    [SerializeField]
    GameObject _GearBurstButton;
    [SerializeField]
    GameObject _GearGaugeView;
    /// <summary>
    /// One gauge image per level band: index 0 fills for charge 0-299, index 1 for 300-599 and
    /// index 2 for 600-899. GearCharge indexes up to 2, so the list needs at least three entries.
    /// </summary>
    [SerializeField]
    List<GameObject> _GearGaugeNoList;
    [SerializeField]
    GameObject _GearNoText;
    [SerializeField]
    GameObject _GearNo3;
    [SerializeField]
    GameObject _GearNo2;
    [SerializeField]
    GameObject _GearNo1;

    [SerializeField]
    GameObject _PanelCollider;
    [SerializeField]
    GameObject _UnitPanelGroup;
    [SerializeField]
    List<GameObject> _UnitPanelList;

    [SerializeField]
    GameObject _ScreenColider;

    [SerializeField]
    GameObject _AutoBattleTextGroup;
    [SerializeField]
    GameObject _AutoBattleOnText;
    [SerializeField]
    GameObject _AutoBattleOffText;
    [SerializeField]
    GameObject _AutoSkillTextGroup;
    [SerializeField]
    GameObject _AutoSkillOnText;
    [SerializeField]
    GameObject _AutoSkillOffText;
    [SerializeField]
    GameObject _AutoSpTextGroup;
    [SerializeField]
    GameObject _AutoSpOnText;
    [SerializeField]
    GameObject _AutoSpOffText;

    /// <summary>
    /// The gauge segment that UpdateGearCharge animates; GearCharge moves it to the segment of the
    /// current band.
    /// </summary>
    GameObject _nowGaugeNo;
    /// <summary>
    /// Current level from 0 to 3. Only GearCharge and SetGearInit set it, so it lags behind
    /// _gearCharge until GearCharge runs.
    /// </summary>
    int _gear;
    /// <summary>
    /// Gauge charge, kept between 0 and 900 by UpdateGearCharge.
    /// </summary>
    public int _gearCharge = 0;
    /// <summary>
    /// Charge before the last UpdateGearCharge, used as the animation start and to see which
    /// boundary a change crossed.
    /// </summary>
    int _beforeCharge = 0;
    /// <summary>
    /// Charge held back at a band boundary: positive after a rise, negative after a drain. It is
    /// added into the next UpdateGearCharge.
    /// </summary>
    int _orverCharge = 0;
    /// <summary>
    /// Set by OnGearReady when the player arms a burst with at least 300 charge; cleared when the
    /// burst starts or is cancelled.
    /// </summary>
    bool _gearReady = false;
    /// <summary>
    /// True while a burst runs: the gauge then only drains and the label shows a percentage.
    /// </summary>
    public bool _gearActive = false;
    /// <summary>
    /// Level at which the current burst started; reset to 0 when the drain empties the gauge.
    /// </summary>
    public int _gearBurst;

    public GameObject MenuColider()
    {
        return _MenuColider;
    }
    public GameObject MenuButton()
    {
        return _MenuButton;
    }
    public GameObject UnitPanelGroup()
    {
        return _UnitPanelGroup;        
    }

    /// <summary>
    /// Restores the sound button from the saved sound_master setting (1 when it was never saved),
    /// resets the gauge and shows the unit panels. It then queues the entry animations 0.3 seconds
    /// apart: monsters first, then at most four units on the same count. With three monsters, they
    /// start at 0, 0.3 and 0.6 seconds and the units at 0.9, 1.2, 1.5 and 1.8.
    /// </summary>
    public void Init(int partyCount, GameObject unitGroup, GameObject monsterGroup)
    {
        int sound = PlayerPrefs.GetInt("sound_master", 1);
        if (sound == 1)
        {
            _SoundButtonOn.SetActive(true);
        }
        else
        {
            _SoundButtonOn.SetActive(false);
        }

        SetGearInit();

        unitGroup.SetActive(true);
        _UnitPanelGroup.SetActive(true);

        int timeLag = 0;
        foreach (GameObject gameObj in SingletonMonoBehaviourFast<BattleView>.Instance.MonsterGroupList())
        {
            Observable.Timer(TimeSpan.FromSeconds(0.3 * timeLag))
                      .Subscribe(x => gameObj.GetComponent<BattleMonster>().SetAnimation()).AddTo(this);
            timeLag ++;
        }
        int breakCountA = 0;
        foreach (GameObject gameObj in SingletonMonoBehaviourFast<BattleView>.Instance.UnitGroupList())
        {
            Observable.Timer(TimeSpan.FromSeconds(0.3 * timeLag))
                      .Subscribe(x => gameObj.GetComponent<BattleUnit>().SetAnimation(true)).AddTo(this);
            timeLag++;
            breakCountA++;
            // Only the first four units in the list get an entry animation.
            if (breakCountA == 4)
            {
                break;
            }
        }
    }
    /// <summary>
    /// Hands control back to BattleView so it moves the next unit.
    /// </summary>
    public void SetItemCountFinish()
    {
        SingletonMonoBehaviourFast<BattleView>.Instance.NextBattleUnitMove();
    }
    /// <summary>
    /// Empties the gauge: charge, level and carry are zeroed, the label shows 0 centred, every
    /// segment's fill is cleared and the level markers are hidden. The burst flags are not touched
    /// here.
    /// </summary>
    public void SetGearInit()
    {
        _gear = 0;
        _gearCharge = 0;
        _beforeCharge = 0;
        _orverCharge = 0;
        _GearNoText.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
        _GearNoText.GetComponent<Text>().text = (_gear).ToString();
        _nowGaugeNo = _GearGaugeNoList[0];
        foreach(GameObject gaugeNo in _GearGaugeNoList)
        {
            gaugeNo.GetComponent<Image>().fillAmount = 0f;
        }
        _GearNo1.SetActive(false);
        _GearNo2.SetActive(false);
        _GearNo3.SetActive(false);
    }
    /// <summary>
    /// One gauge step. Outside a burst it adds 60. During a burst it drains 150 plus 90 for each
    /// BattleView._spCount, so with _spCount 2 the drain is 150 + 90 * 2 = 330.
    /// </summary>
    public void GearTurnUpdate()
    {
        if (_gearActive)
        {
            int gearValue = 150;
            if (0 < SingletonMonoBehaviourFast<BattleView>.Instance._spCount)
            {
                // (int)(150 * 60 / 100f) is 90, the extra drain for each count.
                gearValue += (int)(gearValue * 60 / 100f) * SingletonMonoBehaviourFast<BattleView>.Instance._spCount;
            }
            UpdateGearCharge(-gearValue);
        }
        else
        {
            UpdateGearCharge(60);
        }
    }
    /// <summary>
    /// Applies a charge change, clamped at level boundaries, and animates the current segment from
    /// the old value to the new one. It does not change _gear or the segment, so GearCharge must
    /// run afterwards to pick those from the new charge. The opening checks drop a change of 0, any
    /// rise during a burst, a drain of an empty gauge during a burst, a rise of a full gauge, and
    /// any drain outside a burst.
    /// </summary>
    public void UpdateGearCharge(int addCharge)
    {
        Debug.Log("UpdateGearCharge " + _gearCharge + ":" + addCharge);
        if (addCharge == 0)
        {
            return;
        }
        else if (_gearActive)
        {
            //バースト中はゲージを増やさない
            if (0 < addCharge)
            {
                return;
            }
            //ゲージ消費
            else if(_gearCharge == 0)
            {
                return;
            }
        }
        else if(!_gearActive)
        {
            //ゲージ加算
            if (0 < addCharge)
            {
                //ゲージMAXの場合はゲージを増やさない
                if (_gearCharge == 900)
                {
                    return;
                }
            }
            //ゲージ加算がないなら
            else
            {
                return;
            }
        }
        _beforeCharge = _gearCharge;
        // Any carry left from an earlier boundary is folded into this change and cleared on the
        // next line, so it is applied once.
        int tempAdd = _gearCharge + _orverCharge + addCharge;
        _orverCharge = 0;
        //ゲージ加算
        if (0 < addCharge)
        {
            //ボーナスチャージ分考慮
            if (0 <= _beforeCharge && _beforeCharge < 300 &&
                300 <= tempAdd)
            {
                // A rise that crosses 300 or 600 keeps the part past the boundary in _orverCharge,
                // so GearCharge can feed it back once the level has moved (or the next change takes
                // it along). Example: 250 + 60 stores 300 and keeps 10 in _orverCharge.
                _orverCharge = tempAdd - 300;
                addCharge -= _orverCharge;
                tempAdd = 300;
            }
            else if (300 <= _beforeCharge && _beforeCharge < 600 &&
                     600 <= tempAdd)
            {
                _orverCharge = tempAdd - 600;
                addCharge -= _orverCharge;
                tempAdd = 600;
            }
            else if (600 <= _beforeCharge && _beforeCharge < 900 &&
                     900 <= tempAdd)
            {
                // The top band keeps no carry: a rise past 900 stops at 900 and the excess is
                // dropped, so 880 + 60 stores 900 and _orverCharge stays 0.
                addCharge = tempAdd - 900;
                tempAdd = 900;
            }
        }
        //ゲージ消費
        else
        {
            // A drain never takes the charge below 0. This clamp runs before the boundary checks,
            // so a drain of 330 from 100 stores 0.
            if (tempAdd < 0)
            {
                tempAdd = 0;
            }
            // The upper bounds are inclusive here, so a drain starting exactly at 600 or 300
            // counts as leaving that level. A drain that crosses 600 or 300 stops one below it, the
            // top of the lower level in GearCharge, and keeps the rest in _orverCharge (negative)
            // for GearCharge to feed back. Example: 650 - 150 stores 599 and keeps -99.
            if (600 <= _beforeCharge && _beforeCharge <= 900 &&
                tempAdd < 600)
            {
                _orverCharge = tempAdd - 599;
                addCharge -= _orverCharge;
                tempAdd = 599;
            }
            else if (300 <= _beforeCharge && _beforeCharge <= 600 &&
                tempAdd < 300)
            {
                _orverCharge = tempAdd - 299;
                addCharge -= _orverCharge;
                tempAdd = 299;
            }
            else if (0 <= _beforeCharge && _beforeCharge <= 300 &&
                tempAdd < 0)
            {
                addCharge = _beforeCharge;
                tempAdd = 0;
            }
        }
        _gearCharge = tempAdd;

        // The animation range uses _gear from before this change, so a change that reached a
        // boundary plays on the old segment first. Each band is 300 wide. In band 1, 350 to 410
        // tweens from 50 to 110; in band 0, a rise from 250 that stops at 300 fills the segment to
        // the end.
        int gaugeStart =0;
        int gaugeEnd = 0;
        if (_gear == 0)
        {
            gaugeStart = _beforeCharge;
            gaugeEnd = _gearCharge;
        }
        else if(_gear == 1)
        {
            gaugeStart = _beforeCharge - 300;
            gaugeEnd = _gearCharge - 300;
        }
        else if (_gear == 2)
        {
            gaugeStart = _beforeCharge - 600;
            gaugeEnd = _gearCharge - 600;
        }
        else if (_gear == 3)
        {
            gaugeStart = 900;
            gaugeEnd = _gearCharge - 600;
        }
        // from and to are fractions of one band, so 0 is an empty segment and 1 a full one.
        _nowGaugeNo.GetComponent<uTools.uTweenImage>().from = gaugeStart / 300f;
        _nowGaugeNo.GetComponent<uTools.uTweenImage>().to = gaugeEnd / 300f;
        _nowGaugeNo.GetComponent<uTools.uTweenImage>().ResetToBeginning();
        _nowGaugeNo.GetComponent<uTools.uTweenImage>().Play(true);
    }
    /// <summary>
    /// Derives the level from _gearCharge and updates the display to match: level markers, the
    /// active segment, the fill of higher segments and the label. Outside a burst the label shows
    /// the level, and a level higher than the number on the label plays the charge sound and
    /// effect. During a burst the label shows the charge as a percentage of 900. It also ends a
    /// burst that has drained to 0 and schedules any carried charge.
    /// </summary>
    public void GearCharge()
    {
        Debug.Log("GearCharge : " + _gearCharge);
        if (0 <= _gearCharge && _gearCharge < 300)
        {
            _gear = 0;
            //ゲージ状態変化
            _GearNo1.SetActive(false);
            _GearNo2.SetActive(false);
            _GearNo3.SetActive(false);
            _nowGaugeNo = _GearGaugeNoList[0];
            // Segments above the current band are emptied, so a drain out of a band shows that
            // band cleared.
            _GearGaugeNoList[1].GetComponent<Image>().fillAmount = 0;
            _GearGaugeNoList[2].GetComponent<Image>().fillAmount = 0;
            if (!_gearActive)
            {
                _GearNoText.GetComponent<Text>().text = (_gear).ToString();
            }
            else
            {
                // Percentage of full charge: 450 gives (int)(0.5 * 100) = 50, shown as 50 with a
                // smaller " %" through the rich-text size tag.
                int gearMaxValue = (int)((_gearCharge / 900f) * 100);
                _GearNoText.GetComponent<Text>().text = string.Format("{0}<size=32> %</size>", gearMaxValue);
            }
        }
        else if (300 <= _gearCharge && _gearCharge < 600)
        {
            _gear = 1;
            //ゲージ状態変化
            _GearNo1.SetActive(true);
            _GearNo2.SetActive(false);
            _GearNo3.SetActive(false);
            _nowGaugeNo = _GearGaugeNoList[1];
            _GearGaugeNoList[2].GetComponent<Image>().fillAmount = 0;
            if (!_gearActive)
            {
                // The label still holds the previous level here, so comparing it with the new
                // level detects a rise; the same level or a lower one plays nothing.
                if(int.Parse(_GearNoText.GetComponent<Text>().text) < _gear)
                {
                    SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 221);
                    _GearChargeEffect.GetComponent<SPFX.SPFXInstance>().KickTrigger(_gear);
                }
                _GearNoText.GetComponent<Text>().text = (_gear).ToString();
                // Reaching level 1 turns on the gauge view's alpha tween; OnGearBurst turns it off
                // again.
                _GearGaugeView.GetComponent<uTools.uTweenAlpha>().enabled = true;
            }
            else
            {
                int gearMaxValue = (int)((_gearCharge / 900f) * 100);
                _GearNoText.GetComponent<Text>().text = string.Format("{0}<size=32> %</size>", gearMaxValue);
            }
        }
        else if (600 <= _gearCharge && _gearCharge < 900)
        {
            _gear = 2;
            //ゲージ状態変化
            _GearNo2.SetActive(true);
            _GearNo3.SetActive(false);
            _nowGaugeNo = _GearGaugeNoList[2];
            if (!_gearActive)
            {
                if (int.Parse(_GearNoText.GetComponent<Text>().text) < _gear)
                {
                    SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 221);
                    _GearChargeEffect.GetComponent<SPFX.SPFXInstance>().KickTrigger(_gear);
                }
                _GearNoText.GetComponent<Text>().text = (_gear).ToString();
            }
            else
            {
                int gearMaxValue = (int)((_gearCharge / 900f) * 100);
                _GearNoText.GetComponent<Text>().text = string.Format("{0}<size=32> %</size>", gearMaxValue);
            }
        }
        else if(_gearCharge == 900)
        {
            // Full charge is level 3. Unlike levels 1 and 2, this branch writes the level number
            // whether or not a burst is running.
            _gear = 3;
            //ゲージ状態変化
            if (int.Parse(_GearNoText.GetComponent<Text>().text) < _gear)
            {
                SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 221);
                _GearChargeEffect.GetComponent<SPFX.SPFXInstance>().KickTrigger(_gear);
            }
            _GearNo3.SetActive(true);
            _GearNoText.GetComponent<Text>().text = (_gear).ToString();
        }

        // A burst that has drained to 0 ends here. The flags and the burst level reset, the label
        // goes back to the centred level number, BattleView removes the units' burst effect and
        // the battle music returns.
        if(_gearActive && _gearCharge == 0)
        {
            _gearBurst = 0;
            _gearActive = false;
            _GearNoText.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
            _GearNoText.GetComponent<Text>().text = (_gear).ToString();
            SingletonMonoBehaviourFast<BattleView>.Instance.UnitGearBurstEffectRealse();

            // Event types 3 and 4 use the event track. Otherwise the last wave, where the wave
            // count equals _battleStep + 1, uses the boss track, and any other wave uses the
            // normal one. With 3 waves, _battleStep 2 picks the boss track.
            string bgmName = "CS-BGM-BattleNormal";
            if (Entity.ApiCommonDto.userBattleInfo.view_info.event_type_id == 3 ||
                Entity.ApiCommonDto.userBattleInfo.view_info.event_type_id == 4)
            {
                bgmName = "CS-BGM-BattleEvent";
            }
            else if (Entity.ApiCommonDto.userBattleInfo.battle_wave_info.Count == SingletonMonoBehaviourFast<BattleView>.Instance._battleStep + 1)
            {
                bgmName = "CS-BGM-BattleBoss";
            }
            SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(1, bgmName, 4001);
        }
        // The carry is read and cleared inside the timer, not now, so the value used is whatever
        // is pending when the timer fires. Clearing it before the call matters because
        // UpdateGearCharge adds _orverCharge on its own and would otherwise count it twice.
        if(_orverCharge != 0)
        {
            //消費中も連続ヒットでゲージ加算中なら消費分は0になるので、ゲージ消費を先に
            Observable.Timer(TimeSpan.FromSeconds(0.2))
                      .Subscribe(x => { int orverCharge = _orverCharge; _orverCharge = 0; UpdateGearCharge(orverCharge); }).AddTo(this);
        }
    }
    /// <summary>
    /// true opens the command panel for input: the blocking colliders are hidden, the panel slides
    /// and fades in and the menu button is enabled again. false locks the panel: the colliders
    /// cover it, the unit panels and the screen, and the panel plays its colour tween but stays
    /// active. SetCommondUnActive is the call that hides it.
    /// </summary>
    public void SetCommondActive(bool isActive)
    {
        if (isActive)
        {
            _CommandCollider.SetActive(false);
            _PanelCollider.SetActive(false);
            _ScreenColider.SetActive(false);
            // Under auto battle both auto labels are hidden while the panel is open; locking it
            // shows the On label again.
            if(SingletonMonoBehaviourFast<BattleView>.Instance._autoBattle == true){
                _AutoBattleOnText.GetComponent<Text>().enabled = false;
                _AutoBattleOffText.GetComponent<Text>().enabled = false;
            }
            _CommandGroup.SetActive(isActive);

            _CommandGroup.GetComponent<uTools.uTweenRect>().ResetToBeginning();
            _CommandGroup.GetComponent<uTools.uTweenAlpha>().ResetToBeginning();
            _CommandGroup.GetComponent<uTools.uTweenRect>().Play(true);
            _CommandGroup.GetComponent<uTools.uTweenAlpha>().Play(true);

            if (_MenuButton.GetComponent<Button>().enabled == false)
            {
                _MenuButton.GetComponent<Button>().enabled = true;
            }
        }
        else
        {
            _CommandCollider.SetActive(true);
            _PanelCollider.SetActive(true);
            _ScreenColider.SetActive(true);

            if(SingletonMonoBehaviourFast<BattleView>.Instance._autoBattle == true){
                _AutoBattleOnText.GetComponent<Text>().enabled = true;
                _AutoBattleOffText.GetComponent<Text>().enabled = false;
            }

            _CommandGroup.GetComponent<uTools.uTweenColor>().ResetToBeginning();
            _CommandGroup.GetComponent<uTools.uTweenColor>().Play(true);
        }
    }
    public void SetCommondUnActive()
    {

        _CommandGroup.SetActive(false);
    }

    /// <summary>
    /// Flips BattleView._autoBattle and swaps the paired labels and images. Turning auto battle off
    /// also hides the auto skill and auto SP label groups; turning it on shows them.
    /// </summary>
    public void OnAutoBattleToggle()
    {
        if(SingletonMonoBehaviourFast<BattleView>.Instance._autoBattle == true){
            SingletonMonoBehaviourFast<BattleView>.Instance._autoBattle = false;
            _AutoBattleOnText.GetComponent<Text>().enabled = false;
            _AutoBattleOffText.GetComponent<Text>().enabled = true;
            _AutoSkillTextGroup.SetActive(false);
            _AutoSpTextGroup.SetActive(false);
            _AutoBattleOff.GetComponent<Image>().enabled = false;
            _AutoBattleOn.GetComponent<Image>().enabled = true;

            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }else{
            SingletonMonoBehaviourFast<BattleView>.Instance._autoBattle = true;
            _AutoBattleOffText.GetComponent<Text>().enabled = false;
            _AutoBattleOnText.GetComponent<Text>().enabled = true;
            _AutoSkillTextGroup.SetActive(true);
            _AutoSpTextGroup.SetActive(true);
            _AutoBattleOn.GetComponent<Image>().enabled = false;
            _AutoBattleOff.GetComponent<Image>().enabled = true;

            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
    }
    /// <summary>
    /// Flips BattleView._autoSkill and swaps its label and image pair. Unlike OnAutoActiveSkill, it
    /// has no tutorial check and plays no sound.
    /// </summary>
    public void OnAutoActiveSkillToggle()
    {
        if(SingletonMonoBehaviourFast<BattleView>.Instance._autoSkill == true){
            SingletonMonoBehaviourFast<BattleView>.Instance._autoSkill = false;
            _AutoSkillOnText.GetComponent<Text>().enabled = false;
            _AutoSkillOffText.GetComponent<Text>().enabled = true;
            _AutoSkillOn.GetComponent<Image>().enabled = false;
            _AutoSkillOff.GetComponent<Image>().enabled = true;
        }else{
            SingletonMonoBehaviourFast<BattleView>.Instance._autoSkill = true;
            _AutoSkillOffText.GetComponent<Text>().enabled = false;
            _AutoSkillOnText.GetComponent<Text>().enabled = true;
            _AutoSkillOff.GetComponent<Image>().enabled = false;
            _AutoSkillOn.GetComponent<Image>().enabled = true;
        }
    }
    /// <summary>
    /// Same as OnAutoActiveSkillToggle, for BattleView._autoSp.
    /// </summary>
    public void OnAutoSpSkillToggle()
    {
        if(SingletonMonoBehaviourFast<BattleView>.Instance._autoSp == true){
            SingletonMonoBehaviourFast<BattleView>.Instance._autoSp = false;
            _AutoSpOnText.GetComponent<Text>().enabled = false;
            _AutoSpOffText.GetComponent<Text>().enabled = true;
            _AutoSpOn.GetComponent<Image>().enabled = false;
            _AutoSpOff.GetComponent<Image>().enabled = true;
        }else{
            SingletonMonoBehaviourFast<BattleView>.Instance._autoSp = true;
            _AutoSpOffText.GetComponent<Text>().enabled = false;
            _AutoSpOnText.GetComponent<Text>().enabled = true;
            _AutoSpOff.GetComponent<Image>().enabled = false;
            _AutoSpOn.GetComponent<Image>().enabled = true;
        }
    }

    /// <summary>
    /// Commits the player's turn. It plays the press sound, covers the panel and screen with
    /// colliders, settles the gear state, refreshes the auto labels from the BattleView flags and
    /// plays the button's press tweens.
    /// </summary>
    public void OnAttack()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);
        _CommandCollider.SetActive(true);
        _ScreenColider.SetActive(true);

        // If the burst button is hidden while _gearReady is still set, OnGearBurst has already
        // fired, so the burst becomes active here and records its level. If the button is still
        // showing, the ready state is cancelled instead and the label goes back to the level
        // number.
        if(!_GearBurstButton.activeSelf && _gearReady)
        {
            _gearActive = true;
            _gearReady = false;
            int gearMaxValue = (int)((_gearCharge / 900f) * 100);
            _GearNoText.GetComponent<Text>().text = string.Format("{0}<size=32> %</size>", gearMaxValue);
            _GearNoText.GetComponent<Text>().alignment = TextAnchor.MiddleRight;
            _gearBurst = _gear;
        }
        else if(!_gearActive)
        {
            _gearReady = false;
            _GearBurstButton.SetActive(false);
            _GearNoText.GetComponent<Text>().text = _gear.ToString();
        }
        if (SingletonMonoBehaviourFast<BattleView>.Instance._autoBattle == true)
        {
            _AutoBattleOnText.GetComponent<Text>().enabled = true;
            _AutoBattleOffText.GetComponent<Text>().enabled = false;
            if (SingletonMonoBehaviourFast<BattleView>.Instance._autoSkill == true)
            {
                _AutoSkillOnText.GetComponent<Text>().enabled = true;
                _AutoSkillOffText.GetComponent<Text>().enabled = false;
            }
            else
            {
                _AutoSkillOnText.GetComponent<Text>().enabled = false;
                _AutoSkillOffText.GetComponent<Text>().enabled = true;
            }
            if (SingletonMonoBehaviourFast<BattleView>.Instance._autoSp == true)
            {
                _AutoSpOnText.GetComponent<Text>().enabled = true;
                _AutoSpOffText.GetComponent<Text>().enabled = false;
            }
            else
            {
                _AutoSpOnText.GetComponent<Text>().enabled = false;
                _AutoSpOffText.GetComponent<Text>().enabled = true;
            }
            _AutoSkillTextGroup.SetActive(true);
            _AutoSpTextGroup.SetActive(true);
        }
        else
        {
            _AutoBattleOnText.GetComponent<Text>().enabled = false;
            _AutoBattleOffText.GetComponent<Text>().enabled = false;
            _AutoSkillTextGroup.SetActive(false);
            _AutoSpTextGroup.SetActive(false);
        }
        _AttackButton.GetComponent<uTools.uTweenColor>().ResetToBeginning();
        _AttackButton.GetComponent<uTools.uTweenColor>().Play(true);
        // Two uTweenScale components are expected on the button, taken in their order on the
        // object.
        _AttackButton.GetComponents<uTools.uTweenScale>()[0].ResetToBeginning();
        _AttackButton.GetComponents<uTools.uTweenScale>()[1].ResetToBeginning();
        _AttackButton.GetComponents<uTools.uTweenScale>()[0].Play(true);
        _AttackButton.GetComponents<uTools.uTweenScale>()[1].Play(true);
    }
    /// <summary>
    /// Called when the attack press animation has finished: the panel is locked and BattleView
    /// starts the turn.
    /// </summary>
    public void OnAttackFeedFinish()
    {
        SetCommondActive(false);
        SingletonMonoBehaviourFast<BattleView>.Instance.BattleStart();
    }
    /// <summary>
    /// The first press arms a burst if the charge is at least 300 (level 1): the burst button
    /// appears and the label reads READY?. A second press, while armed and with the button still
    /// showing, disarms it. Nothing happens during a burst, or in the tutorial until
    /// BattleTutorialView allows it.
    /// </summary>
    public void OnGearReady()
    {
         if (Entity.ApiCommonDto.tutorialFlag &&
             !SingletonMonoBehaviourFast<BattleTutorialView>.Instance._isGearReady)
         {
             return;
         }
         if (!_gearActive)
        {
            if (!_gearReady)
            {
                if (300 <= _gearCharge)
                {
                    SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);
                    _gearReady = true;
                    _GearBurstButton.SetActive(true);
                    _GearNoText.GetComponent<Text>().text = "READY?";
                }
            }
            else
            {
                //今すぐバーストは単発なので外す
                if (_GearBurstButton.activeSelf)
                {
                    SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);
                    _gearReady = false;
                    _GearBurstButton.SetActive(false);
                    _GearNoText.GetComponent<Text>().text = _gear.ToString();
                }
            }
        }
    }

    //buttonのOn/Offにしか使わない
    public void OnGearBurst()
    {
        //チュートリアル中のみバースト魔法バーン許可
        if (Entity.ApiCommonDto.tutorialFlag &&
            !SingletonMonoBehaviourFast<BattleTutorialView>.Instance._isGearBurst)
        {
            return;
        }
        // Starts only the burst visuals. The gauge stops pulsing and flashes, the button hides,
        // the effects start with GearBurstEffectFinish hooked to their end, the burst music plays
        // and one unit speaks. _gearActive stays false and _gearReady stays true until OnAttack
        // commits the burst.
        if (!_gearActive && _gearReady)
        {
            SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 220);
            _GearGaugeView.GetComponent<uTools.uTweenAlpha>().enabled = false;

            _GearGaugeView.GetComponent<uTools.uTweenColor>().ResetToBeginning();
            _GearGaugeView.GetComponent<uTools.uTweenColor>().Play(true);

            _GearBurstButton.SetActive(false);
           SPFX.SPFXInstance instance = _GearBurstEffect.GetComponent<SPFX.SPFXInstance>();
            // GearBurstEffectFinish removes this handler again when the effect stops.
            instance.StoppedEvent += GearBurstEffectFinish;
                _GearBurstEffect.GetComponent<SPFX.SPFXInstance>().enabled = true;
            _GearBurstBg.GetComponent<SPFX.SPFXInstance>().enabled = true;
            SingletonMonoBehaviourFast<BattleView>.Instance.UnitGearBurstEffect();

            int gearMaxValue = (int)((_gearCharge / 900f) * 100);
            _GearNoText.GetComponent<Text>().text = string.Format("{0}<size=32> %</size>", gearMaxValue);

            SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(1, "CS-BGM-Battle", 4011);
            // Only the first unit in list order with Hp above 0 plays its voice; the loop stops
            // there.
            foreach (GameObject unitObj in SingletonMonoBehaviourFast<BattleView>.Instance.UnitGroupList())
            {
                if (0 < unitObj.GetComponent<BattleUnit>().statusInfo.Hp)
                {
                    SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(4, "CS-SE-UnitBattle" + unitObj.GetComponent<BattleUnit>().statusInfo.unitId, 23);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Auto-battle path. At exactly 900 it starts and commits a burst in one call, with the same
    /// effects, music and voice as OnGearBurst plus the state changes OnAttack would make, and
    /// returns true. Below 900 it changes nothing and returns false. It leaves the gauge view's
    /// alpha and colour tweens as they are.
    /// </summary>
    public bool OnAutoGearBurst()
    {
        bool isBurst = false;
        if (_gearCharge == 900)
        {
            SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 220);
            isBurst = true;
            _GearBurstButton.SetActive(false);
            SPFX.SPFXInstance instance = _GearBurstEffect.GetComponent<SPFX.SPFXInstance>();
            instance.StoppedEvent += GearBurstEffectFinish;
            _GearBurstEffect.GetComponent<SPFX.SPFXInstance>().enabled = true;
            _GearBurstBg.GetComponent<SPFX.SPFXInstance>().enabled = true;
            SingletonMonoBehaviourFast<BattleView>.Instance.UnitGearBurstEffect();

            SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(1, "CS-BGM-Battle", 4011);
            foreach (GameObject unitObj in SingletonMonoBehaviourFast<BattleView>.Instance.UnitGroupList())
            {
                if (0 < unitObj.GetComponent<BattleUnit>().statusInfo.Hp)
                {
                    SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(4, "CS-SE-UnitBattle" + unitObj.GetComponent<BattleUnit>().statusInfo.unitId, 23);
                    break;
                }
            }
            _gearActive = true;
            _gearReady = false;
            int gearMaxValue = (int)((_gearCharge / 900f) * 100);
            _GearNoText.GetComponent<Text>().text = string.Format("{0}<size=32> %</size>", gearMaxValue);
            _gearBurst = _gear;
            _GearNoText.GetComponent<Text>().alignment = TextAnchor.MiddleRight;
        }
        return isBurst;
    }


    //ギアバーストエフェクト終了
    void GearBurstEffectFinish(GameObject spfxObject)
    {
        // Runs when the burst effect stops. It unhooks itself so the next burst's subscription
        // does not stack, and switches the effect off. The background effect stays on until
        // OutGearBurstBg is called.
        SPFX.SPFXInstance instance = _GearBurstEffect.GetComponent<SPFX.SPFXInstance>();
        instance.StoppedEvent -= GearBurstEffectFinish;
        _GearBurstEffect.GetComponent<SPFX.SPFXInstance>().enabled = false;
    }

    public void OutGearBurstBg()
    {
        _GearBurstBg.GetComponent<SPFX.SPFXInstance>().enabled = false;
    }

    /// <summary>
    /// Brings the auto icons in line with the stored auto battle flag, with no sound and no
    /// tutorial check.
    /// </summary>
    public void OnFirstAutoSetting()
    {
        if (SingletonMonoBehaviourFast<BattleView>.Instance._autoBattle == true)
        {
            AutoActive();
        }
        else
        {
            AutoUnActive();
        }
    }
    /// <summary>
    /// Button handler. It is ignored in the tutorial; otherwise it plays the press sound and sets
    /// auto battle on or off with matching icons.
    /// </summary>
    public void OnAutoBattle(bool isActive)
    {
        if (Entity.ApiCommonDto.tutorialFlag)
        {
            return;
        }
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);
        if (isActive)
        {
            SingletonMonoBehaviourFast<BattleView>.Instance._autoBattle = true;
            AutoActive();
        }
        else
        {
            SingletonMonoBehaviourFast<BattleView>.Instance._autoBattle = false;
            AutoUnActive();
        }
    }
    /// <summary>
    /// Same as OnAutoBattle without the tutorial check or the sound, for setting the mode from
    /// code.
    /// </summary>
    public void SetAutoBattle(bool isActive)
    {
        if (isActive)
        {
            SingletonMonoBehaviourFast<BattleView>.Instance._autoBattle = true;
            AutoActive();
        }
        else
        {
            SingletonMonoBehaviourFast<BattleView>.Instance._autoBattle = false;
            AutoUnActive();
        }
    }

    /// <summary>
    /// Turning auto skill on also turns auto battle on and refreshes all icons through AutoActive.
    /// Turning it off only clears the flag and swaps the skill icon, leaving auto battle as it is.
    /// </summary>
    public void OnAutoActiveSkill(bool isActive)
    {
        if (Entity.ApiCommonDto.tutorialFlag)
        {
            return;
        }
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);
        if (isActive)
        {
            SingletonMonoBehaviourFast<BattleView>.Instance._autoBattle = true;
            SingletonMonoBehaviourFast<BattleView>.Instance._autoSkill = true;
            AutoActive();
        }
        else
        {
            SingletonMonoBehaviourFast<BattleView>.Instance._autoSkill = false;
            _AutoSkillOn.GetComponent<Image>().enabled = false;
            _AutoSkillOff.GetComponent<Image>().enabled = true;
        }
    }
    /// <summary>
    /// Same as OnAutoActiveSkill, for the SP flag and its icons.
    /// </summary>
    public void OnAutoSpSkill(bool isActive)
    {
        if (Entity.ApiCommonDto.tutorialFlag)
        {
            return;
        }
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);
        if (isActive)
        {
            SingletonMonoBehaviourFast<BattleView>.Instance._autoBattle = true;
            SingletonMonoBehaviourFast<BattleView>.Instance._autoSp = true;
            AutoActive();
        }
        else
        {
            SingletonMonoBehaviourFast<BattleView>.Instance._autoSp = false;

            _AutoSpOn.GetComponent<Image>().enabled = false;
            _AutoSpOff.GetComponent<Image>().enabled = true;
        }
    }

    /// <summary>
    /// Shows the auto battle icon as on, and the skill and SP icons each by its own flag.
    /// </summary>
    void AutoActive()
    {
        //自動操縦がオンになったらスリープオフ
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        _AutoBattleOff.GetComponent<Image>().enabled = false;
        _AutoBattleOn.GetComponent<Image>().enabled = true;
        if (SingletonMonoBehaviourFast<BattleView>.Instance._autoSkill)
        {
            _AutoSkillOff.GetComponent<Image>().enabled = false;
            _AutoSkillOn.GetComponent<Image>().enabled = true;
        }
        else
        {
            _AutoSkillOn.GetComponent<Image>().enabled = false;
            _AutoSkillOff.GetComponent<Image>().enabled = true;
        }
        if (SingletonMonoBehaviourFast<BattleView>.Instance._autoSp)
        {
            _AutoSpOff.GetComponent<Image>().enabled = false;
            _AutoSpOn.GetComponent<Image>().enabled = true;
        }
        else
        {
            _AutoSpOn.GetComponent<Image>().enabled = false;
            _AutoSpOff.GetComponent<Image>().enabled = true;
        }
    }
    /// <summary>
    /// Shows all three icons as off. The skill and SP flags are not changed, so a later AutoActive
    /// restores their icons.
    /// </summary>
    void AutoUnActive()
    {
        //自動操縦がオフになったらスリープオン
        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        _AutoBattleOn.GetComponent<Image>().enabled = false;
        _AutoBattleOff.GetComponent<Image>().enabled = true;
        _AutoSkillOn.GetComponent<Image>().enabled = false;
        _AutoSkillOff.GetComponent<Image>().enabled = true;
        _AutoSpOn.GetComponent<Image>().enabled = false;
        _AutoSpOff.GetComponent<Image>().enabled = true;
    }
    /// <summary>
    /// Toggles the pause menu, depending on whether the menu collider is showing. Opening moves the
    /// battle effect to its pause position, turns off the battle camera, shows and initialises the
    /// menu, plays the first menu button tween and sets Time.timeScale to 0. Closing plays the
    /// second tween, sets timeScale back to 1, turns the camera on, asks BattleMenuView to close if
    /// an instance exists and moves the effect back. Blocked in the tutorial.
    /// </summary>
    public void OnMenu()
    {
        if (Entity.ApiCommonDto.tutorialFlag)
        {
            return;
        }

        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);
        if (!_MenuColider.activeSelf)
        {
            _BattleEffect.transform.localPosition = BattleConstants.BATTLE_EFFECT_PAUSE;
            _BattleCamera.SetActive(false);
            _MenuColider.SetActive(true);
            _BattleMenuView.SetActive(true);
            _BattleMenuView.GetComponent<BattleMenuView>().Init();
            _MenuButton.GetComponents<uTools.uTweenPosition>()[0].ResetToBeginning();
            _MenuButton.GetComponents<uTools.uTweenPosition>()[0].Play(true);
            Time.timeScale = 0f;
        }
        else
        {
            _MenuButton.GetComponents<uTools.uTweenPosition>()[1].ResetToBeginning();
            _MenuButton.GetComponents<uTools.uTweenPosition>()[1].Play(true);
            Time.timeScale = 1f;

            _MenuColider.SetActive(false);
            _BattleCamera.SetActive(true);
            if(SingletonMonoBehaviourFast<BattleMenuView>.Instance != null)
            {
                SingletonMonoBehaviourFast<BattleMenuView>.Instance.OnClose();
            }
            _BattleEffect.transform.localPosition = BattleConstants.BATTLE_EFFECT;
        }
    }

    /// <summary>
    /// The closing half of OnMenu, without the tutorial check or the sound.
    /// </summary>
    public void MenuClose()
    {
        _MenuButton.GetComponents<uTools.uTweenPosition>()[1].ResetToBeginning();
        _MenuButton.GetComponents<uTools.uTweenPosition>()[1].Play(true);
        Time.timeScale = 1f;

        _MenuColider.SetActive(false);
        _BattleCamera.SetActive(true);
        if (SingletonMonoBehaviourFast<BattleMenuView>.Instance != null)
        {
            SingletonMonoBehaviourFast<BattleMenuView>.Instance.OnClose();
        }
        _BattleEffect.transform.localPosition = BattleConstants.BATTLE_EFFECT;
    }

    //サウンドMENU
    public void OnSound()
    {
        // Flips the sound button and mutes or unmutes through ChangeVolume(0, 0 or 1), then saves
        // sound_master so Init shows the same state in the next battle.
        int sound = 0;
        if (_SoundButtonOn.activeSelf)
        {
            _SoundButtonOn.SetActive(false);
        }
        else
        {
            sound = 1;
            _SoundButtonOn.SetActive(true);
        }
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.ChangeVolume(0, sound);
        PlayerPrefs.SetInt("sound_master", sound);
        PlayerPrefs.Save();
    }
    //リタイア画面
    public void OnRetire()
    {
        // Replaces the menu with the retire confirmation.
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);
        _BattleMenuView.SetActive(false);
        _BattleRetireView.SetActive(true);
    }
    //戦闘画面に戻る
    public void OnRetireCancel()
    {
        // Shows the menu again; the retire view is not hidden here.
        _BattleMenuView.SetActive(true);
    }
    //初期値に戻った時に設定ウィンドウ開く
    public void OnParamater()
    {
        // Shows the menu view again and runs its Init.
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);
        _BattleMenuView.SetActive(true);
        _BattleMenuView.GetComponent<BattleMenuView>().Init();
    }
    //リタイア確認で閉じる
    public void PopupCancel()
    {
        // Plays the press sound and changes nothing else.
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);
    }
    //リタイアしてホームへ
    public void BackToHomeScene()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);
        // The target scene is set in the static field before NextView. timeScale goes back to 1
        // because an open menu had paused it at 0.
        NextSceneManager._nextSceneName = "SCENE_HOME";
        SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
        Time.timeScale = 1f;
    }




    /// <summary>
    /// True while the menu view object itself is active.
    /// </summary>
    public bool isMenuActive()
    {
        return _BattleMenuView.activeSelf;
    }
}
