using System.Collections.Generic;
using System.Xml;
using Engine;

namespace Xmls
{
	/// <summary>
	/// The store products (xml/payments). Each payment names its reward parser in "file": none for
	/// bank packs and energy ("purchase"), "offers" for offers, "actions" for actions and "game"
	/// for chests, whose "id" and "sub" pick the sub-chest.
	/// </summary>
	public class PaymentsXmlWrapper : XmlWrapper
	{
		public PaymentsXmlWrapper(IResourceManager resourceManager) : base(resourceManager, "xml/payments")
		{
		}

		/// <summary>
		/// The root node, whose children are the payments.
		/// </summary>
		public XmlNode paymentsXml()
		{
			return root;
		}

		/// <summary>
		/// All payments in file order; the bank lists its gold packs first, then its money packs.
		/// </summary>
		public List<XmlNode> getPayments()
		{
			return root != null ? children(root, "payment") : null;
		}

		/// <summary>
		/// A bank or energy payment (no "file") by id.
		/// </summary>
		public XmlNode getPaymentById(string id)
		{
			return getPayments().Find(x => attr(x, "file") == string.Empty && attr(x, "id") == id);
		}

		/// <summary>
		/// The payment sold under this store product id, or its former id.
		/// </summary>
		public XmlNode getPaymentByPurchaseId(string productId)
		{
			return getPayments().Find(x => attr(x, "purchase_id") == productId || attr(x, "old_purchase_id") == productId);
		}

		/// <summary>
		/// The payment of an offer by the offer's id.
		/// </summary>
		public XmlNode getOfferById(string id)
		{
			return getPayments().Find(x => attr(x, "file") == "offers" && attr(x, "id") == id);
		}

		/// <summary>
		/// The payment of one sub-chest of a chest.
		/// </summary>
		public XmlNode getChestById(string chestId, string subId)
		{
			return getPayments().Find(x => attr(x, "file") == "game" && attr(x, "id") == chestId && attr(x, "sub") == subId);
		}
	}
}
