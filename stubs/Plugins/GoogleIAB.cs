// Stand-in for Prime31's Android Google Play billing plug-in (GoogleIAB), written for this project: never charges.
using System;

namespace Prime31
{
	public static class GoogleIAB
	{
		// Nothing in the game sets this; only a test's own call makes purchases go through.
		public static bool approvePurchases;

		// Asks the store to buy the product; returns whether the purchase went through.
		public static bool purchaseProduct(string sku)
		{
			Console.WriteLine("GoogleIAB purchase: " + sku + (approvePurchases ? " approved" : " declined"));
			return approvePurchases;
		}

		// The store's price text for the product; no price is ever known here.
		public static string getPrice(string sku)
		{
			return null;
		}
	}
}
