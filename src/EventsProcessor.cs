using System;

namespace Game
{
	/// <summary>
	/// The timed events: fuel conversion in engineering, encounters with the ships of the system
	/// the player is in, and the crew's chatter on the bridge.
	/// </summary>
	class EventsProcessor
	{
		/// <summary>
		/// Seconds of conversion for one petroop from a crude petroop (tile 42).
		/// </summary>
		private const int FUEL_CONVERSION_TICKS = 10;
		private const byte CRUDE_PETROOP = 42;
		private const int BRIDGE_CHAT_MILLIS = 8000;
		private const int BRIDGE_CHAT_LINES = 12;

		private Beeper beeper;
		private Random random = new Random();
		private long lastEventUpdate = 0L;

		public EventsProcessor(Beeper beeper)
		{
			this.beeper = beeper;
		}

		public void Process()
		{
			long currentTime = ProgramUtil.GetMillis();

			if (currentTime >= lastEventUpdate + 1000L)
			{
				ProcessFuelConversion();
				ProcessEncounters();
				lastEventUpdate = currentTime;
			}

			if (GameState.perspective == 1 && GameState.room == Constant.BRIDGE && currentTime >= GameState.lastBridgeMessageTime + BRIDGE_CHAT_MILLIS)
			{
				ProcessBridgeChatter();
				GameState.lastBridgeMessageTime = currentTime;
			}
		}

		/// <summary>
		/// While engineering converts fuel, each crude petroop in the hold becomes one petroop
		/// after FUEL_CONVERSION_TICKS seconds, until the tank is full.
		/// </summary>
		private void ProcessFuelConversion()
		{
			if (GameState.convertFuelToPetroop && GameState.petroop < GameState.maxPetroop && InventoryUtil.Contains(GameState.inventory, CRUDE_PETROOP))
			{
				GameState.fuelConversionTicks++;
				if (GameState.fuelConversionTicks >= FUEL_CONVERSION_TICKS)
				{
					InventoryUtil.Take(GameState.inventory, CRUDE_PETROOP);
					GameState.petroop++;
					GameState.fuelConversionTicks = 0;
					beeper.BeepMessage();
					ProgramUtil.SetMessage(ProgramState.language.GetText("fuelConverted"));
				}
			}
			else
			{
				GameState.fuelConversionTicks = 0;
			}
		}

		/// <summary>
		/// In a system view, now and then one of the ships in the system hails the player.
		/// </summary>
		private void ProcessEncounters()
		{
			if (GameState.zoom != 100 || GameState.transientSystemShips == null || GameState.transientSystemShips.Count == 0)
			{
				return;
			}

			if (GameState.encounterCountdown == 0)
			{
				GameState.encounterCountdown = (byte)(60 + random.Next(180));
			}
			else if (--GameState.encounterCountdown == 0)
			{
				Ship ship = GameState.transientSystemShips[random.Next(GameState.transientSystemShips.Count)];
				beeper.BeepMessage();
				GameUtil.SendTransmission(24, GameState.inSystem, ProgramState.language.GetText("encounter" + random.Next(3), ship.name));
			}
		}

		/// <summary>
		/// A new line of chatter on one side of the bridge, the oldest scrolling off the top.
		/// </summary>
		private void ProcessBridgeChatter()
		{
			bool left = random.Next(2) == 0;
			string[] chat = left ? GameState.leftBridgeChat : GameState.rightBridgeChat;
			int index = left ? GameState.lastLeftBridgeChatIndex : GameState.lastRightBridgeChatIndex;

			if (index >= chat.Length)
			{
				Array.Copy(chat, 1, chat, 0, chat.Length - 1);
				index = chat.Length - 1;
			}

			chat[index] = ProgramState.language.GetText("bridgeChat" + random.Next(BRIDGE_CHAT_LINES));

			if (left)
			{
				GameState.lastLeftBridgeChatIndex = (byte)(index + 1);
			}
			else
			{
				GameState.lastRightBridgeChatIndex = (byte)(index + 1);
			}
		}
	}
}
