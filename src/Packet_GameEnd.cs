/*
 * Ends a level. First it builds the sync list on NetworkManager from the local sync data, adds an
 * end record and, when boosters were used, one record per booster type. Then it either saves that
 * list offline and answers at once with null, or posts the request and forwards the server reply.
 * The offline choice depends on IsOfflineGameStart, which the game-start requests clear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ReqPacketGameEnd : ReqPacketBase
{
	public int gid;

	public int is_item;

	public int move;

	public int result;

	public int result_reason;

	public int score;

	public int event_type;

	public int event_coupon;

	public int is_move;
}

[Serializable]
public class ResPacketGameEnd : ResPacketBase, IPacketBaseError
{
	public PacketDataGameEnd m_GAME_END;

	public bool IsError()
	{
		return this.m_GAME_END.IsError();
	}
}

public class NetRequestGameEnd : NetRequestBase
{
	private const string subUrl = "m_json_game_end.php";

	public static void Request(ReqPacketGameEnd req, int starPoint, WebCommand<ResPacketGameEnd>.NetReqCompleteHandler callback)
	{
		if (GameMain.main != null)
		{
			// Builds a new list from ListLocalSyncData, so later Add calls here do not change
			// GameMain's list.
			MonoSingleton<NetworkManager>.Instance.listSyncData = new List<object>((IEnumerable<object>)GameMain.main.ListLocalSyncData);
			PacketDataSyncGameEnd packetDataSyncGameEnd = new PacketDataSyncGameEnd();
			packetDataSyncGameEnd.gid = req.gid;
			packetDataSyncGameEnd.result = req.result;
			packetDataSyncGameEnd.result_reason = req.result_reason;
			packetDataSyncGameEnd.score = req.score;
			packetDataSyncGameEnd.star_point = starPoint;
			packetDataSyncGameEnd.move = req.move;
			// event_type, event_coupon and is_move are taken from the manager singletons, not from
			// req.
			packetDataSyncGameEnd.event_type = MonoSingleton<PlayerDataManager>.Instance.eventType;
			packetDataSyncGameEnd.event_coupon = MonoSingleton<ContentsEventManager>.Instance.IngameCoupon;
			packetDataSyncGameEnd.is_move = MonoSingleton<PlayerDataManager>.Instance.isMove;
			MonoSingleton<NetworkManager>.Instance.listSyncData.Add(packetDataSyncGameEnd);
			// Booster records are added only when is_item is 1; nonzero counts are ignored
			// otherwise.
			if (req.is_item == 1)
			{
				for (int i = 0; i < 14; i++)
				{
					// Only nonzero counts produce a record. For example, a count of 2 at index 3
					// adds one record with use_cnt 2 and the iid for booster type 3.
					if (GameMain.main.UsedBoosterCountForSync[i] > 0)
					{
						PacketDataSyncUseItem packetDataSyncUseItem = new PacketDataSyncUseItem();
						packetDataSyncUseItem.gid = req.gid;
						packetDataSyncUseItem.iid = MonoSingleton<ServerDataTable>.Instance.GetBoosterItemIndex((Booster.BoosterType)i);
						packetDataSyncUseItem.use_cnt = GameMain.main.UsedBoosterCountForSync[i];
						MonoSingleton<NetworkManager>.Instance.listSyncData.Add(packetDataSyncUseItem);
					}
				}
			}
		}
		if (MonoSingleton<NetworkManager>.Instance.IsOfflineGameStart)
		{
			MonoSingleton<NetworkManager>.Instance.currentOfflineLevel = req.gid;
			MonoSingleton<NetworkManager>.Instance.SaveOfflineSyncData();
			// Called synchronously with null, so callers must accept a null reply on the offline
			// path.
			callback(null);
		}
		else
		{
			NetworkManager instance = MonoSingleton<NetworkManager>.Instance;
			string subUrl = "m_json_game_end.php";
			ReqPacketGameEnd packet = req;
			WebCommandBase web = WebCommand<ResPacketGameEnd>.MakeForm(subUrl, packet, new WebCommand<ResPacketGameEnd>.NetReqCompleteHandler(delegate(ResPacketGameEnd res)
			{
				callback(res);
			}), false, false, false);
			// Marked before StartNetwork so NetworkManager can recognise the game-end command.
			web.IsGameEndPacket = true;
			instance.StartNetwork(web);
		}
	}
}
