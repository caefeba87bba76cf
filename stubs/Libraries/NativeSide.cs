// Stand-in for the platform SDK's native side (the sign-in service behind DllImport("__Internal")):
// the game's "__Internal" imports resolve to stubs/Native/standin_native.c, which hands each call
// here. A sign-in signs in the account that the setting STANDIN_SIGNIN_ACCOUNT names (default
// "1001"), or fails when STANDIN_SIGNIN is "fail"; the answer comes back on the frame loop through
// SendMessage to the named object, as the native SDK sends it.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;

namespace StandIn
{
    public static unsafe class NativeSide
    {
        const string Library = "standin_native";
        const int Login = 260, OlgId = 272, Success = 257, Failure = 258;
        static bool s_Resolving;

        [DllImport(Library)]
        static extern void standin_set_dispatch(delegate* unmanaged<byte*, byte*, byte*, byte*, void> dispatch);

        /// <summary>Points a script assembly's "__Internal" imports at the native side's stand-in.</summary>
        public static void Install(Assembly scripts)
        {
            var path = Path.Combine(AppContext.BaseDirectory, "lib" + Library + ".so");
            NativeLibrary.SetDllImportResolver(scripts, (name, asm, search) => name == "__Internal" ? NativeLibrary.Load(path) : IntPtr.Zero);
            if (!s_Resolving) NativeLibrary.SetDllImportResolver(typeof(NativeSide).Assembly, (name, asm, search) => name == Library ? NativeLibrary.Load(path) : IntPtr.Zero);
            s_Resolving = true;
            standin_set_dispatch(&Dispatch);
        }

        [UnmanagedCallersOnly]
        static void Dispatch(byte* function, byte* a, byte* b, byte* c)
        {
            try { Answer(Marshal.PtrToStringUTF8((IntPtr)function), Marshal.PtrToStringUTF8((IntPtr)a), Marshal.PtrToStringUTF8((IntPtr)b)); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void Answer(string function, string objectName, string method)
        {
            bool fail = Environment.GetEnvironmentVariable("STANDIN_SIGNIN") == "fail";
            var account = Environment.GetEnvironmentVariable("STANDIN_SIGNIN_ACCOUNT") ?? "1001";
            switch (function)
            {
                case "startAuthWithAuthorizationViewType":
                    var token = "{\"accessToken\":\"standin-" + account + "\",\"refreshToken\":\"\",\"expiresIn\":3600,\"userId\":\"" + account + "\"}";
                    Send(objectName, method, Login, fail ? Failure : Success, fail ? "" : token, fail ? "sign-in refused" : "");
                    break;
                case "getOlgId":
                    Send(objectName, method, OlgId, fail ? Failure : Success, fail ? "" : "{\"olgid\":\"" + account + "\"}", fail ? "sign-in refused" : "");
                    break;
                case "showDialog":
                    Debug.Log("[native] " + objectName + ": " + method);
                    break;
            }
        }

        static string Quote(string s) => "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";

        static void Send(string objectName, string method, int methodType, int eventType, string result, string error)
        {
            var json = "{\"methodType\":" + methodType + ",\"eventType\":" + eventType + ",\"result\":" + Quote(result) + ",\"error\":" + Quote(error) + "}";
            Engine.Schedule(0f, 0f, () => GameObject.Find(objectName)?.SendMessage(method, json));
        }
    }
}
