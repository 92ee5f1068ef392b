// Stand-in for the IGAWorks (Adbrix) analytics plugin for Android: every call is kept by writing
// it to the console.
using System;

namespace IgaworksUnityAOS
{
	public class IgaworksUnityPluginAOS
	{
		static void Write(string call) { Console.WriteLine("[Adbrix] " + call); }

		public static void InitPlugin() { Write("InitPlugin"); }

		public class Common
		{
			public static void setUserId(string userId) { Write("setUserId " + userId); }
			public static void startApplication() { Write("startApplication"); }
			public static void startSession() { Write("startSession"); }
			public static void endSession() { Write("endSession"); }
		}

		public class Adbrix
		{
			public enum Currency { CH_CNY }

			public static void firstTimeExperience(string name) { Write("firstTimeExperience " + name); }
			public static void retention(string name) { Write("retention " + name); }

			public static void purchase(string orderId, string productId, string productName, double price, int quantity, Currency currency, string category)
			{
				Write(string.Format("purchase order={0} product={1} name={2} price={3} quantity={4} currency={5} category={6}", orderId, productId, productName, price, quantity, currency, category));
			}
		}
	}
}
