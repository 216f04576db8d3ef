namespace NetworkModule
{
	/// <summary>
	/// Every packet the game exchanges with the server. Replies to packets ordered after
	/// client_req_sudden_packet (the player's own actions) may carry quest progress, which
	/// PacketHandler.handling applies; the account and load packets before it never do.
	/// </summary>
	public enum PacketInfo
	{
		id_check,
		create_account,
		login,
		load_user_info,
		load_inventory,
		load_quest_info,
		load_stage_record,
		load_event,
		load_play_info,
		load_postal,
		load_ranking,
		request_payload,
		save_account,
		load_account,

		client_req_sudden_packet,

		start_game,
		end_game,
		stage_clear,
		continue_game,
		exit_game,
		add_cash,
		save_user,
		levelup_item,
		compound_item,
		sell_item,
		buy_item,
		receive_postal,
		purchase_inventory,
		buy_character,
		levelup_character,
		buy_equip_slot,
		update_quest,
		request_quest_reward,
		process_ad,
	}
}
