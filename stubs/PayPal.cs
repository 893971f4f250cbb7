// Stand-in for the PayPal API caller (PayPalLibrary.PayPalAPICaller), a billing service that cannot be
// reached here. It answers unpaid: no checkout starts and no payment is confirmed.
namespace PayPalLibrary
{
	public class PayPalAPICaller
	{
		public string ReturnMessage;
		public bool Sandbox;
		public string Address;

		public void SetCredentials(string user, string password, string signature) { }

		public bool ExpressCheckout(string returnURL, string cancelURL, string description, string amount, string currency, bool noShipping)
		{
			ReturnMessage = "PayPal was not reached: this is a stand-in.";
			return false;
		}

		public bool GetShippingDetails() => false;

		public bool ConfirmPayment(string amount, string currency) => false;
	}
}
