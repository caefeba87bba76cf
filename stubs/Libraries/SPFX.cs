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
