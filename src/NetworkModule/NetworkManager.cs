using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace NetworkModule
{
	/// <summary>
	/// Sends one packet at a time to the server named by the GAME_SERVER setting ("host:port"):
	/// one JSON line {"packet": name, "user_id": the saved user id, ...data} out (a start from the
	/// save sends no login), one JSON object line back. The reply is decoded into the shapes the
	/// handlers cast to and given to PacketHandler.
	/// </summary>
	public class NetworkManager : MonoBehaviour
	{
		private static NetworkManager instance;

		public static NetworkManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = (NetworkManager)FindObjectOfType(typeof(NetworkManager));
					if (instance == null)
					{
						instance = new GameObject("NetworkManager").AddComponent<NetworkManager>();
					}
				}
				return instance;
			}
		}

		private PacketInfo lastPacket;
		private Dictionary<string, object> lastData;

		public IEnumerator sendData(PacketInfo packet, Dictionary<string, object> data = null)
		{
			// Kept so the network error box can send it again.
			lastPacket = packet;
			lastData = data;

			Dictionary<string, object> request = data == null ? new Dictionary<string, object>() : new Dictionary<string, object>(data);
			request["packet"] = packet.ToString();
			request["user_id"] = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.userId);
			string line = JsonSerializer.Serialize(request);

			Task<string> task = Task.Run(() => exchange(line));
			while (!task.IsCompleted)
			{
				yield return null;
			}

			if (task.IsFaulted || task.Result == null)
			{
				Debug.Log("NetworkManager: " + packet + " failed: " + (task.Exception != null ? task.Exception.GetBaseException().Message : "no reply"));
				onDisconnect();
				yield break;
			}

			Dictionary<string, object> reply;
			using (JsonDocument doc = JsonDocument.Parse(task.Result))
			{
				reply = decode(doc.RootElement) as Dictionary<string, object>;
			}
			PacketHandler.Instance.handling(packet, reply);
		}

		public void retrySendData()
		{
			StartCoroutine(sendData(lastPacket, lastData));
		}

		/// <summary>
		/// Drops the exchange and shows the network error box (retry resends the last packet).
		/// </summary>
		public void onDisconnect()
		{
			UIMessageBox.showOkCanel("NetworkError", Localization.Get(LocalizationTag.UI_MENU_RETRY), Localization.Get(LocalizationTag.UI_MENU_END), UIMessageBox.networkErrorRetry, UIMessageBox.networkErrorExit);
		}

		private static string exchange(string line)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			int colon = server.LastIndexOf(':');
			using (TcpClient client = new TcpClient())
			{
				client.ReceiveTimeout = 10000;
				client.Connect(server.Substring(0, colon), int.Parse(server.Substring(colon + 1)));
				NetworkStream stream = client.GetStream();
				StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false));
				writer.Write(line + "\n");
				writer.Flush();
				return new StreamReader(stream, Encoding.UTF8).ReadLine();
			}
		}

		/// <summary>
		/// number -> int (double if not whole), arrays of ints -> int[], of numbers -> double[],
		/// of strings -> string[], of objects -> Dictionary[], anything else (or empty) -> object[].
		/// </summary>
		private static object decode(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						dict[p.Name] = decode(p.Value);
					}
					return dict;
				case JsonValueKind.Array:
					object[] a = e.EnumerateArray().Select(decode).ToArray();
					if (a.Length == 0) return a;
					if (a.All(x => x is int)) return a.Cast<int>().ToArray();
					if (a.All(x => x is int || x is double)) return a.Select(Convert.ToDouble).ToArray();
					if (a.All(x => x is string)) return a.Cast<string>().ToArray();
					if (a.All(x => x is Dictionary<string, object>)) return a.Cast<Dictionary<string, object>>().ToArray();
					return a;
				case JsonValueKind.Number:
					int i;
					if (e.TryGetInt32(out i)) return i;
					return e.GetDouble();
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
			}
			return null;
		}
	}
}
