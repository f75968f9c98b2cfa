// Stand-in for the game's server: a small program on 127.0.0.1 at the port it is given. It answers
// the game's config request and records the daily-bonus POST, from state that it keeps while it
// runs. A request with id 0, or an id it does not know, gets a new user id; a user's daily bonus is
// active until that user posts that it was taken. Free coins and the ad network are its settings.
//
//   dotnet run --project stubs/GameServer -- PORT [FREE_COINS] [AD_NETWORK]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

public static class GameServer {

	public static void Main (string[] args) {
		int port = args.Length > 0 ? int.Parse (args [0]) : 5080;
		int freeCoins = args.Length > 1 ? int.Parse (args [1]) : 50;
		int adNetwork = args.Length > 2 ? int.Parse (args [2]) : 0;
		Dictionary<int, bool> dailyBonus = new Dictionary<int, bool> ();

		HttpListener listener = new HttpListener ();
		listener.Prefixes.Add ("http://127.0.0.1:" + port + "/");
		listener.Start ();
		Console.WriteLine ("[server] listening on 127.0.0.1:" + port);

		while (true) {
			HttpListenerContext context = listener.GetContext ();
			HttpListenerRequest request = context.Request;
			string reply = null;
			int id;
			if (request.Url.AbsolutePath == "/api/games/mad_car_config") {
				if (!int.TryParse (request.QueryString ["id"], out id) || !dailyBonus.ContainsKey (id)) {
					id = dailyBonus.Count + 1;
					dailyBonus [id] = true;
					Console.WriteLine ("[server] new user " + id);
				}
				reply = "{\"user\":{\"id\":" + id + ",\"is_daily_bonus_active\":" + Json (dailyBonus [id]) + "},"
					+ "\"game_config\":{\"free_coins\":" + freeCoins + ",\"defaultAdNetwork\":" + adNetwork + "}}";
			} else if (request.Url.AbsolutePath == "/api/games/update_mad_car_user_daily_bonus_status" && request.HttpMethod == "POST") {
				string body = new StreamReader (request.InputStream).ReadToEnd ();
				Match user = Regex.Match (body, "\"id\"\\s*:\\s*(\\d+)");
				Match active = Regex.Match (body, "\"is_daily_bonus_active\"\\s*:\\s*(true|false)");
				if (user.Success && active.Success && dailyBonus.ContainsKey (id = int.Parse (user.Groups [1].Value))) {
					dailyBonus [id] = active.Groups [1].Value == "true";
					Console.WriteLine ("[server] user " + id + " daily bonus " + (dailyBonus [id] ? "active" : "taken"));
					reply = "{\"id\":" + id + ",\"is_daily_bonus_active\":" + Json (dailyBonus [id]) + "}";
				}
			}
			context.Response.StatusCode = reply == null ? 404 : 200;
			byte[] bytes = Encoding.UTF8.GetBytes (reply ?? "{\"error\":\"not found\"}");
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write (bytes, 0, bytes.Length);
			context.Response.Close ();
		}
	}

	static string Json (bool value) {
		return value ? "true" : "false";
	}
}
