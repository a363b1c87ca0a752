// Stand-in for the game server's check of a Google Play purchase with Google: the purchase token must be the
// signature that the billing stand-in (stubs/Device/GooglePlayBilling.cs) gives a purchase it completed.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		const string GooglePlaySigningKey = "naval-battle-google-play-stand-in";

		static bool SignedByGooglePlay(JsonObject req)
		{
			string data = Json.Str(req, "orderId") + "|" + Json.Str(req, "productId") + "|" + Json.Long(req, "purchaseTime");
			using(HMACSHA256 h = new HMACSHA256(Encoding.UTF8.GetBytes(GooglePlaySigningKey)))
				return Json.Str(req, "token") == Convert.ToBase64String(h.ComputeHash(Encoding.UTF8.GetBytes(data)));
		}
	}
}
