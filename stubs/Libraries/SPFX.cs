// Stand-in for the SPFX effect system: it renders nothing.
using System;
using UnityEngine;

namespace SPFX
{
    public enum eDrawLayer { Opaque, Transparent, Overlay }
    public enum eDebugInfoType { Disable, Enable }

    public static class SPFXSystem
    {
        public static bool IsInitialized { get; private set; }
        public static int UpdateFrameRate { get; set; } = 60;
        public static void Initialize() => IsInitialized = true;
        public static void Terminate() => IsInitialized = false;
        public static void PushBillboardCamera(Camera camera) { }
        public static void PopBillboardCamera(Camera camera) { }
        public static void RenderingAll(Camera camera, Light light, IntPtr colorBuffer, IntPtr depthBuffer, bool verticalReverse, eDrawLayer[] layers,
            eDebugInfoType debugInfo, bool wireframe, float lightScale, float ambientScale) { }
    }
}

namespace SPFX
{
    /// <summary>An effect: it draws nothing, but a play (its enabling or a trigger) lasts EffectLength
    /// seconds of game time, then StoppedEvent fires.</summary>
    public class SPFXInstance : MonoBehaviour
    {
        public static float EffectLength = 1.5f;
        float m_End = -1f;
        public TextAsset VfxbTextAsset { get; private set; }
        public event Action<GameObject> StoppedEvent;
        public bool IsPlaying => m_End >= 0f;
        public void SetVfxbTextAsset(string name, TextAsset asset) => VfxbTextAsset = asset;
        public void KickTrigger(int trigger) => m_End = Time.time + EffectLength;
        public void KickTrigger(uint trigger) => KickTrigger((int)trigger);
        void OnEnable() => m_End = Time.time + EffectLength;
        void OnDisable() => m_End = -1f;
        void Update()
        {
            if (m_End < 0f || Time.time < m_End) return;
            m_End = -1f;
            StoppedEvent?.Invoke(gameObject);
        }
    }
}
