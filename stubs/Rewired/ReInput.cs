// Replacement for the Rewired input package: players read Unity's Input axes and buttons by name.
using UnityEngine;

namespace Rewired
{
	public static class ReInput
	{
		public static readonly PlayerList players = new PlayerList();

		public class PlayerList
		{
			Player[] list = new Player[0];

			public Player GetPlayer(int playerId)
			{
				if (playerId < 0)
					return null;
				// Any non-negative id gets a player, made on first request; Rewired only has the
				// players set up in its configuration.
				if (playerId >= list.Length)
				{
					var bigger = new Player[playerId + 1];
					System.Array.Copy(list, bigger, list.Length);
					list = bigger;
				}
				if (list[playerId] == null)
					list[playerId] = new Player(playerId);
				return list[playerId];
			}
		}
	}

	public class Player
	{
		public readonly int id;

		public Player(int id)
		{
			this.id = id;
		}

		public float GetAxisRaw(string actionName) => Input.GetAxisRaw(actionName);

		public bool GetButton(string actionName) => Input.GetButton(actionName);

		public bool GetButtonDown(string actionName) => Input.GetButtonDown(actionName);

		public bool GetButtonUp(string actionName) => Input.GetButtonUp(actionName);
	}
}
