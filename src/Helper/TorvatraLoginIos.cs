/*
 * Sets up the OpenAuth and OlgId modules and turns their task events into one login result for
 * StartSceneManager. Awake only subscribes to Torvatra.Initialized; the setup and the listener
 * registration run when that event fires, so no task events reach this class before it.
 * OnClickCallLoginDialog starts the auth view, a Login success then requests the OlgId, and an
 * OlgId success reports true with its JSON. Failure or cancel in either step reports false with an
 * empty string, while Progress and other event types are ignored.
 */
using TORVATRA.OLGID.Unity;
using TORVATRA.OLGID.Unity.Api;
using TORVATRA.OLGID.Unity.Model;
using Manager;
using System;
using UnityEngine;

namespace Helper
{
    /// <summary>
    /// iOS login flow: open auth first, then the OLG id lookup. The outcome goes to
    /// StartSceneManager.OnTorvatraLoginCallBack.
    /// </summary>
    public class TorvatraLoginIos : SingletonMonoBehaviourFast<TorvatraLoginIos>
    {

        void Awake()
        {
            Torvatra.Initialized += delegate (object a, EventArgs b)
            {
                var torvatraSetting = EnvironmentManager.OlgSetting();
                var appID = torvatraSetting.clientId;
                var clientSecret = torvatraSetting.clientSecret;
                var redirectURL = torvatraSetting.redirect;
                // OpenAuth uses the production URL type and general domain type, with client id,
                // secret and redirect taken from EnvironmentManager.OlgSetting.
                Torvatra.OpenAuth.callInitializeOpenAuth(appID, clientSecret, redirectURL, TORVATRAOpenAuthURLType.TORVATRAOpenAuthURLTypeProduction, 
                    TORVATRAOpenAuthDomainType.TORVATRAOpenAuthDomainTypeGeneral);

                var gameId = torvatraSetting.gameserverUrl;
                var gameSerectKey = torvatraSetting.consumerKey;
                var gameConsumerSerect = torvatraSetting.consumerSecret;
                var gameURL = torvatraSetting.appId;
                string accessRole = null;
                // The positional arguments are gameserverUrl, consumerKey, consumerSecret, a null
                // access role and appId, in that order; go by the setting fields, not the local
                // variable names.
                Torvatra.OlgId.callInitializeOlgId(TORVATRAOlgIdModeType.TORVATRAOlgIdModeTypeService,
                    TORVATRAOlgIdDomainType.TORVATRAOlgIdDomainTypeGeneral, gameId, gameSerectKey, gameConsumerSerect, accessRole, gameURL);
                Torvatra.RegisterTaskEventListener(OnReceiveTaskEventListener);
            };
        }

        private void OnReceiveTaskEventListener(object sender, TaskEventArgs eventArgs)
        {
            Debug.Log("OnReceiveTaskEventListener : " + eventArgs.MethodType);

            // Only Login and OlgId events are handled; every other method type is dropped after
            // the log line.
            switch (eventArgs.MethodType)
            {
                case TaskEventMethodType.Login:
                    LoginProc(eventArgs);
                    break;

                case TaskEventMethodType.OlgId:
                    OlgIdProc(eventArgs);
                    break;

                default:
                    break;
            }
        }

        private void LoginProc(TaskEventArgs eventArgs)
        {
            Debug.Log("LoginProc : " + eventArgs.EventType);
            switch (eventArgs.EventType)
            {
                case TaskEventType.Success:
                    // Only a string result goes on. Any other type ends here without calling
                    // OnTorvatraLoginCallBack, so the caller gets no report.
                    if (eventArgs.Result.GetType() == typeof(string))
                    {
                        var jsonString = (string)eventArgs.Result;
                        if (jsonString != null)
                        {
                            AccessToken accessToken = UnityEngine.JsonUtility.FromJson<AccessToken>(jsonString);
                            // The next step is the OlgId lookup, named with this GameObject, whose
                            // result comes back as an OlgId task event.
                            Torvatra.OlgId.callGetOlgId(gameObject.name);
                        }
                    }
                    break;

                case TaskEventType.Failure:
                    // A failed or cancelled login ends the flow with false and an empty payload.
                    StartSceneManager.Instance.OnTorvatraLoginCallBack(false, string.Empty);
                    break;

                case TaskEventType.Progress:
                    break;

                case TaskEventType.Cancel:
                    StartSceneManager.Instance.OnTorvatraLoginCallBack(false, string.Empty);
                    break;

                default:
                    break;
            }
        }

        private void OlgIdProc(TaskEventArgs eventArgs)
        {
            Debug.Log("OlgIdProc : " + eventArgs.EventType);
            switch (eventArgs.EventType)
            {
                case TaskEventType.Success:
                    // As in LoginProc, a success result that is not a string ends here without
                    // reporting.
                    if (eventArgs.Result.GetType() == typeof(string))
                    {
                        var jsonString = (string)eventArgs.Result;
                        // The data entry view is activated before the callback runs whenever no
                        // StartDataEntryView instance exists.
                        if (StartDataEntryView.Instance == null)
                        {
                            StartSceneManager.Instance.DataEntryView().SetActive(true);
                        }
                        // The JSON string is passed on unparsed.
                        StartSceneManager.Instance.OnTorvatraLoginCallBack(true, jsonString);
                    }
                    break;

                case TaskEventType.Failure:
                    StartSceneManager.Instance.OnTorvatraLoginCallBack(false, string.Empty);
                    break;

                case TaskEventType.Progress:
                    break;

                case TaskEventType.Cancel:
                    StartSceneManager.Instance.OnTorvatraLoginCallBack(false, string.Empty);
                    break;

                default:
                    break;
            }
        }

        public void OnClickCallLoginDialog()
        {
            // Opens the auth view full-screen; the result arrives later as a Login task event.
            Torvatra.OpenAuth.callStartAuthWithAuthorizationViewType(TORVATRAOpenAuthAuthorizationViewType.TORVATRAOpenAuthAuthorizationViewTypeFullScreen,
                gameObject.name);
        }

    }
}
