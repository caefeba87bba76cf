namespace TORVATRA.OLGID.Unity.OlgId
{
	/// <summary>
	/// Outcome of the payment confirmation dialog (Client.OpenPaymentConfirmView): the dialog's
	/// PaymentDialogResult as an int, the payment id and, on failure, why.
	/// </summary>
	public struct PaymentConfirmResult
	{
		public int Kind;
		public string PaymentId;
		public PaymentDialogErrorKind ErrorKind;

		internal PaymentConfirmResult(int kind, string paymentId, PaymentDialogErrorKind errorKind)
		{
			Kind = kind;
			PaymentId = paymentId;
			ErrorKind = errorKind;
		}
	}
}
