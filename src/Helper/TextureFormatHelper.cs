/*
 * Returns DXT5 as the one texture format for every caller, with no platform check.
 */
using UnityEngine;

namespace Helper
{
    public class TextureFormatHelper
    {
        //▼不具合修正用 iOS9/Android5.0等 2017/06/01
        //TextureFormat変更
        public static TextureFormat TextureFormat()
        {
            return UnityEngine.TextureFormat.DXT5;
        }
        //▲不具合修正用 iOS9/Android5.0等 2017/06/01
    }
}
