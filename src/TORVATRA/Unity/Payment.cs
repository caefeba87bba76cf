/*
 * Payment record with ids, URLs, nullable status and times, plus items.
 */
namespace TORVATRA.Unity
{

	using System;
	using System.Collections.Generic;

	public class Payment
	{
		public string paymentId;
		public string appId;
		public string userId;
		/// <summary>
		/// Nullable, so an unset value stays null rather than zero.
		/// </summary>
		public int? status;
		public string callbackUrl;
		public string finishPageUrl;
		public string transactionUrl;
		public string message;
		public DateTime? orderedTime;
		public DateTime? executedTime;
		/// <summary>
		/// Starts empty, not null.
		/// </summary>
		public List<PaymentItem> paymentItems = new List<PaymentItem>();
	}
}
