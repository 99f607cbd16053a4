namespace Game
{
	/// <summary>
	/// Draws engineering: the components with their damage and the addon slots on the left, the
	/// petroop tank and the fuel conversion on the right, with optional UI on top.
	/// </summary>
	class EngineeringRenderer
	{
		public void Draw()
		{
			DrawEngineering();

			if (ProgramState.showUi)
			{
				DrawUi();
			}
		}

		void DrawEngineering()
		{
			Graphics2D.DrawRoundedBox(8, 12, 5, ProgramState.screenWidth - 12, ProgramState.screenHeight - 9);
			Graphics2D.DrawRoundedBox(0, 14, 6, ProgramState.screenWidth - 14, ProgramState.screenHeight - 10);

			Graphics2D.DrawText(ProgramState.language.GetText("components"), 18, 8);
			Graphics2D.DrawText(ProgramState.language.GetText("addons"), 18, 17);

			// Rows 0-2 are the components at y 10-14; the addon rows follow from y 19, below
			// their title.
			for (int row = 0; row < EngineeringProcessor.COMPONENTS + GameState.addons.Length; row++)
			{
				int y = row < EngineeringProcessor.COMPONENTS ? 10 + row * 2 : 13 + row * 2;

				if (row < EngineeringProcessor.COMPONENTS)
				{
					bool damaged = GameState.shipComponents[row + 1];
					Graphics2D.DrawText(ProgramState.language.GetText("component" + (row + 1)), 20, y);
					Graphics2D.DrawColouredText(ProgramState.language.GetText(damaged ? "componentDamaged" : "componentWorking"), damaged ? (short)4 : (short)10, 46, y);
				}
				else
				{
					byte addon = GameState.addons[row - EngineeringProcessor.COMPONENTS];
					Graphics2D.DrawText(addon != 0 ? ProgramState.language.GetTileName(Constant.ADDON_ITEMS[addon]) : ProgramState.language.GetText("noCargo"), 20, y);
				}

				if (row == GameState.componentChoice)
				{
					Graphics2D.DrawCharacter((short)4, '→', 18, y);
				}
			}

			// The tank gauge has one cell of room for each unit of storage.
			Graphics2D.DrawText(ProgramState.language.GetText("petroop") + ": " + GameState.petroop + "/" + GameState.maxPetroop, 66, 8);
			Graphics2D.DrawRoundedBox(8, 66, 9, 67 + GameState.maxPetroop, 11);
			for (int i = 0; i < GameState.petroop; i++)
			{
				Graphics2D.DrawCharacter((short)13, (short)8, '█', 67 + i, 10);
			}

			if (GameState.maxPetroop < EngineeringProcessor.MAX_STORAGE)
			{
				Graphics2D.DrawText(ProgramState.language.GetText("storageUpgrade", EngineeringProcessor.STORAGE_STEP, EngineeringProcessor.STORAGE_COST), 66, 13);
			}

			Graphics2D.DrawText(ProgramState.language.GetText("fuelConversion", ProgramState.language.GetText(GameState.convertFuelToPetroop ? "on" : "off")), 66, 17);
			Graphics2D.DrawText(ProgramState.language.GetTileName(42) + ": " + InventoryUtil.GetAmount(GameState.inventory, 42), 66, 19);
		}

		void DrawUi()
		{
			SdarsDrawUtil.DrawMenu(Sdars.ENGINEERING_CONTEXT_MENU, 0, ProgramState.screenHeight, false, false, false);
			SdarsDrawUtil.DrawMenu(Sdars.ROOM_GENERAL_MENU, ProgramState.screenWidth - 1, ProgramState.screenHeight, false, true, false);
			Graphics2D.DrawButton(ProgramState.language.GetText("moveHelp"), ProgramState.actionInterfaceColour, 20, ProgramState.screenHeight - 3);

			UiDrawUtil.DrawTransmissions(ProgramState.midScreenX - 13, -1);
		}
	}
}
