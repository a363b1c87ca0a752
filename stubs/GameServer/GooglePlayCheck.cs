// Stand-in for the game server's check of a Google Play purchase with Google: the purchase token must be the
// signature of a purchase, which only this server's own SignPurchase makes (a test hands it to the billing stand-in).
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// Google's key for this game: a new one for each server, known only inside its own process.
		readonly byte[] googlePlayKey = RandomNumberGenerator.GetBytes(32);

		// Google's signature of a purchase; a test hands this to the billing stand-in to have one purchase paid.
		public string SignPurchase(string orderId, string productId, long purchaseTime)
		{
			return Convert.ToBase64String(HMACSHA256.HashData(googlePlayKey, Encoding.UTF8.GetBytes(orderId + "|" + productId + "|" + purchaseTime)));
		}

		bool SignedByGooglePlay(JsonObject req)
		{
			// This compares the token with an HMAC under this process's own key. Google Play
			// itself issues purchase tokens that a server checks by asking Google's Play Developer
			// API.
			return Json.Str(req, "token") == SignPurchase(Json.Str(req, "orderId"), Json.Str(req, "productId"), Json.Long(req, "purchaseTime"));
		}
	}
}
