// Stand-in for the PayPalLibrary billing service: it answers unpaid, so every call is refused.
namespace PayPalLibrary
{
	public class PayPalAPICaller
	{
		public string ReturnMessage = string.Empty;
		public bool Sandbox;
		public string Address = string.Empty;

		public void SetCredentials(string userName, string password, string signature) { }

		public bool ExpressCheckout(string returnURL, string cancelURL, string description, string amount, string currency, bool noShipping)
		{
			ReturnMessage = "Express checkout refused: PayPal is not available here.";
			return false;
		}

		public bool GetShippingDetails() => false;

		public bool ConfirmPayment(string amount, string currency) => false;
	}
}
