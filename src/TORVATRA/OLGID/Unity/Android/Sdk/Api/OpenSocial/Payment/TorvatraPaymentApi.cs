/*
 * Sends a payment request through the native plugin and turns its outcome into exactly one
 * callback. The callback is cancel for a cancel exception, failure for other errors or non-2xx
 * statuses, and success for 2xx statuses.
 */
using System;
using UnityEngine;
using TORVATRA.Unity.Json;
using TORVATRA.OLGID.Unity.OlgId;
using TORVATRA.OLGID.Unity.Android.Sdk.Api.OpenSocial.Impl;
using UniRx;

namespace TORVATRA.OLGID.Unity.Android.Sdk.Api.OpenSocial.Payment
{
	public class TorvatraPaymentApi : TorvatraOpenSocialApiImpl
	{
		public TorvatraPaymentApi()
		{
			
		}
		
		override public void ConnectAsync()
		{
			// Only the first id is sent; with no ids, null is passed.
			string id = 0 < Ids.Count ? Ids[0] : null;
			string parameter = JsonMapper.ToJson (Parameter).ToString();
			// Each CatchIgnore handles errors of its type and ends the sequence without error.
			// Errors not matched pass on down the chain, so the last Exception handler maps
			// whatever remains to Unknown.
			Client.NativePlugin.CallPayment(GetTag(), Method.GetValue(), RequestType.GetValue(), Guid, Selector, id, parameter ?? String.Empty)
				.CatchIgnore((TorvatraOpenSocialCancelException e) => {
					CallOnCancel();
				})
				.CatchIgnore((TorvatraOpenSocialUnInitializedException e) => {
					CallOnFailure(new TorvatraOpenSocialResponse(TorvatraOpenSocialResponse.ErrorKind.UnInitializeError));
				})
				.CatchIgnore((TorvatraOpenSocialInterruptedException e) => {
					CallOnFailure(new TorvatraOpenSocialResponse(TorvatraOpenSocialResponse.ErrorKind.InterruptError));
				})
				.CatchIgnore((TorvatraOpenSocialNetworkException e) => {
					CallOnFailure(new TorvatraOpenSocialResponse(TorvatraOpenSocialResponse.ErrorKind.NetworkError));
				})
				.CatchIgnore((TorvatraOpenSocialException e) => {
					CallOnFailure(new  TorvatraOpenSocialResponse(e.HttpStatus, TorvatraOpenSocialResponse.ErrorKind.HttpStatusError, e.ErrorResponseMessage));
				})
				.CatchIgnore((Exception e) => {
					CallOnFailure(new TorvatraOpenSocialResponse(TorvatraOpenSocialResponse.ErrorKind.Unknown));
				})
				.Subscribe(result => {
					var response = new TorvatraOpenSocialResponse(result.httpStatusCode, result.resultJson);

					// Integer division takes the status class: 204/100 is 2, so it succeeds, while
					// 302/100 is 3, so it fails with the response.
					if (result.httpStatusCode / 100  == 2)
						CallOnSuccess(response);
					else
						CallOnFailure(response);
				});
			
		}

		/// <summary>
		/// The instance hash code is used as the tag, so this request and a later Cancel on the
		/// same object pass the same tag.
		/// </summary>
		protected override string GetTag () {
			return GetHashCode().ToString();
		}
	}
}
