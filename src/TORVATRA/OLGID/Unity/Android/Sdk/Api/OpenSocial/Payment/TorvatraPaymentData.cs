/*
 * Collects a payment's message, callback URL and items, and flattens them into a parameter
 * dictionary. AddParameter takes that dictionary in through BuildParameter.
 */
using System;
using System.Collections.Generic;
using TORVATRA.Unity.Json;
using TORVATRA.OLGID.Unity.OlgId;

namespace TORVATRA.OLGID.Unity.Android.Sdk.Api.OpenSocial.Payment
{
	public class TorvatraPaymentData : ITorvatraOpenSocialParameter
	{
		public TorvatraPaymentData()
		{
			Items = new List<TorvatraPaymentItem>();
		}

		public List<TorvatraPaymentItem> Items { get; private set; }
		public String CallbackUrl { get; private set; }
		public String Message { get; private set; }

		public TorvatraPaymentData AddItem(TorvatraPaymentItem Item)
		{
			// Null items are skipped silently.
			if (Item != null)
				Items.Add(Item);

			return this;
		}

		public TorvatraPaymentData SetCallbackUrl(String CallbackUrl)
		{
			this.CallbackUrl = CallbackUrl;
			return this;
		}

		public TorvatraPaymentData SetMessage(String Message)
		{
			this.Message = Message;
			return this;
		}

		#region ITorvatraOpenSocialParameter impls
		public Dictionary<string, object> BuildParameter()
		{
			var param = new Dictionary<String, object>();

			param.Add(PaymentField.Message.GetKey(), Message);
			param.Add(PaymentField.CallbackURL.GetKey(), CallbackUrl);

			var itemDictList = new List<Dictionary<string, object>>();

			foreach (TorvatraPaymentItem item in Items)
			{
				itemDictList.Add(item.BuildParameter());
			}

			// The items go in as a list of per-item dictionaries, so the JSON holds an array of
			// objects. An empty Items list still adds the key with an empty array.
			param.Add(PaymentField.Items.GetKey(), itemDictList);

			return param;
		}
		#endregion
	}
}
