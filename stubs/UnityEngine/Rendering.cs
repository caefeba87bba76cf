// Stand-in for UnityEngine.Rendering: the headless engine has no graphics device.
namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { OpenGL2 = 0, Direct3D9 = 1, Direct3D11 = 2, PlayStation3 = 3, Null = 4, Metal = 16, OpenGLCore = 17, Direct3D12 = 18, PlayStation4 = 13, Vulkan = 21 }
}
