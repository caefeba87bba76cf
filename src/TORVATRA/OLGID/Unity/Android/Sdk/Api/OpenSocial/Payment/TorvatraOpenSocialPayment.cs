/*
 * Payment states (Created is 1, then 2 to 4) and the keys of a payment request and its items.
 */
namespace TORVATRA.OLGID.Unity.Android.Sdk.Api.OpenSocial.Payment
{
	public enum TorvatraPaymentStatus
	{
		Created = 1, Complete, Cancel, Error
	}

	/// <summary>
	/// API Payment field
	/// </summary>
	public enum PaymentField
	{
		CallbackURL, Message, Items
	}
	public enum PaymentItemField
	{
		Id, Name, UnitPrice, Quantity, Description, ImageUrl
	}
}
