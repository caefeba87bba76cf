// Stand-in for the SPFX effect system: it renders nothing.
namespace SPFX
{
    public static class SPFXSystem
    {
        public static bool IsInitialized { get; private set; }
        public static int UpdateFrameRate { get; set; } = 60;
        public static void Initialize() => IsInitialized = true;
        public static void Terminate() => IsInitialized = false;
    }
}
