/*
 * Plays, stops, pauses and sets the volume of the game's audio through a fixed set of CRI Atom
 * sources: one each for BGM, system SE, battle, skill, story and adult sound, plus a pool of
 * twelve voice sources. SetCriWare must run first, because it adds those sources to this object,
 * registers the three built-in cue sheets and applies the saved volumes or mute from PlayerPrefs.
 * Callers pick a source with a PlayType integer, which GetCriAtomSource resolves, and voice
 * sources are matched by the cue sheet they last used. A BGM request whose sheet is still loading,
 * or that arrives before Start sets soundManager, is stored in _bgmPlayCueInfo and retried by
 * Update every frame until it plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using CRIWARE;

namespace Manager
{
    public partial class CriSoundManager : SingletonMonoBehaviourFast<CriSoundManager>
    {
        [SerializeField]
        private GameObject _criWare;

        /// <summary>
        /// Callers pass these values as plain ints, so the numbers must stay in step with the
        /// comparisons in PlayCue, Stop, ChangeVolume, GetVolume and GetCriAtomSource.
        /// </summary>
        public enum PlayType
        {
            /// <summary>
            /// No source is mapped to ALL, so PlayCue and Stop do nothing with it, while
            /// ChangeVolume and GetVolume treat it as all channels.
            /// </summary>
            ALL = 0,
            BGM = 1,
            SE = 2,
            BATTLE = 3,
            VOICE = 4,
            SKILL = 5,
            Story = 6,
            Adult = 7,
        }

        /// <summary>
        /// Start sets this to the instance and OnDestroy clears it. PlayCue, Stop and Update treat
        /// a null value as meaning the manager is not ready yet.
        /// </summary>
        public CriSoundManager soundManager;
        /// <summary>
        /// Set to true only at the end of SetCriWare, after every source exists and its volume has
        /// been applied.
        /// </summary>
        public bool Initialize = false;
        /// <summary>
        /// When false, voice, story and adult cues are skipped while the active scene is
        /// SCENE_STORY.
        /// </summary>
        public bool StoryVoice = true;

        /// <summary>
        /// Size of the voice pool that SetCriWare creates, and the bound GetCriAtomSource uses when
        /// it recycles voice sources.
        /// </summary>
        private const int maxVoicePlayCount = 12;
        private const float _maxVolume = 1.0f;

        private int _cueId = 0;

        private CriAtomSource atomSourceBgm;
        private CriAtomSource atomSourceSystem;
        private CriAtomSource atomSourceBattle;
        private CriAtomSource atomSourceSkill;
        private CriAtomSource atomSourceStory;
        private CriAtomSource atomSourceAdult;
        /// <summary>
        /// Voice sources are found by their cueSheet: an empty cueSheet marks a free source, which
        /// GetCriAtomSource can reuse.
        /// </summary>
        public List<CriAtomSource> atomSourceVoiceList;

        /// <summary>
        /// Pending BGM request that Update retries. PlayCue clears it on entry and sets it again
        /// only if the sheet is still loading.
        /// </summary>
        private BgmPlayInfo _bgmPlayCueInfo;
        /// <summary>
        /// Sheet and cue of the last BGM that PlayCue actually started.
        /// </summary>
        private BgmPlayInfo _bgmPlayInfo;
        private class BgmPlayInfo
        {
            public string sheetName = null;
            public int cueId;
        }

        private void Start()
        {
            DontDestroyOnLoad(gameObject);
            soundManager = this;

        }

        private void Update()
        {
            // PlayCue clears the reservation at its start, so each frame either plays the BGM or
            // stores the reservation again.
            if (soundManager != null && _bgmPlayCueInfo != null)
            {
                // 予約されているBGMの再生を試みる
                PlayCue((int)PlayType.BGM, _bgmPlayCueInfo.sheetName, _bgmPlayCueInfo.cueId);
            }
        }

        private void  OnDestroy()
    {

            // Clears the reference only if it points to this instance.
            if (soundManager == this)
                soundManager = null;

    }

    // フォーカス判定（今回の停止を使用）
    // フォーカスを当てたときにフラグをもとに、サウンドを再生
    void OnApplicationPause(bool pauseStatus)
    {

            // Resuming or pausing leaves atomSourceSystem alone, so system SE is not touched by
            // this handler.
            if (!pauseStatus)
            {
                foreach (var source in atomSourceVoiceList)
                {
                    source.Pause(false);
                }
                atomSourceBattle.Pause(false);
                atomSourceSkill.Pause(false);
                atomSourceStory.Pause(false);
                atomSourceAdult.Pause(false);
                atomSourceBgm.Pause(false);


            }
            else
            {
                atomSourceBgm.Pause(true);
                atomSourceBattle.Pause(true);
                atomSourceSkill.Pause(true);
                atomSourceStory.Pause(true);
                atomSourceAdult.Pause(true);
                foreach (var source in atomSourceVoiceList)
                {
                    source.Pause(true);
                }
            }

        }

        /// <summary>
        /// Must run before any play, stop or volume call, because those calls use the sources
        /// created here.
        /// </summary>
        public void SetCriWare(GameObject criObject)
        {
            _criWare = criObject;

            // BGMサウンドを登録
            atomSourceBgm = gameObject.AddComponent<CriAtomSource>();
            // BGM and system SE have fixed sheets. The other sources get their cueSheet when
            // PlayCue plays on them.
            atomSourceBgm.cueSheet = "CS-BGM-Base";
            RegisterCueSheet("CS-BGM-Base");

            // SE（システム）サウンドを登録
            atomSourceSystem = gameObject.AddComponent<CriAtomSource>();
            atomSourceSystem.cueSheet = "CS-SE-System";
            RegisterCueSheet("CS-SE-System");

            // SE（その他）サウンドを登録
            RegisterCueSheet("CS-SE-Other");

            // バトル中のサウンドを登録
            atomSourceBattle = gameObject.AddComponent<CriAtomSource>();
            // These cueName values are only labels. PlayCue sets both the sheet and the cue name
            // before each play.
            atomSourceBattle.cueName = "atomSourceBattle";

            // スキルムービーのサウンドを登録
            atomSourceSkill = gameObject.AddComponent<CriAtomSource>();
            atomSourceSkill.cueName = "atomSourceSkill";

            // ストーリー用
            atomSourceStory = gameObject.AddComponent<CriAtomSource>();
            atomSourceStory.cueName = "atomSourceStory";

            // アダルトムービー用
            atomSourceAdult = gameObject.AddComponent<CriAtomSource>();
            atomSourceAdult.cueName = "atomSourceAdult";

            // ボイス用
            for (int i = 0; i < maxVoicePlayCount; ++i)
            {
                // Fills the voice pool with maxVoicePlayCount sources on this same object.
                atomSourceVoiceList.Add(gameObject.AddComponent<CriAtomSource>());
            }
            foreach (var source in atomSourceVoiceList)
            {
                source.cueName = "atomSourceVoice";
            }


            // A sound_master value of 1, which is also the default when the key is missing, means
            // unmuted. Any other value mutes every source.
            int soundMaster = PlayerPrefs.GetInt("sound_master", 1);
            if (soundMaster == 1)
            {//ミュートを解除している時のみ

                // 各サウンドのボリュームを設定
                float soundBgm = PlayerPrefs.GetFloat("sound_bgm", -1.0f);
                // A missing key returns -1, which falls outside 0 to 1, so the default of 0.7 is
                // used. A stored value of 0.5 gives a volume of 0.5 × 1.0 = 0.5.
                if (0.0f <= soundBgm && soundBgm <= 1.0f)
                {
                    atomSourceBgm.volume = soundBgm * _maxVolume;
                }
                else
                {

                    atomSourceBgm.volume = 0.7f;
                }


                // The SE setting drives three sources: system, battle and skill.
                float soundSystem = PlayerPrefs.GetFloat("sound_system", -1.0f);
                if (0.0f <= soundSystem && soundSystem <= 1.0f)
                {
                    atomSourceSystem.volume = soundSystem * _maxVolume;
                    atomSourceBattle.volume = soundSystem * _maxVolume;
                    atomSourceSkill.volume = soundSystem * _maxVolume;
                }
                else
                {
                    atomSourceSystem.volume = 0.7f;
                    atomSourceBattle.volume = 0.7f;
                    atomSourceSkill.volume = 0.7f;
                }

                // The voice setting drives the story source, the adult source and the whole voice
                // pool.
                float soundVoice = PlayerPrefs.GetFloat("sound_voice", -1.0f);
                if (0.0f <= soundVoice && soundVoice <= 1.0f)
                {
                    atomSourceStory.volume = soundVoice * _maxVolume;
                    atomSourceAdult.volume = soundVoice * _maxVolume;
                    foreach (var source in atomSourceVoiceList)
                    {
                        source.volume = soundVoice * _maxVolume;
                    }
                }
                else
                {
                    atomSourceStory.volume = 0.7f;
                    atomSourceAdult.volume = 0.7f;
                    foreach (var source in atomSourceVoiceList)
                    {
                        source.volume = 0.7f;
                    }
                }
            }
            else
            {
                // ミュートにしている時
                atomSourceBgm.volume = 0.0f;
                atomSourceSystem.volume = 0.0f;
                atomSourceBattle.volume = 0.0f;
                atomSourceSkill.volume = 0.0f;
                atomSourceStory.volume = 0.0f;
                atomSourceAdult.volume = 0.0f;
                foreach (var source in atomSourceVoiceList)
                {
                    source.volume = 0.0f;
                }
            }

            Initialize = true;

        }

        /// <summary>
        /// Starts cueId from cueSheetName on the source chosen by playType. Nothing plays if the
        /// sheet is not registered, and a loading sheet only reserves BGM.
        /// </summary>
        public void PlayCue(int playType, string cueSheetName, int cueId)
        {
            _bgmPlayCueInfo = null;

            if (soundManager != null)
            {
                CriAtomCueSheet sheet = null;

                if (playType == (int)PlayType.BGM)
                {
                    // 登録できているかチェック
                    bool flag = true;
                    // If the same sheet and cue are already active and playing, flag stays false,
                    // so the running BGM is not restarted. A Stop call clears cueName, which lets
                    // the next request start the cue again.
                    if (atomSourceBgm.cueSheet == cueSheetName && atomSourceBgm.cueName == cueId.ToString())
                    {
                        // 再生終了か停止中ならtrue
                        if (atomSourceBgm.status == CriAtomSource.Status.PlayEnd || atomSourceBgm.status == CriAtomSource.Status.Stop)
                        {
                            flag = true;
                        }
                        else
                        {
                            flag = false;
                        }
                    }


                    if (flag)
                    {
                        atomSourceBgm.cueSheet = cueSheetName;

                        sheet = CriAtom.GetCueSheet(cueSheetName);
                        // If the sheet is not registered, nothing plays and no reservation is
                        // made.
                        if (sheet != null)
                        {
                            if (!sheet.IsLoading)
                            {
                                // The current BGM is stopped first, so only one BGM plays at a
                                // time.
                                atomSourceBgm.Stop();
                                atomSourceBgm.cueName = cueId.ToString();
                                atomSourceBgm.Play(cueId);

                                // 最後にならしたBGMを記録しておく
                                _bgmPlayInfo = new BgmPlayInfo();
                                _bgmPlayInfo.sheetName = cueSheetName;
                                _bgmPlayInfo.cueId = cueId;

                            }
                            else
                            {
                                // 多重再生しないように音を止めておく
                                Stop((int)PlayType.BGM, false);

                                // BGMの再生予約を行う
                                _bgmPlayCueInfo = new BgmPlayInfo();
                                _bgmPlayCueInfo.sheetName = cueSheetName;
                                _bgmPlayCueInfo.cueId = cueId;
                            }
                        }
                    }
                }
                else
                {
                    if (SceneManager.GetActiveScene().name == "SCENE_STORY")
                    {
                        // In the story scene, the StoryVoice flag gates voice, story and adult
                        // playback. SE and battle sounds always pass.
                        if (playType == (int)PlayType.VOICE || playType == (int)PlayType.Story || playType == (int)PlayType.Adult)
                        {
                            if (!StoryVoice)
                            {
                                return;
                            }
                        }
                    }
                    else if (SceneManager.GetActiveScene().name == "SCENE_BATTLE")
                    {
                        // Once the battle has been retired, no non-BGM sound plays in the battle
                        // scene.
                        if (BattleSceneManager.Instance.isRetire)
                            return;
                    }

                    // For VOICE this may claim or recycle a pool source. For ALL it returns null,
                    // so nothing plays.
                    CriAtomSource source = GetCriAtomSource(playType, cueSheetName);
                    sheet = CriAtom.GetCueSheet(cueSheetName);

                    if (sheet != null && source != null)
                    {
                        // Non-BGM cues on a sheet that is still loading are dropped, not reserved.
                        if (!sheet.IsLoading)
                        {

                            // In the gacha and home scenes, a sound already playing on the source
                            // is stopped before the new cue starts.
                            if (((SceneManager.GetActiveScene().name == "SCENE_GACHA")
                         || (SceneManager.GetActiveScene().name == "SCENE_HOME"))
                             && source.status == CriAtomSource.Status.Playing)
                            {
                                source.Stop();
                            }

                            source.cueSheet = cueSheetName;
                            source.cueName = cueId.ToString();
                            source.Play(cueId);
                        }
                    }
                }

            }
            else
            {
                // Before Start has run, BGM requests are reserved for Update. Other types are
                // dropped.
                if (playType == (int)PlayType.BGM)
                {
                    // BGMの再生予約を行う
                    _bgmPlayCueInfo = new BgmPlayInfo();
                    _bgmPlayCueInfo.sheetName = cueSheetName;
                    _bgmPlayCueInfo.cueId = cueId;
                }
            }
        }

        /// <summary>
        /// Clears cueName before stopping. Without isForce it acts only on a source whose status is
        /// Playing. VOICE sources are found by cueSheetName, so the sheet name should be passed.
        /// </summary>
        public void Stop(int playType, bool isForce = false, string cueSheetName = "")
        {
            CriAtomSource source = GetCriAtomSource(playType, cueSheetName);
            if (soundManager != null && source != null)
            {
                if (isForce)
                {
                    source.cueName = string.Empty;
                    source.Stop();
                }
                else if (source.status == CriAtomSource.Status.Playing)
                {
                    source.cueName = string.Empty;
                    source.Stop();
                }
            }
        }

        public void Pause(int playType, bool isPlay, string cueSheetName="")
        {

            CriAtomSource source = GetCriAtomSource(playType, cueSheetName);
            if (source != null)
            {
                // The flag goes straight to CriAtomSource.Pause, where true pauses and false
                // resumes, as OnApplicationPause uses it.
                source.Pause(isPlay);

            }

        }

        //キューシートの準備が出来ているか
        //ボイスの事前読み込みに使用する
        public bool IsReady(string cueSheetName)
        {
            // Returns false both for an unregistered sheet and for one that is still loading.
            bool bIsReady = false;

            CriAtomCueSheet sheet = CriAtom.GetCueSheet(cueSheetName);
            if (sheet != null)
            {
                if (!sheet.IsLoading)
                {
                    bIsReady = true;
                }
                else
                {
                    bIsReady = false;
                }
            }

            return bIsReady;
        }

        ///キューシートだけAddされているか
        ///ボイスの事前読み込みに使用する
        public bool IsCueSheet(string cueSheetName)
        {
            bool bIsReady = false;

            CriAtomCueSheet sheet = CriAtom.GetCueSheet(cueSheetName);
            if (sheet != null)
            {
                bIsReady = true;
            }

            return bIsReady;
        }

        /// <summary>
        /// Sheets that are already registered are left unchanged, so calling this again with new
        /// paths does not replace them.
        /// </summary>
        public void RegisterCueSheet(string sheetName)
        {
            string acbFile = string.Empty;
            string awbFile = string.Empty;

            // These three sheets are read from fixed relative paths under Android/. All other
            // sheets come from the download area.
            if (sheetName == "CS-BGM-Base" || sheetName == "CS-SE-System" || sheetName == "CS-SE-Other")
            {//最初から使う音(これはAndroidのStrimingAssetsから)
                acbFile = "Android/" + sheetName + ".acb";
                awbFile = "Android/" + sheetName + ".awb";
            }
            else
            {//その他のサウンドはreadWriteにダウンロードして格納してある
                // The path is built from the Sound file type, the sheet name, the extension and
                // the platform id as a subfolder.
                acbFile = Manager.EnvironmentManager.AppLocalPath(((int)FileType.Sound), sheetName, ".acb", Manager.EnvironmentManager.PlatformId().ToString());
                awbFile = Manager.EnvironmentManager.AppLocalPath(((int)FileType.Sound), sheetName, ".awb", Manager.EnvironmentManager.PlatformId().ToString());
            }

            CriAtomCueSheet sheet = CriAtom.GetCueSheet(sheetName);
            if (sheet == null)
            {
                CriAtom.AddCueSheet(sheetName, acbFile, awbFile);
            }
        }

        public void RegisterCueSheetList(List<Entity.ContentsEntity.SoundInfo> soundList)
        {
            string sheetName = string.Empty;
            string acbFile = string.Empty;
            string awbFile = string.Empty;

            if (soundList != null)
            {
                foreach (var s in soundList)
                {
                    sheetName = s.sheet_name;
                    // The entry's acb and awb paths are appended to the download root. Sheets that
                    // are already registered are skipped.
                    acbFile = Helper.StreamingAssetsHelper.GetDownloadPath() + s.acb_path;
                    awbFile = Helper.StreamingAssetsHelper.GetDownloadPath() + s.awb_path;

                    CriAtomCueSheet sheet = CriAtom.GetCueSheet(sheetName);
                    if (sheet == null)
                    {
                        CriAtom.AddCueSheet(sheetName, acbFile, awbFile);
                    }
                }
            }
        }

        /// <summary>
        /// Coroutine that checks once per frame until the sheet is registered and loaded, then
        /// plays it as BGM through PlayCue.
        /// </summary>
        public IEnumerator BGMRegistToPlay(string cueSheet,int cueId)
        {
            CriAtomSource source = GetCriAtomSource((int)PlayType.BGM, cueSheet);
            // The BGM source is null only before SetCriWare. In that case the cue id is logged.
            if (cueSheet != null && source != null)
            {
                while (!Instance.IsReady(cueSheet))
                {
                    yield return Instance.IsReady(cueSheet);
                }
                PlayCue((int)CriSoundManager.PlayType.BGM, cueSheet, cueId);
            }
            else
            {
                Debug.Log("CueSheetが未登録じぇけ\n登録お願いでごわす:" + cueId);
            }
        }

        public void RemoveCueSheet(string sheetName)
        {
            CriAtomCueSheet sheet = CriAtom.GetCueSheet(sheetName);
            if (sheet != null)
            {
                CriAtom.RemoveCueSheet(sheet.name);
            }
        }

        /// <summary>
        /// Each voice source bound to a removed sheet has its cue sheet and cue name cleared, so
        /// GetCriAtomSource treats it as free again.
        /// </summary>
        public void RemoveCueSheetList(List<Entity.ContentsEntity.SoundInfo> soundList)
        {
            foreach (var s in soundList)
            {
                CriAtom.RemoveCueSheet(s.sheet_name);

                foreach (var source in atomSourceVoiceList)
                {
                    if (source.cueSheet == s.sheet_name)
                    {
                        source.cueSheet = string.Empty;
                        source.cueName = string.Empty;
                    }
                }
            }
        }

        public void ChangeVolume(int playType, float volume)
        {
            if (playType == (int)PlayType.ALL)
            {
                // A volume of 1 or more restores the saved per-channel volumes, with 0.7 as the
                // default for any missing key. Any lower value sets every source to that value.
                if (1.0f <= volume)
                {
                    // 通常時の音量設定へ
                    float seVolume = PlayerPrefs.GetFloat("sound_system", 0.7f);
                    float voiceVolume = PlayerPrefs.GetFloat("sound_voice", 0.7f);
                    float bgmVolume = PlayerPrefs.GetFloat("sound_bgm", 0.7f);

                    atomSourceBgm.volume = bgmVolume;
                    atomSourceSystem.volume = seVolume;
                    atomSourceBattle.volume = seVolume;
                    atomSourceSkill.volume = seVolume;
                    atomSourceStory.volume = voiceVolume;
                    atomSourceAdult.volume = voiceVolume;
                    foreach (var source in atomSourceVoiceList)
                    {
                        source.volume = voiceVolume;
                    }

                }
                else
                {
                    atomSourceBgm.volume = volume;
                    atomSourceSystem.volume = volume;
                    atomSourceBattle.volume = volume;
                    atomSourceSkill.volume = volume;
                    atomSourceStory.volume = volume;
                    atomSourceAdult.volume = volume;
                    foreach (var source in atomSourceVoiceList)
                    {
                        source.volume = volume;
                    }
                }
            }
            else if (playType == (int)PlayType.BGM)
            {
                // BATTLE, SKILL, Story and Adult have no branch of their own. Their sources change
                // only through SE, VOICE or ALL.
                atomSourceBgm.volume = volume;
            }
            else if (playType == (int)PlayType.SE)
            {
                atomSourceSystem.volume = volume;
                atomSourceBattle.volume = volume;
                atomSourceSkill.volume = volume;
            }
            else if (playType == (int)PlayType.VOICE)
            {
                atomSourceStory.volume = volume;
                atomSourceAdult.volume = volume;
                foreach (var source in atomSourceVoiceList)
                {
                    source.volume = volume;
                }
            }
        }

        /// <summary>
        /// Returns 1.0 for any type without a branch, and also for VOICE when the pool is empty.
        /// </summary>
        public float GetVolume(int playType)
        {
            float volelgth = 1.0f;
            if (playType == (int)PlayType.ALL)
            {
                // ALL reports the BGM source's volume.
                volelgth = atomSourceBgm.volume;
            }
            else if (playType == (int)PlayType.BGM)
            {
                volelgth = atomSourceBgm.volume;
            }
            else if (playType == (int)PlayType.SE)
            {
                volelgth = atomSourceSystem.volume;
            }
            else if (playType == (int)PlayType.VOICE)
            {
                //ボイスはボイスソースの音量で代入する
                foreach (var source in atomSourceVoiceList)
                {
                    // Only the first voice source is read. ChangeVolume sets the whole pool to one
                    // value.
                    volelgth = source.volume;
                    break;
                }
            }
            return volelgth;

        }

        public CriAtomSource.Status GetStoryVoicePlayStatus()
        {
            return atomSourceStory.status;
        }

        /// <summary>
        /// Ids 11 to 18 map to themselves and any other id maps to 14. For example, 20 gives 14.
        /// </summary>
        public static int WeaponTypeSound(int weaponTypeId)
        {
            int soundId = 14;

            switch (weaponTypeId)
            {
                case 11: soundId = 11; break;
                case 12: soundId = 12; break;
                case 13: soundId = 13; break;
                case 14: soundId = 14; break;
                case 15: soundId = 15; break;
                case 16: soundId = 16; break;
                case 17: soundId = 17; break;
                case 18: soundId = 18; break;
            }

            return soundId;
        }

        // サウンドプレイヤーの取得
        private CriAtomSource GetCriAtomSource(int playType, string cueSheetName = "")
        {
            CriAtomSource source = null;
            if (playType == (int)PlayType.BGM)
            {
                source = atomSourceBgm;
            }
            else if (playType == (int)PlayType.SE)
            {
                source = atomSourceSystem;
            }
            else if (playType == (int)PlayType.BATTLE)
            {
                source = atomSourceBattle;
            }
            else if (playType == (int)PlayType.VOICE)
            {
                // A voice source that already holds the requested sheet is reused first.
                foreach (var s in atomSourceVoiceList)
                {
                    if (s.cueSheet == cueSheetName)
                    {
                        source = s;
                        break;
                    }
                }

                if (source == null)
                {
                    // キューシートが同じものがなかった場合、空のサウンドソースを探す
                    int nCount = 1;
                    foreach (var s in atomSourceVoiceList)
                    {
                        if (s.cueSheet != string.Empty)
                        {
                            ++nCount;
                        }
                    }

                    // 全て使用中の場合は全てのソースを空にする
                    if (maxVoicePlayCount < nCount)
                    {
                        for (int n = 0; n < maxVoicePlayCount; ++n)
                        {
                            atomSourceVoiceList[n].cueSheet = string.Empty;
                            atomSourceVoiceList[n].cueName = string.Empty;
                        }
                    }

                    // 空のサウンドソースを探す
                    foreach (var s in atomSourceVoiceList)
                    {
                        // After a clear, the first source in the list is free, so a VOICE request
                        // always gets a source.
                        if (s.cueSheet == string.Empty)
                        {
                            source = s;
                            break;
                        }
                    }
                }
            }
            else if (playType == (int)PlayType.SKILL)
            {
                source = atomSourceSkill;
            }
            else if (playType == (int)PlayType.Story)
            {
                source = atomSourceStory;
            }
            else if (playType == (int)PlayType.Adult)
            {
                source = atomSourceAdult;
            }

            // Null for ALL and for any value outside the enum.
            return source;
        }

    }


}
