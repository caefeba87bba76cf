/*
 * Bridges SDK operations to an Android Java object and turns the object's asynchronous replies
 * into UniRx observables. Initialize creates a persistent GameObject, attaches this component and
 * builds the Java peer, passing it the GameObject's name and the Config values. Each async call
 * stores a Subject under a fresh GUID and sends that id as the first Java argument. The matching
 * On...Result receiver gets JSON back, finds the subject by the reply's subjectId, removes it, and
 * completes or fails it. Synchronous queries call the Java object directly and return its value.
 */
using TORVATRA.Unity.Json;
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using UniRx;

namespace TORVATRA.OLGID.Unity.OlgId
{
    class AndroidPlugin : MonoBehaviour, INativePlugin
    {
        /// <summary>
        /// Set only by Initialize. The Instance getter throws while this is null or while its
        /// GameObject has been destroyed.
        /// </summary>
        static AndroidPlugin instance = null;

        AndroidJavaObject javaObject;

        /// <summary>
        /// Filled on the first GetOAuthConsumer call and reused after that; this class never clears
        /// it.
        /// </summary>
        OAuthConsumerMessage oauthConsumerCache;

        /// <summary>
        /// Holds pending subjects keyed by 32-hex-digit GUID strings. Values are typed as object
        /// because three subject types share this map, and each result handler casts the value back
        /// to its own type.
        /// </summary>
        Dictionary<string, object> subjects = new Dictionary<string, object>();

        AndroidPlugin()
        {
        }

        public IObservable<ResultMessage> Login()
        {
            return CallNativeMethodAsObservable<ResultMessage>("login");
        }

        public IObservable<ResultMessage> Logout()
        {
            return CallNativeMethodAsObservable<ResultMessage>("logout");
        }

        public IObservable<ResultMessage> RegisterUser()
        {
            return CallNativeMethodAsObservable<ResultMessage>("registerUser");
        }

        public IObservable<ResultMessage> RegisterProfile()
        {
            return CallNativeMethodAsObservable<ResultMessage>("registerProfile");
        }

        public IObservable<ResultMessage> PublishInternalSession()
        {
            return CallNativeMethodAsObservable<ResultMessage>("publishInternalSession");
        }

        public IObservable<GetOlgIdResultMessage> GetOlgId(Dictionary<string, string> postData)
        {
            // A null postData is sent as a null argument, not as JSON. Otherwise the dictionary is
            // serialized, for example to {"k":"v"}, and sent after the subject id.
            return CallNativeMethodAsObservable<GetOlgIdResultMessage>("getOlgId",
                                                                       (postData == null) ? null : JsonMapper.ToJson(postData));
        }

        public IObservable<ResultMessage> UpdateAccessToken()
        {
            return CallNativeMethodAsObservable<ResultMessage>("updateAccessToken");
        }

        public IObservable<ResultMessage> ExpandAccessTokenExpirationDate()
        {
            return CallNativeMethodAsObservable<ResultMessage>("expandAccessTokenExpirationDate");
        }

        public IObservable<ResultMessage> ConfigureSDK()
        {
            return CallNativeMethodAsObservable<ResultMessage>("configure");
        }

        public IObservable<OpenSocialApiResultMessage> CallMakeRequest(string tag,
                                                                       string oauthSignaturePublicKey,
                                                                       Dictionary<string, string> postData)
        {
			// After the subject id, the arguments go in this order: tag, public key, JSON body.
			return CallOpenSocialNativeMethodAsObservable ("callMakeRequest", tag, oauthSignaturePublicKey,
                (postData == null) ? null : JsonMapper.ToJson(postData));
        }
			
		public IObservable<OpenSocialApiResultMessage> CallPayment(string tag, string method,
			string requestType, string guid, string selector, string id, string parameterJson)
		{
			return CallOpenSocialNativeMethodAsObservable("callPaymentApi", tag, method, requestType, 
				guid, selector, id, parameterJson);
		}

		public IObservable<PaymentCallbackResult> OpenPaymentDialog(string paymentId, string transactionUrl)
		{
			return CallOpenPaymentNativeMethodAsObservable ("openPaymentDialog", paymentId, transactionUrl);
		}

        public void CancelOpenSocialRequest(string tag)
        {
            // Synchronous and uses no subject; it only forwards the tag to the Java side.
            javaObject.Call("cancelOpenSocialRequest", tag);
        }

        public bool IsLoggedIn()
        {
            return javaObject.Call<bool>("isLoggedIn");
        }

        public bool IsAccessTokenExpired()
        {
            return javaObject.Call<bool>("isAccessTokenExpired");
        }

        public bool IsAccessTokenUpdatable()
        {
            return javaObject.Call<bool>("isAccessTokenUpdatable");
        }

        public DateTime? GetAccessTokenExpirationDate()
        {
            // A null from Java means no expiration date is known. Otherwise DateTime.Parse reads
            // the string using the current culture and throws if the format does not fit.
            var result = javaObject.Call<string>("getAccessTokenExpirationDate");
            if (result == null)
            {
                return null;
            }

            return DateTime.Parse(result);
        }

        public string GetExploitId()
        {
            return javaObject.Call<string>("getExploitId");
        }

        public OAuthConsumerMessage GetOAuthConsumer()
        {
            // Once cached, the consumer is returned without calling Java again.
            if (this.oauthConsumerCache != null)
            {
                return this.oauthConsumerCache;
            }

            var json = javaObject.Call<string>("getOAuthConsumerAsJson");
            return this.oauthConsumerCache = JsonMapper.ToObject<OAuthConsumerMessage>(json);
        }

        internal static AndroidPlugin Instance
        {
            get
            {
                if (instance == null || instance.gameObject == null)
                {
                    throw new InvalidOperationException("TORVATRA.OLGID.Unity.OlgId.AndroidPlugin has been destroyed or not initialized");
                }

                return instance;
            }
        }

        internal static void Initialize(Config config)
        {
            // DontDestroyOnLoad keeps this object across scene loads, and its name is handed to
            // the Java constructor. Calling Initialize again creates a second GameObject and Java
            // object and replaces instance; the earlier ones are not destroyed here.
            var go = new GameObject("TORVATRA.OLGID.Unity.OlgId.AndroidPlugin");
            DontDestroyOnLoad(go);
            var plugin = go.AddComponent<AndroidPlugin>();
            // The constructor arguments are positional. They end with the environment string, then
            // "sandbox" or "release" taken from IsSandbox, then the emulator flag.
            plugin.javaObject = new AndroidJavaObject("com.TORVATRA.OLGID.Unity.olgid.AndroidPlugin",
                                                      go.name,
                                                      config.AppId,
                                                      config.ConsumerKey,
                                                      config.ConsumerSecret,
                                                      config.ClientId,
                                                      config.ClientSecret,
                                                      config.OAuthSignaturePublicKey,
                                                      config.RedirectUrl,
                                                      config.ValidationCallbackUrl,
                                                      config.Environment,
                                                      config.IsSandbox ? "sandbox" : "release",
                                                      config.IsEmulator);
            instance = plugin;
        }

        /// <summary>
        /// No C# code in this class calls these four receivers. They are reached by Unity messaging
        /// on this GameObject, and each one chooses the message type used to deserialize the JSON.
        /// </summary>
        void OnResult(string jsonFromAndroid)
        {
            OnNativeResult<ResultMessage>(jsonFromAndroid);
        }

        void OnGetOlgIdResult(string jsonFromAndroid)
        {
            OnNativeResult<GetOlgIdResultMessage>(jsonFromAndroid);
        }

        void OnOpenSocialResult(string jsonFromAndroid)
        {
            OnOpenSocialNativeResult(jsonFromAndroid);
        }

		void OnOpenPaymentResult(string jsonFromAndroid)
		{
			OnOpenPaymentNativeResult (jsonFromAndroid);
		}
		
        IObservable<TResult> CallNativeMethodAsObservable<TResult>(string nativeMethodName, params object[] args)
            where TResult : ResultMessage
        {
            // Because of Defer, nothing reaches Java until something subscribes, and each
            // subscription makes its own native call with its own subject.
            return Observable.Defer(() => {
                    var subject = new Subject<TResult>();
                    // The Java call is scheduled on the main-thread scheduler instead of running
                    // inside this factory; the trailing Subscribe starts that scheduled work.
                    Observable.Start(() => {
                            var subjectId = System.Guid.NewGuid().ToString("N");
                            // The id is registered before the Java call so that a reply never
                            // arrives for an id that is not yet stored. The GUID goes first, ahead
                            // of args.
                            subjects.Add(subjectId, subject);
                            try
                            {
                                javaObject.Call(nativeMethodName, (new object[] { subjectId }).Concat(args).ToArray());
                            }
                            catch (Exception ex)
                            {
                                // If the Java call throws, the entry is removed so the map does
                                // not keep the subject, and the exception goes to the subscriber.
                                subjects.Remove(subjectId);
                                subject.OnError(ex);
                            }
                        },
                        Scheduler.MainThread).Subscribe();
                    return subject.AsObservable();
                });
        }

        /// <summary>
        /// Same pattern as CallNativeMethodAsObservable, but the subject is typed for OpenSocial
        /// results and is picked up by OnOpenSocialNativeResult.
        /// </summary>
        IObservable<OpenSocialApiResultMessage> CallOpenSocialNativeMethodAsObservable(string nativeMethodName, params object[] args)
        {
            return Observable.Defer(() => {
                var subject = new Subject<OpenSocialApiResultMessage>();
                Observable.Start(() => {
                    var subjectId = System.Guid.NewGuid().ToString("N");
                    subjects.Add(subjectId, subject);
                    try
                    {
                        javaObject.Call(nativeMethodName, (new object[] { subjectId }).Concat(args).ToArray());
                    }
                    catch (Exception ex)
                    {
                        subjects.Remove(subjectId);
                        subject.OnError(ex);
                    }
                },
                Scheduler.MainThread).Subscribe();
                return subject.AsObservable();
            });
        }

		/// <summary>
		/// Same pattern again, with a subject typed for payment dialog results that
		/// OnOpenPaymentNativeResult completes.
		/// </summary>
		IObservable<PaymentCallbackResult> CallOpenPaymentNativeMethodAsObservable(string nativeMethodName, params object[] args)
		{
			return Observable.Defer(() => {
				var subject = new Subject<PaymentCallbackResult>();
				Observable.Start(() => {
					var subjectId = System.Guid.NewGuid().ToString("N");
					subjects.Add(subjectId, subject);
					try
					{
						javaObject.Call(nativeMethodName, (new object[] { subjectId }).Concat(args).ToArray());
					}
					catch (Exception ex)
					{
						subjects.Remove(subjectId);
						subject.OnError(ex);
					}
				},
                Scheduler.MainThread).Subscribe();
				return subject.AsObservable();
			});
		}

        void OnNativeResult<TResult>(string jsonFromAndroid)
            where TResult : ResultMessage
        {
            var msg = JsonMapper.ToObject<TResult>(jsonFromAndroid);

            // A reply whose subjectId is not pending is ignored, for example a second reply for an
            // id that was already removed below.
            if ( ! subjects.ContainsKey(msg.subjectId))
            {
                return; // mayによる呼び出しなので未登録でもエラーにしない
            }

            var subject = subjects[msg.subjectId] as Subject<TResult>;
            // The entry is removed before the subject is signalled, so each id is delivered at
            // most once.
            subjects.Remove(msg.subjectId);

            // Succeeded produces one OnNext followed by OnCompleted. Any other kind becomes an
            // exception from ExceptionFactory; for example, Cancelled gives
            // OlgIdCancelledException.
            if (msg.resultKind == ResultKind.Succeeded)
            {
                subject.OnNext(msg);
                subject.OnCompleted();
            }
            else
            {
                subject.OnError(ExceptionFactory.Create(msg));
            }
        }


        void OnOpenSocialNativeResult(string jsonFromAndroid)
        {
            var msg = JsonMapper.ToObject<OpenSocialApiResultMessage>(jsonFromAndroid);

            if (!subjects.ContainsKey(msg.subjectId))
            {
                return; // mayによる呼び出しなので未登録でもエラーにしない
            }

            var subject = subjects[msg.subjectId] as Subject<OpenSocialApiResultMessage>;
            subjects.Remove(msg.subjectId);

            // Success is read from kind here, because this message type has no resultKind.
            // Failures are mapped through the OpenSocial overload of ExceptionFactory.Create.
            if (msg.kind == ResultKind.Succeeded)
            {
                subject.OnNext(msg);
                subject.OnCompleted();
            }
            else
            {
                subject.OnError(ExceptionFactory.Create(msg));
            }
        }

		void OnOpenPaymentNativeResult(string jsonFromAndroid)
		{
			var msg = JsonMapper.ToObject<PaymentCallbackResult>(jsonFromAndroid);
			
			if (!subjects.ContainsKey(msg.subjectId))
			{
				return; // mayによる呼び出しなので未登録でもエラーにしない
			}
			
			var subject = subjects[msg.subjectId] as Subject<PaymentCallbackResult>;
			subjects.Remove(msg.subjectId);
			
			// Payment replies always go to OnNext and then complete, whatever their kind. A
			// cancelled or failed dialog is reported inside PaymentCallbackResult, not as an
			// error.
			subject.OnNext(msg);
			subject.OnCompleted();
		}
    }
}
