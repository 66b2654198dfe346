// Stand-ins for the payment plugins the game reaches through the Android Java bridge (Java classes
// com.galsavik.unityplugin.AlipayPlugin and UnionPayPlugin, created with the player's activity; the AlviRo
// plugin's Pay is in AlviRoPlugin.cs), which are not part of this repository. Billing in real money is not
// rebuilt: a payment is answered unpaid, so no gems come of it.
using System;

namespace Plugins
{
	public static class Billing
	{
		/// <summary>The payment's answer, in the game's log.</summary>
		internal static void Pay(string Channel, string Order)
		{
			Console.Error.WriteLine(Channel + " payment " + Order + ": unpaid, no gems");
		}
	}

	public class AlipayPlugin
	{
		public void doAlipay(string OrderInfo) { Billing.Pay("Alipay", OrderInfo); }
	}

	public class UnionPayPlugin
	{
		public void doUnionPay(string OrderInfo) { Billing.Pay("UnionPay", OrderInfo); }
	}
}
