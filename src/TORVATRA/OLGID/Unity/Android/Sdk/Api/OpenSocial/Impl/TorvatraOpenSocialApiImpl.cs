/*
 * Builds and runs OpenSocial requests through a fluent API that stores the method, request type,
 * guid, selector, ids, a parameter dictionary and three result callbacks. Every setter returns the
 * same instance, so calls chain. Subclasses implement ConnectAsync to send the request and report
 * the result through CallOnSuccess, CallOnFailure or CallOnCancel. They also supply GetTag, which
 * Cancel passes to the native plugin. The callback getters hand out a callback only once, so each
 * request fires at most one callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TORVATRA.Unity.Json;
using TORVATRA.OLGID.Unity.OlgId;
using TORVATRA.OLGID.Unity.Android.Sdk;
using UniRx;

namespace TORVATRA.OLGID.Unity.Android.Sdk.Api.OpenSocial.Impl
{
	public abstract class TorvatraOpenSocialApiImpl : ITorvatraOpenSocialApi
	{
		#region Proeprties

		public Method Method { get; protected set; }
		public RequestType RequestType { get; protected set; }
		public string Guid { get; protected set; }
		public string Selector { get; protected set; }
		public List<string> Ids { get; protected set; }

		private TorvatraOpenSocialOnSuccess onSuccess;
		private TorvatraOpenSocialOnFailure onFailure;
		private TorvatraOpenSocialOnCancel onCancel;

		/// <summary>
		/// Reading any of the three callback properties returns its own callback and clears all
		/// three under the same lock, so only the first outcome reported reaches user code. For
		/// example, if Cancel reads OnCancel first, a later CallOnSuccess finds null and does
		/// nothing.
		/// </summary>
		private TorvatraOpenSocialOnSuccess OnSuccess
		{
			get
			{
				TorvatraOpenSocialOnSuccess success = null;

				lock (this)
				{
					success = onSuccess;

					onSuccess = null;
					onCancel = null;
					onFailure = null;
				}

				return success;
			}
			set
			{
				lock (this)
				{
					onSuccess = value;
				}
			}
		}

		private TorvatraOpenSocialOnFailure OnFailure
		{
			get
			{
				TorvatraOpenSocialOnFailure onFailure = null;

				lock (this)
				{
					onFailure = this.onFailure;

					onSuccess = null;
					onCancel = null;
					this.onFailure = null;
				}

				return onFailure;
			}
			set
			{
				lock (this)
				{
					onFailure = value;
				}
			}
		}

		private TorvatraOpenSocialOnCancel OnCancel
		{
			get
			{
				TorvatraOpenSocialOnCancel onCancel = null;

				lock (this)
				{
					onCancel = this.onCancel;

					onSuccess = null;
					this.onCancel = null;
					onFailure = null;
				}

				return onCancel;
			}
			set
			{
				lock (this)
				{
					onCancel = value;
				}
			}
		}

		/// <summary>
		/// Holds the request parameters; ConnectAsync in TorvatraPaymentApi serializes this
		/// dictionary to JSON.
		/// </summary>
		protected Dictionary<string, object> Parameter { get; set; }

		#endregion

		#region Constructor

		/// <summary>
		/// Both collections are created here because later calls lock on them and fill them in
		/// place.
		/// </summary>
		public TorvatraOpenSocialApiImpl ()
		{
			Parameter = new Dictionary<string, object>();
			Ids = new List<string> ();
		}

		#endregion

		#region Functions

		// ITorvatraOpenSocialApi impls
		public ITorvatraOpenSocialApi SetMethod(Method method)
		{
			Method = method;
            return this;
		}

		// ITorvatraOpenSocialApi impls
		public ITorvatraOpenSocialApi SetRequestType(RequestType requestType)
		{
			RequestType = requestType;
            return this;
		}

		// ITorvatraOpenSocialApi impls
		public ITorvatraOpenSocialApi SetGuid(Guid guid)
		{
			Guid = guid.GetValue();
            return this;
		}

		public ITorvatraOpenSocialApi SetGuid(string guid)
		{
			Guid = guid;
            return this;
		}

		// ITorvatraOpenSocialApi impls
		public ITorvatraOpenSocialApi SetSelector(Selector selector)
		{
			Selector = selector.GetValue();
            return this;
		}

		public ITorvatraOpenSocialApi SetSelector(string selector)
		{
			Selector = selector;
            return this;
		}

		// ITorvatraOpenSocialApi impls
		public ITorvatraOpenSocialApi SetId(string id)
		{
			lock (Ids)
			{
				// Clearing first makes each SetId replace the earlier ids rather than append to
				// them; TorvatraPaymentApi.ConnectAsync sends only Ids[0].
				Ids.Clear();

				Ids.Add(id);
			}
            
            return this;
		}

		// ITorvatraOpenSocialApi impls
		public ITorvatraOpenSocialApi SetId(string[] ids)
		{
			lock (Ids)
			{
				Ids.Clear();

				foreach (string id in ids)
				{
					Ids.Add(id);
				}
			}
            
            return this;
		}

		// ITorvatraOpenSocialApi impls
		public  ITorvatraOpenSocialApi SetId(List<string> ids)
		{
			lock (Ids)
			{
				Ids.Clear();

				foreach (string id in ids)
				{
					Ids.Add(id);
				}
			}
            
            return this;
		}

		// ITorvatraOpenSocialApi impls
		public ITorvatraOpenSocialApi AddParameter(string key, object value)
		{
			lock (Parameter)
			{
				// Dictionary.Add throws ArgumentException on a duplicate key, so setting a key
				// twice needs ClearParameter in between.
				Parameter.Add(key, value);
			}
            return this;
		}

		// ITorvatraOpenSocialApi impls
		public ITorvatraOpenSocialApi AddParameter(Dictionary<string, object> dict)
		{
			// The nested AddParameter call takes this same lock again on the same thread, which
			// the Monitor behind lock allows.
			lock (Parameter)
			{
				foreach (string key in dict.Keys)
				{
					AddParameter(key, dict[key]);
				}
			}
            
            return this;
		}

		// ITorvatraOpenSocialApi impls
		public ITorvatraOpenSocialApi AddParameter(string json)
		{
			lock (Parameter)
			{
				// The top-level keys of the JSON object become parameters, with the same
				// duplicate-key rule as single adds.
				var dict = JsonMapper.ToObject<Dictionary<string, object>>(json);
				AddParameter(dict);
			}
            
            return this;
		}
				
		public ITorvatraOpenSocialApi AddParameter(ITorvatraOpenSocialParameter parameter)
		{
			lock (Parameter)
			{
				// Objects such as TorvatraPaymentData contribute the dictionary their
				// BuildParameter returns.
				AddParameter(parameter.BuildParameter());
			}
            return this;
		}

		// ITorvatraOpenSocialApi impls
		public ITorvatraOpenSocialApi ClearParameter()
		{
			lock (Parameter)
			{
				Parameter.Clear();
			}
            return this;
		}

		// ITorvatraOpenSocialApi impls
		public ITorvatraOpenSocialApi SetOnSuccess(TorvatraOpenSocialOnSuccess onSuccess)
		{
			OnSuccess = onSuccess;
            return this;
		}

		// ITorvatraOpenSocialApi impls
		public ITorvatraOpenSocialApi SetOnFailure(TorvatraOpenSocialOnFailure onFailure)
		{
			OnFailure = onFailure;
            return this;
		}

		// ITorvatraOpenSocialApi impls
		public ITorvatraOpenSocialApi SetOnCancel(TorvatraOpenSocialOnCancel onCancel)
		{
			OnCancel = onCancel;
            return this;
		}

		#region abstract
		public abstract void ConnectAsync();
		protected abstract string GetTag();
		#endregion

		public void Cancel()
		{
			// Taking OnCancel here also clears the success and failure callbacks, so a result that
			// arrives after a cancel is dropped.
			var callback = OnCancel;

			// The Immediate scheduler runs the user's cancel callback at once on the calling
			// thread. Only after that is the native cancel queued onto the main thread, using this
			// instance's tag.
			Observable.Start(() => {
				if (callback != null)
					callback(this);

				Observable.Start(() => {
					// Native Method Call
					Client.NativePlugin.CancelOpenSocialRequest (GetTag());
				}, Scheduler.MainThread).Subscribe();
			}, Scheduler.Immediate).Subscribe();
		}

		/// <summary>
		/// Each CallOn helper consumes the callbacks through its property getter, so whichever
		/// helper runs first wins.
		/// </summary>
		protected void CallOnSuccess(TorvatraOpenSocialResponse response)
		{
			var callback = OnSuccess;

			if (callback != null)
				callback(this, response);
		}

		protected void CallOnFailure(TorvatraOpenSocialResponse response)
		{
			var callback = OnFailure;

			if (callback != null)
				callback(this, response);
		}

		protected void CallOnCancel()
		{
			var callback = OnCancel;

			if (callback != null)
				callback(this);
		}


		#endregion
	}
}
