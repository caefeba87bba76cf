/*
 * Describes one purchasable item. It keeps every value in public lower-case string properties
 * whose names match the item keys in FieldExt. Capitalized properties with private setters wrap
 * that storage, and BuildParameter turns them into a dictionary. Setters return the item for
 * chaining.
 */
using System;
using System.Collections.Generic;
using TORVATRA.Unity.Json;
using TORVATRA.OLGID.Unity.OlgId;

namespace TORVATRA.OLGID.Unity.Android.Sdk.Api.OpenSocial.Payment
{
	/// <summary>
	/// Torvatra payment item.
	/// You can set parameters by executing setXXX() method.
	/// </summary>
	public class TorvatraPaymentItem : ITorvatraOpenSocialParameter
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="TorvatraPaymentItem"/> class.
		/// </summary>
		public TorvatraPaymentItem()
		{
		}

		public String Id
		{
			get { return itemId; }
			private set { itemId = value; }
		}

		/// <summary>
		/// This property is the actual storage for Id; it can also be set directly because its
		/// setter is public.
		/// </summary>
		public String itemId { get; set; }

		public String Name
		{
			get { return itemName; }
			private set { itemName = value; }
		}

		public String itemName { get; set; }

		public Int32 UnitPrice
		{
			private set { unitPrice = value.ToString(); }
			// Price is kept as a string and parsed on read; SetUnitPrice(120) stores "120", and
			// reading it returns 120. Price and quantity must be set before they are read, since
			// Int32.Parse throws on null.
			get { return Int32.Parse(unitPrice); }
		}

		public String unitPrice { get; set; }
		public Int32 Quantity
		{
			private set { quantity = value.ToString(); }
			get { return Int32.Parse(quantity); }
		}

		public String quantity { get; set; }
		public String Description
		{
			get { return description; }
			private set { description = value; }
		}

		public String description { get; set; }

		public String ImageUrl
		{
			get { return imageUrl; }
			private set { imageUrl = value; }
		}

		public String imageUrl { get; set; }

		public TorvatraPaymentItem SetId(String Id)
		{
			this.Id = Id;
			return this;
		}


		public TorvatraPaymentItem SetName(String Name)
		{
			this.Name = Name;
			return this;
		}

		public TorvatraPaymentItem SetUnitPrice(Int32 UnitPrice)
		{
			this.UnitPrice = UnitPrice;
			return this;
		}


		public TorvatraPaymentItem SetQuantity(Int32 Quantity)
		{
			this.Quantity = Quantity;
			return this;
		}


		public TorvatraPaymentItem SetDescription(String Description)
		{
			this.Description = Description;
			return this;
		}

		public TorvatraPaymentItem SetImageUrl(String ImageUrl)
		{
			this.ImageUrl = ImageUrl;
			return this;
		}

		#region ITorvatraOpenSocialParameter impls
		public Dictionary<string, object> BuildParameter()
		{
			var param = new Dictionary<String, object>();

			// The keys come from PaymentItemField.GetKey. UnitPrice and Quantity are added as
			// parsed Int32 values, and the other fields as strings.
			param.Add(PaymentItemField.Id.GetKey(), Id);
			param.Add(PaymentItemField.Name.GetKey(), Name);
			param.Add(PaymentItemField.ImageUrl.GetKey(), ImageUrl);
			param.Add(PaymentItemField.Description.GetKey(), Description);
			param.Add(PaymentItemField.UnitPrice.GetKey(), UnitPrice);
			param.Add(PaymentItemField.Quantity.GetKey(), Quantity);

			return param;
		}
		#endregion
	}
}
