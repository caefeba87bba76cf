/*
 * Maps payment field enums to request keys by using the enum's integer value as an index into a
 * fixed array. The array order must match the enums' numeric order, and a value outside the array
 * throws IndexOutOfRangeException.
 */
namespace TORVATRA.OLGID.Unity.Android.Sdk.Api.OpenSocial.Payment
{
    public static class FieldExt
    {
        static readonly string[] Fields = { "callbackUrl", "message", "paymentItems" };
        static readonly string[] ItemFields = { "itemId", "itemName", "unitPrice", "quantity", "description", "imageUrl" };

        public static string GetKey(this PaymentField Value)
        {
            return Fields[(int)Value];
        }

        public static string GetKey(this PaymentItemField Value)
        {
            return ItemFields[(int)Value];
        }
    }
}
