/*
 * Holds the result of a payment request. Lower-case properties with public setters and internal
 * getters take the values. Capitalized properties expose them read-only. TorvatraPaymentResponse
 * wraps one entry and forwards its properties, and Client.OpenPaymentConfirmView reads PaymentId
 * and TransactionUrl from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TORVATRA.OLGID.Unity.Android.Sdk.Api.OpenSocial.Payment
{
	[Serializable]
	public class TorvatraPaymentResponseEntry
	{
		public TorvatraPaymentResponseEntry ()
		{
		}
			
		//決済情報を一意に識別するID
		public String paymentId { internal get; set; }
		public String PaymentId {
			get {
				return paymentId;
			}
		}

		//決済情報のステータス
		public TorvatraPaymentStatus status { internal get; set; }
		public TorvatraPaymentStatus Status {
			get {
				return status;
			}
		}

		//リクエストに含まれる、 message
		public String message { internal get; set; }
		public String Message {
			get {
				return message;
			}
		}

		//決済完了判定の際に利用するURL
		public String transactionUrl { internal get; set; }
		public String TransactionUrl {
			get {
				return transactionUrl;
			}
		}

		//購入日時
		public String orderedTime { internal get; set; }
		public String OrderedTime {
			get {
				return orderedTime;
			}
		}

		//リクエストに含まれるアイテム情報の一覧
		public List<TorvatraPaymentItem> paymentItems { internal get; set; }
		public List<TorvatraPaymentItem> Items {
			get {
				return paymentItems;
			}
		}
		
	}

	[Serializable]
	public class TorvatraPaymentResponse
	{
		public TorvatraPaymentResponse ()
		{
			
		}

		/// <summary>
		/// Only this class can read the entry, through the forwarding properties below.
		/// </summary>
		public TorvatraPaymentResponseEntry entry { private get; set; }

		/// <summary>
		/// Every forwarding property reads through entry, so entry must be set before any of them
		/// is read.
		/// </summary>
		public String PaymentId {
			get {
				return entry.paymentId;
			}
		}
		
		public TorvatraPaymentStatus Status {
			get {
				return entry.status;
			}
		}
		public String Message {
			get {
				return entry.message;
			}
		}

		public String TransactionUrl {
			get {
				return entry.transactionUrl;
			}
		}

		public String OrderedTime {
			get {
				return entry.orderedTime;
			}
		}

		public List<TorvatraPaymentItem> Items {
			get {
				return entry.paymentItems;
			}
		}
	}
		
}
