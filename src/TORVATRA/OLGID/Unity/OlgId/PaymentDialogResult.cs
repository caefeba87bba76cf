/*
 * Lists how a payment dialog can end; values start at 1, so a default zero names none.
 */
namespace TORVATRA.OLGID.Unity.OlgId {
	public enum PaymentDialogResult {
		Close = 1,
		Cancel = 2,
		Error = 3
	}
}
