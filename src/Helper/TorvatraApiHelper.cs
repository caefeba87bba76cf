/*
 * Sends profile, payment and text inspection requests through RestApiHelper.Request and reports
 * each outcome through public fields. Each call sets _apiConnection to Loading (1) and clears
 * _apiResult, then the subscription sets _apiConnection to Result (2) on success or error; callers
 * poll these fields rather than receive a callback. _apiResult turns true only on success, and
 * _textId carries the id from a post. Starting a new call while one is pending writes the same
 * fields, so they show whichever response arrives last.
 */
using TORVATRA;
using TORVATRA.Unity;
using static Entity.TorvatraEntity;
using Manager;
using System;
using UniRx;

namespace Helper
{
	public class TorvatraApiHelper : SingletonMonoBehaviourFast<TorvatraApiHelper>
	{
		/// <summary>
		/// Values stored in _apiConnection; the payment and inspection methods write the raw
		/// numbers 1 and 2 for Loading and Result.
		/// </summary>
		public enum ApiStatus : int
		{
			NoConection = 0,
			Loading = 1,
			Result = 2,
		}

		public Person person;
		public int _apiConnection;
		public bool _apiResult;
		public string _textId = string.Empty;

		public void GetPersonId()
		{
			this._apiConnection = (int)TorvatraApiHelper.ApiStatus.Loading;
			this._apiResult = false;
			RestApiHelper.Request.GetMyProfile(null).Subscribe(delegate (RestApiResult<Person> result)
			{
				this.person = result.GetFirstEntry();
				UnityEngine.Debug.Log("ユーザーID: " + this.person.id);
				UnityEngine.Debug.Log("ニックネーム: " + this.person.nickname);
				this._apiResult = true;
				this._apiConnection = (int)TorvatraApiHelper.ApiStatus.Result;
			}, delegate (Exception ex)
			{
				// On error, person keeps its previous value and _apiResult stays false.
				this._apiConnection = (int)TorvatraApiHelper.ApiStatus.Result;
			});
		}

		public void PaymentApi(PaymentItemInfo paymentItemInfo)
		{
			Payment payment = new Payment();
			// Example: base "B", user 10, itemId "x", type 3, platform 1 and version "1.0" give
			// "B10/x/3/1/1.0"; the base is joined to the user id with no separator.
			payment.callbackUrl = string.Format("{0}{1}/{2}/{3}/{4}/{5}", new object[]
			{
				EnvironmentManager.AndroidPaymentURI("payment_callback"),
				HttpManager._userId,
				paymentItemInfo.itemId,
				paymentItemInfo.itemTypeId,
				EnvironmentManager.PlatformId().ToString(),
				DeviceHelper.AppVersion()
			}
			);
			payment.finishPageUrl = EnvironmentManager.AndroidPaymentURI("payment_finish") + HttpManager._userId;
			payment.message = paymentItemInfo.itemName;
			PaymentItem item = new PaymentItem();
			// The item id joins type id and item id with a dash, such as "3-x".
			item.itemId = paymentItemInfo.itemTypeId.ToString() + "-" + paymentItemInfo.itemId;
			item.itemName = paymentItemInfo.itemName;
			// int.Parse throws on a non-numeric point before the status fields are touched, so a
			// failed parse leaves _apiConnection at its previous value.
			item.unitPrice = new int?(int.Parse(paymentItemInfo.point));
			item.quantity = new int?(paymentItemInfo.quantity);
			item.imageUrl = paymentItemInfo.imageUrl;
			item.description = paymentItemInfo.description;
			payment.paymentItems.Add(item);
			this._apiConnection = 1;
			this._apiResult = false;
			RestApiHelper.Request.PostPayment(payment, null).Subscribe(delegate (RestApiResult<Payment> result)
			{
				Payment firstEntry = result.GetFirstEntry();
				string text = "ペイメント ID: " + firstEntry.paymentId;
				UnityEngine.Debug.Log(text);
				UnityEngine.Debug.Log("ステータス: " + firstEntry.status);
				UnityEngine.Debug.Log("注文日時: " + firstEntry.orderedTime);
				// After the payment is created the purchase view opens, and each event it emits,
				// whatever its kind, ends the wait by setting _apiConnection to 2.
				SdkPlugin.OpenPaymentViewAsObservable(firstEntry).Subscribe(delegate (WebViewEvent resResult)
				{
					UnityEngine.Debug.Log(resResult.kind.ToString());
					if (resResult.kind == WebViewEventKind.Succeeded)
					{
						UnityEngine.Debug.Log("購入に成功しました。");
						UnityEngine.Debug.Log("ペイメント ID: " + resResult.value);
						// Only a Succeeded event records the spend and sets _apiResult.
						DMP.Spend(System.Double.Parse(paymentItemInfo.point));
						this._apiResult = true;
					}
					else if (resResult.kind == WebViewEventKind.Failed)
					{
						UnityEngine.Debug.Log("購入に失敗しました。");
					}
					else if (resResult.kind == WebViewEventKind.Cancelled)
					{
						UnityEngine.Debug.Log("購入がキャンセルされました。");
					}
					this._apiConnection = 2;
				}, delegate (Exception ex)
				{
					UnityEngine.Debug.LogException(ex);
					this._apiConnection = 2;
				});
			}, delegate (Exception ex)
			{
				UnityEngine.Debug.LogException(ex);
				this._apiConnection = 2;
			});
		}


		public void PostInspectionApi(string postText)
		{
			this._apiConnection = 1;
			this._apiResult = false;
			this._textId = string.Empty;
			RestApiHelper.Request.PostInspection(postText, null).Subscribe(delegate (RestApiResult<UserText> result)
			{
				UserText firstEntry = result.GetFirstEntry();
				UnityEngine.Debug.Log("ユーザーテキスト ID: " + firstEntry.textId);
				UnityEngine.Debug.Log("テキスト内容: " + firstEntry.data);
				UnityEngine.Debug.Log("状態: " + firstEntry.status);
				int? status = firstEntry.status;
				// Status 0 or 1 counts as accepted and keeps the text id; any other status, or
				// none, leaves _apiResult false and _textId empty.
				if ((status.GetValueOrDefault() == 0 && status != null) || (status.GetValueOrDefault() == 1 && status != null))
				{
					this._textId = firstEntry.textId;
					this._apiResult = true;
				}
				this._apiConnection = 2;
			}, delegate (Exception ex)
			{
				UnityEngine.Debug.LogException(ex);
				this._apiConnection = 2;
			});
		}

		public void PutInspectionApi(string postText, string textId)
		{
			this._apiConnection = 1;
			this._apiResult = false;
			// _textId is cleared here and not set again, even on success.
			this._textId = string.Empty;
			RestApiHelper.Request.PutInspection(textId, postText).Subscribe(delegate (RestApiResult<Unit> result)
			{
				UnityEngine.Debug.Log("ユーザーテキスト更新成功");
				this._apiResult = true;
				this._apiConnection = 2;
			}, delegate (Exception ex)
			{
				UnityEngine.Debug.LogException(ex);
				this._apiConnection = 2;
			});
		}
	}
}
