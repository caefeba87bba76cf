/*
 * Item with id, name, nullable price and quantity, image, description.
 */
namespace TORVATRA.Unity
{
	public class PaymentItem
	{
		public string itemId;
		public string itemName;
		public int? unitPrice;
		public int? quantity;
		public string imageUrl;
		public string description;
	}
}
