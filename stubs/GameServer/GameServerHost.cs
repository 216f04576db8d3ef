// Stand-in for the game's server: a plain stand-in, not the real service. It listens on 127.0.0.1
// and answers each request line (a JSON object: "packet", "user_id" and the packet's data) with one
// JSON object line, built from the request and a small store of the accounts it created (kept in a
// file when Start is given one, read at start and written on change).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace GameServer
{
	public static class GameServerHost
	{
		// Slot counts of the game's Constants (WEAPON_SLOT_COUNT, ARTIFACT_SLOT_COUNT) and its
		// lobby item kinds.
		const int WeaponSlots = 3, ArtifactSlots = 3, LobbyItems = 5, AddInventorySize = 5;

		class Account
		{
			public int id, exp, cash = 100, gold = 1000, ap = 5 /* Constants.COUNT_AP_MAX */, inventorySize = 20, adCount, nextUid = 1;
			public string name, uniqueId, key, email;
			public int[] record = new int[3];
			public int[] weapons = new int[WeaponSlots], artifacts = new int[ArtifactSlots], lobbyItems = new int[LobbyItems];
			public List<int[]> items = new List<int[]>();
			public Dictionary<int, int[]> quests = new Dictionary<int, int[]>();
			public Dictionary<int, string[]> postals = new Dictionary<int, string[]>();
		}

		static TcpListener listener;
		static Dictionary<int, Account> accounts = new Dictionary<int, Account>();
		static readonly JsonSerializerOptions fields = new JsonSerializerOptions { IncludeFields = true };
		static string file, saved;

		public static int Start(int port, string accountsFile = null)
		{
			accounts.Clear();
			file = accountsFile;
			saved = file != null && File.Exists(file) ? File.ReadAllText(file) : null;
			if (saved != null)
			{
				foreach (KeyValuePair<int, Account> kv in JsonSerializer.Deserialize<Dictionary<int, Account>>(saved, fields)) accounts[kv.Key] = kv.Value;
			}
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			TcpListener l = listener;
			Task.Run(() => accept(l));
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		public static void Stop()
		{
			if (listener != null) listener.Stop();
			listener = null;
		}

		static async Task accept(TcpListener l)
		{
			try
			{
				while (true)
				{
					TcpClient client = await l.AcceptTcpClientAsync();
					_ = Task.Run(() => serve(client));
				}
			}
			catch (Exception) { }
		}

		static void serve(TcpClient client)
		{
			using (client)
			{
				try
				{
					NetworkStream stream = client.GetStream();
					StreamReader reader = new StreamReader(stream, Encoding.UTF8);
					StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false));
					string line;
					while ((line = reader.ReadLine()) != null)
					{
						Dictionary<string, object> reply;
						using (JsonDocument doc = JsonDocument.Parse(line))
						{
							lock (accounts)
							{
								reply = answer(doc.RootElement);
								keep();
							}
						}
						writer.Write(JsonSerializer.Serialize(reply) + "\n");
						writer.Flush();
					}
				}
				catch (IOException) { }
			}
		}

		static Dictionary<string, object> answer(JsonElement req)
		{
			string packet = req.GetProperty("packet").GetString();
			Dictionary<string, object> r = new Dictionary<string, object>();
			// Plain replies echo what the request sent (e.g. buy_index, sku_id, artifact_slot).
			foreach (JsonProperty p in req.EnumerateObject())
			{
				if (p.Name != "packet" && p.Name != "user_id") r[p.Name] = p.Value.Clone();
			}
			r["result"] = 0;

			Account a;
			int userId = req.TryGetProperty("user_id", out JsonElement u) ? u.GetInt32() : 0;
			accounts.TryGetValue(userId, out a);

			switch (packet)
			{
				case "id_check":
				{
					string name = str(req, "user_name");
					if (accounts.Values.Any(x => x.name == name)) return error(1);
					return r;
				}
				case "create_account":
				{
					JsonElement d = req.GetProperty("data");
					string name = d[0].GetString();
					if (accounts.Values.Any(x => x.name == name)) return error(1);
					a = new Account { id = accounts.Count + 1, name = name, uniqueId = d[1].GetString() };
					a.key = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
					a.artifacts[0] = 0;
					for (int i = 1; i < ArtifactSlots; i++) a.artifacts[i] = -1;
					a.postals[1000] = new string[] { "1000", "0", "6", "1", "0", "100", (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 7 * 86400).ToString() };
					accounts[a.id] = a;
					return new Dictionary<string, object> { { "result", 0 }, { "data", new object[] { a.key, a.id } } };
				}
				case "login":
				{
					JsonElement d = req.GetProperty("data");
					accounts.TryGetValue(d[0].GetInt32(), out a);
					if (a == null || decrypt(d[1].GetString(), a.key) != a.uniqueId) return error(2);
					return new Dictionary<string, object> { { "result", 0 }, { "user_name", a.name } };
				}
			}

			// A known user id is answered without a login in this run: a start from the local save sends none.
			if (a == null) return error(3);

			switch (packet)
			{
				case "load_user_info":
					r["user_id"] = a.id; r["exp"] = a.exp; r["cash"] = a.cash; r["gold"] = a.gold;
					r["inventory_size"] = a.inventorySize; r["max_stage_difficulty"] = 0; r["ap"] = a.ap; r["remain_second"] = 0;
					r["charac_count"] = 1;
					r["charac_info"] = new object[] { new Dictionary<string, object> { { "charac_id", 1 }, { "charac_level", 1 } } };
					break;
				case "load_inventory":
					// items {uid, index, grade, exp}, weapon slot uids, artifact slot uids, lobby item counts
					r["data"] = new object[] { a.items.ToArray(), a.weapons, a.artifacts, a.lobbyItems };
					break;
				case "load_quest_info":
					r["quest"] = a.quests.Select(q => new Dictionary<string, object> { { "quest_id", q.Key }, { "quest_value", q.Value[0] }, { "current_step", q.Value[1] } }).ToArray();
					break;
				case "load_stage_record":
					r["record"] = a.record;
					r["purchase_info"] = new int[0];
					break;
				case "load_event":
					r["day"] = 1;
					break;
				case "load_play_info":
				{
					long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
					r["notice"] = new string[] { "Welcome, " + a.name + "!" };
					r["special_stage"] = new string[] { "1_" + (now - 3600) + "_" + (now + 86400) };
					r["ad_count"] = a.adCount;
					break;
				}
				case "load_postal":
					// Each postal: id, text index, item type, item index, grade, count, delete time.
					r["data"] = a.postals.Values.ToArray();
					break;
				case "receive_postal":
				{
					int id = num(req, "postal");
					string[] p;
					if (!a.postals.TryGetValue(id, out p)) return error(4);
					a.postals.Remove(id);
					// {type, uid, index, grade, count}
					r["insert_item_list"] = new object[] { new int[] { int.Parse(p[2]), a.nextUid++, int.Parse(p[3]), int.Parse(p[4]), int.Parse(p[5]) } };
					break;
				}
				case "load_ranking":
					r["data"] = new object[0];
					break;
				case "start_game":
					r["data"] = new string[] { str(req, "stage_key") ?? Guid.NewGuid().ToString("N") };
					r["ap"] = num(req, "ap");
					a.ap -= num(req, "ap");
					break;
				case "end_game":
					a.gold += num(req, "reward_gold");
					a.exp += num(req, "exp");
					r["reward_gold"] = num(req, "reward_gold");
					r["exp"] = a.exp;
					r["score"] = num(req, "score");
					break;
				case "save_user":
					if (!req.TryGetProperty("weapon", out _)) r["weapon"] = a.weapons;
					if (!req.TryGetProperty("artifact", out _)) r["artifact"] = a.artifacts;
					break;
				case "purchase_inventory":
					a.inventorySize += AddInventorySize;
					r["add_size"] = AddInventorySize;
					break;
				case "request_payload":
					r["data"] = Guid.NewGuid().ToString("N");
					break;
				case "update_quest":
					if (req.TryGetProperty("update_quest", out JsonElement list))
					{
						foreach (JsonElement q in list.EnumerateArray())
						{
							int[] v;
							if (!a.quests.TryGetValue(q[0].GetInt32(), out v)) a.quests[q[0].GetInt32()] = v = new int[2];
							v[0] = q[1].GetInt32();
						}
					}
					break;
				case "request_quest_reward":
				{
					int[] v;
					if (!a.quests.TryGetValue(num(req, "index"), out v)) a.quests[num(req, "index")] = v = new int[2];
					r["reward_step"] = ++v[1];
					break;
				}
				case "save_account":
				{
					string email = str(req, "email");
					Account other = accounts.Values.FirstOrDefault(x => x != a && x.email == email && email != null);
					r.Remove("user");
					if (other != null)
					{
						r["user"] = other.id; r["user_name"] = other.name; r["exp"] = other.exp; r["cash"] = other.cash;
					}
					else a.email = email;
					break;
				}
				case "load_account":
				{
					string email = str(req, "email");
					Account linked = accounts.Values.FirstOrDefault(x => x.email == email && email != null) ?? a;
					r["user"] = linked.id;
					break;
				}
				case "process_ad":
					r["ad_count"] = ++a.adCount;
					break;
			}
			return r;
		}

		// Writes the accounts to the file when they have changed.
		static void keep()
		{
			if (file == null) return;
			string json = JsonSerializer.Serialize(accounts, fields);
			if (json == saved) return;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
			File.WriteAllText(file, saved = json);
		}

		static Dictionary<string, object> error(int code)
		{
			return new Dictionary<string, object> { { "result", code } };
		}

		static string str(JsonElement req, string key)
		{
			JsonElement v;
			return req.TryGetProperty(key, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
		}

		static int num(JsonElement req, string key)
		{
			JsonElement v;
			if (!req.TryGetProperty(key, out v)) return 0;
			return v.ValueKind == JsonValueKind.Number ? (int)v.GetDouble() : int.Parse(v.ToString());
		}

		// The login credential: base64 of IV + AES-CBC cipher text, keyed with SHA-256 of the key.
		static string decrypt(string text, string key)
		{
			try
			{
				byte[] all = Convert.FromBase64String(text);
				using (Aes aes = Aes.Create())
				{
					aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
					return Encoding.UTF8.GetString(aes.DecryptCbc(all.AsSpan(16).ToArray(), all.AsSpan(0, 16).ToArray()));
				}
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
