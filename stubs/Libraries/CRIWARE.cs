// Stand-in for CRI ADX2 sound (CriAtom, CriAtomSource, cue sheets) and CRI Sofdec movies
// (CriMana): a device that plays nothing but keeps time. A cue lasts CueLength seconds of game
// time and a movie MovieLength, then each reports its end.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CRIWARE
{
    public class CriAtomCueSheet
    {
        public string name = "";
        public string acbFile = "";
        public string awbFile = "";
        public bool IsLoading => false;
    }

    public class CriAtom : MonoBehaviour
    {
        static readonly Dictionary<string, CriAtomCueSheet> s_Sheets = new Dictionary<string, CriAtomCueSheet>();
        public string acfFile = "";
        public bool dontRemoveExistsCueSheet;
        public CriAtomCueSheet[] cueSheets = new CriAtomCueSheet[0];

        public static CriAtomCueSheet GetCueSheet(string name) => name != null && s_Sheets.TryGetValue(name, out var s) ? s : null;
        public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile, GameObject dummy = null)
        {
            var s = new CriAtomCueSheet { name = name, acbFile = acbFile ?? "", awbFile = awbFile ?? "" };
            s_Sheets[name] = s;
            return s;
        }
        public static void RemoveCueSheet(string name) => s_Sheets.Remove(name);
        /// <summary>
        /// Always false here: sheets are never loading in this stub, while CRI reports sheets still
        /// being read.
        /// </summary>
        public static bool CueSheetsAreLoading => false;
        public static void AttachDspBusSetting(string settingName) { }
        /// <summary>
        /// Both do nothing in this stub; CRI applies the DSP bus setting and sets the bus volume.
        /// </summary>
        public static void SetBusVolume(string busName, float volume) { }
    }

    public class CriWareInitializer : MonoBehaviour { }
    public class CriWareErrorHandler : MonoBehaviour { }

    public class CriAtomSource : MonoBehaviour
    {
        public enum Status { Stop, Prep, Playing, PlayEnd, Error }

        /// <summary>How long a cue plays, in game seconds.</summary>
        public static float CueLength = 1f;

        public string cueSheet = "";
        public string cueName = "";
        public float volume = 1f;
        public float pitch;
        public bool loop;
        public bool playOnStart;
        public bool use3dPositioning;
        float m_EndTime;
        bool m_Paused;
        Status m_Status = Status.Stop;

        public Status status
        {
            get
            {
                if (m_Status == Status.Playing && !loop && !m_Paused && Time.time >= m_EndTime) m_Status = Status.PlayEnd;
                return m_Status;
            }
        }
        /// <summary>
        /// Always 0 in this stub, while CRI gives the playback time elapsed.
        /// </summary>
        public long time => 0;
        public CriAtomExPlayback Play() => Play(cueName);
        public CriAtomExPlayback Play(string name)
        {
            cueName = name ?? "";
            m_Status = Status.Playing; m_Paused = false;
            m_EndTime = Time.time + CueLength;
            return new CriAtomExPlayback();
        }
        public CriAtomExPlayback Play(int cueId) => Play(cueId.ToString());
        public void Stop() { m_Status = Status.Stop; m_Paused = false; }
        public void Pause(bool sw) => m_Paused = sw;
        public bool IsPaused() => m_Paused;
        public void SetAisacControl(string controlName, float value) { }
    }

    public struct CriAtomExPlayback
    {
        /// <summary>
        /// Stop, Pause and Resume do nothing in this stub, so they leave the source's status
        /// unchanged; in CRI they act on that playback.
        /// </summary>
        public void Stop() { }
        public void Pause() { }
        public void Resume(CriAtomEx.ResumeMode mode) { }
    }
    public static class CriAtomEx
    {
        public enum ResumeMode { AllPlayback, PausedPlayback, PreparedPlayback }
    }

    public class CriManaMovieMaterial : MonoBehaviour { }
}

namespace CriMana
{
    public class Player
    {
        public enum Status { Stop, Dechead, WaitPrep, Prep, Ready, Playing, PlayEnd, Error, StopProcessing, ReadyForRendering }
        public enum SetMode { New, Append, AppendRepeatedly }
        float m_EndTime;
        Status m_Status = Status.Stop;
        bool m_Paused;
        string m_File;
        public Status status
        {
            get
            {
                if (m_Status == Status.Playing && !m_Paused && UnityEngine.Time.time >= m_EndTime) m_Status = Status.PlayEnd;
                return m_Status;
            }
        }
        public bool IsPaused() => m_Paused;
        /// <summary>Plays the file set last for MovieLength seconds; a file that is not there is an error.</summary>
        public void Start()
        {
            m_Paused = false;
            if (string.IsNullOrEmpty(m_File) || !System.IO.File.Exists(m_File)) { m_Status = Status.Error; return; }
            m_Status = Status.Playing;
            m_EndTime = UnityEngine.Time.time + CRIWARE.CriManaMovieControllerForUI.MovieLength;
        }
        public void Stop() => m_Status = Status.Stop;
        /// <summary>The movie's clock stops while paused: on resuming, it plays what was left.</summary>
        public void Pause(bool sw)
        {
            if (sw == m_Paused) return;
            m_Paused = sw;
            // While paused, m_EndTime holds the time left instead of the time it ends.
            m_EndTime += sw ? -UnityEngine.Time.time : UnityEngine.Time.time;
        }
        public bool SetFile(object binder, string moviePath, SetMode setMode = SetMode.New) { m_File = moviePath; return true; }
        public void SetVolume(float v) { }
        public void Prepare() => m_Status = Status.Ready;
        public void SetSeekPosition(int frame) { }
        public bool Loop { get; set; }
    }
}

namespace CRIWARE
{
    public class CriManaMovieController : MonoBehaviour
    {
        public string moviePath = "";
        public bool playOnStart = true;
        public bool loop;
        public float volume = 1f;
        CriMana.Player m_Player;
        public CriMana.Player player => m_Player ??= new CriMana.Player();
        protected virtual void Start() { if (playOnStart) Play(); }
        public void Play() { player.SetFile(null, moviePath); player.Start(); }
        public void Stop() => player.Stop();
        public void Pause(bool sw) => player.Pause(sw);
    }

    /// <summary>A movie for the UI: it starts on its first frame active (the scene's playOnStart) and ends after MovieLength game seconds.</summary>
    public class CriManaMovieControllerForUI : CriManaMovieController
    {
        public static float MovieLength = 3f;
        public UnityEngine.UI.Graphic target;
        public bool additiveMode;
        public bool useOriginalMaterial;
    }
}
