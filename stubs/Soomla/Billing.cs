// Stand-in for the app store's in-app billing that the store SDK asks for real-money purchases (not rebuilt).
// It takes no money: every purchase is answered unpaid and no past purchase is found. Only a test's own
// `Billing.AnswerPaid = true` makes it answer paid; nothing else sets it.
namespace Soomla.Store
{
	public static class Billing
	{
		public static bool AnswerPaid;

		internal static bool Purchase(string productId, double price)
		{
			UnityEngine.Debug.Log("Billing: " + productId + " (" + price + ") " + (AnswerPaid ? "paid" : "not paid"));
			return AnswerPaid;
		}
	}
}
