using UnityEngine;

namespace TORVATRA
{
    /// <summary>
    /// The platform's data management (DMP) tracker: reports the player's spending to the native
    /// SDK.
    /// </summary>
    public static class DMP
    {
        static AndroidJavaObject tracker;

        /// <summary>
        /// 消費ポイントを送信
        /// </summary>
        public static void Spend(double point)
        {
            if (tracker == null)
            {
                tracker = new AndroidJavaObject("com.TORVATRA.Unity.dmp.DMP");
            }
            tracker.Call("spend", point);
        }
    }
}
