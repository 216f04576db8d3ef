/*
 * Maps each packet to one reply handler; adding a handler for a packet that already has one
 * replaces it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NetworkModule
{
	public delegate void OnNetResult(Dictionary<string, object> resultData);

	/// <summary>
	/// Table of reply handlers, one per packet.
	/// </summary>
	public class PacketDelegate : ScriptableObject
	{
		private Dictionary<PacketInfo, OnNetResult> delegates = new Dictionary<PacketInfo, OnNetResult>();

		public void addDelegate(PacketInfo packet, OnNetResult handler)
		{
			delegates[packet] = handler;
		}

		public Delegate getDelegate(PacketInfo packet)
		{
			OnNetResult handler;
			// On a miss TryGetValue leaves handler null, so the lookup returns null instead of
			// throwing.
			delegates.TryGetValue(packet, out handler);
			return handler;
		}
	}
}
