using UnityEngine;
using UnityEngine.SceneManagement;

namespace Manager
{
    public class EnvironmentManager
    {
        public const string PROJECT_NAME = "app_gear";
        public const string LOCAL_PROJECT_NAME = "MelsaNex";
        public const string END_POINT = "request_api";
        public const string ENVIROMENT = PRODUCTION;
        public const string PRODUCTION = "production";
        public const string DEVELOPMENT = "development";
        public const string LOCAL = "local";
        public const string PROTOCOL = "https://";
        public const bool GOOGLE_DEV = false;

        private const string AES_KEY = "<AES_KEY>";

        public static int subPlatformId = 0;

        public const int SUB_PLATFORM_ID = 3;//Apple App Store
        public static bool googleApiTartget = true;

        public static readonly string[] TORVATRA_ADULT_APP_IDS = { "<TORVATRA_ADULT_APP_ID_1>","<TORVATRA_ADULT_APP_ID_2>","<TORVATRA_ADULT_APP_ID_3>","<TORVATRA_ADULT_APP_ID_4>"};
        public const string APP_ID = "3";

        public const string BUNDLE = "com.melsanex.project";


        public static readonly string DOMAIN_PRODUCTION = "https://gameservice.example";
        public static readonly string DOMAIN_DEVELOPMENT = "https://dev.gameservice.example";
        public static readonly string DOMAIN_LOCAL = "https://192.168.33.10";

        public static void EditorWebglSetting()
        {
            subPlatformId = 6;
            HttpManager.appId = TORVATRA_ADULT_APP_IDS[1];
        }

        public static Entity.TorvatraEntity.OlgSetting OlgSetting()
        {
            //torvatra ios
            var olgSetting=new Entity.TorvatraEntity.OlgSetting()
            {
                clientId = "<TORVATRA_CLIENT_ID>",
                clientSecret = "<TORVATRA_CLIENT_SECRET>",
                redirect = "melsanex://login",

                gameserverUrl = ApiURI("torvatra_api/torvatra_ios"),
                consumerKey = "<TORVATRA_CONSUMER_KEY>",
                consumerSecret = "<TORVATRA_CONSUMER_SECRET>",
                appId = "<TORVATRA_APP_ID>",
            };
            return olgSetting;
        }
        public static int PlatformId()
        {
            var ret = 0;
#if UNITY_ANDROID
            ret = 2;
#elif UNITY_IOS
            ret = 3;
#endif
            return ret;
        }
        public static int SubPlatformId()
        {
            return SUB_PLATFORM_ID;
        }
        public static bool IsAdult()
        {
            var ret = false;
            if (SubPlatformId() == 6)
            {
                foreach (var id in TORVATRA_ADULT_APP_IDS)
                {
                    if(id== HttpManager.appId)
                    {
                        ret = true;
                        break;
                    }
                }
            }
            return ret;
        }



        public static string ApiURI(string endPoint = "")
        {
            var retVal = string.Empty;

            if(endPoint==string.Empty)
            {
                endPoint = END_POINT;
            }

            retVal = DOMAIN_PRODUCTION + "/"
            + PROJECT_NAME + "/"
            + endPoint;

            return retVal;
        }

        public static string Domain()
        {
            return DOMAIN_PRODUCTION;
        }


        public static string ContentsURI()
        {
            var retVal = string.Empty;
            retVal="https://cdn.gameservice.example/";
            return retVal;
        }

        public static string ContentsURIforAWS()
        {
            var retVal = string.Empty;
            retVal = "https://s3-ap-northeast-1.amazonaws.com/game-assets/";
            return retVal;
        }

        public static string WebGlContentURI(int fileTypeId,string fileName,string extention,string subFolder="")
        {
            var pathName = fileTypeId.ToString("D2");
            if(subFolder!=string.Empty)
            {
                pathName = pathName + "/" + subFolder;
            }

            var encryptFileName = System.Uri.EscapeDataString(AES256Cipher.AES_encrypt(fileName, AES_KEY));

            pathName = ContentsURI() + System.Uri.EscapeDataString(pathName + "/" + encryptFileName) + extention;

            return pathName;
        }

        public static string WebGlStreamingURI()
        {
            var retVal = string.Empty;
            retVal = DOMAIN_PRODUCTION + "/" + PROJECT_NAME + "/StreamingAssets";
            return retVal;
        }

        public static string UrlToLocalPath(string url)
        {
            var ret = url.Replace(ContentsURI(),string.Empty);

            ret = Helper.StreamingAssetsHelper.GetDownloadPath() + System.Uri.UnescapeDataString(ret);

            var index = ret.IndexOf("?ver=");
            if (index >= 0)
            {
                ret = ret.Substring(0, index);
            }

            return ret;
        }


        public static string AppLocalPath(int fileTypeId,string fileName, string extention, string subFolder = "")
        {
            var pathName = fileTypeId.ToString("D2");
            if (subFolder != string.Empty)
            {
                pathName = pathName + "/" + subFolder;
            }

            var encryptFileName = string.Empty;
            if(fileName!=string.Empty)
            {
                encryptFileName = System.Uri.EscapeDataString(AES256Cipher.AES_encrypt(fileName, AES_KEY));
            }

            pathName = Helper.StreamingAssetsHelper.GetDownloadPath() + pathName + "/" + encryptFileName + extention;

            return pathName;

        }

        public static string AndroidPaymentURI(string method)
        {
            var retVal = string.Empty;
            retVal = DOMAIN_PRODUCTION + "/" + PROJECT_NAME + "/torvatra_api/" + method + "/";
            return retVal;
        }
    }
}
