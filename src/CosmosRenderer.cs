/*
 * Renders the cosmos map each frame: a wrapping star backdrop, the galaxy, system links, the
 * fleet, the player ship and an optional UI layer. Draw adds the pan offset to the stored cosmos
 * position and passes that camera position to every helper. Each helper projects world x/z into
 * screen cells as (world - camera) * scale + screen middle. Draw order matters because later draws
 * overwrite earlier cells, so stars go first and the ship and UI go last. All state is read from
 * GameState and ProgramState statics; only the star grid belongs to this class.
 */
using System;

namespace Game
{
	class CosmosRenderer
	{
		/// <summary>
		/// Built once when the renderer is created, at the screen size of that moment. DrawStars
		/// indexes it by screen coordinates, so it must cover at least screenWidth by screenHeight
		/// whenever Draw runs.
		/// </summary>
		readonly byte[,] stars = InitialisationUtil.GenerateStarField(ProgramState.screenWidth, ProgramState.screenHeight, GameState.cosmosName.Length);

		// Public methods -----

		public void Draw(float scale) 
		{
			// Camera position is the stored position plus the pan offset, e.g. position 100 with
			// offset -5 gives 95.
			int cosmosPosX = GameState.cosmosPosX + GameState.cosmosPanOffsetX;
			int cosmosPosZ = GameState.cosmosPosZ + GameState.cosmosPanOffsetZ;

			DrawStars(cosmosPosX, cosmosPosZ);
			// The galaxy sits at world origin, so its screen centre is -camera * scale + middle,
			// e.g. camera 10, scale 1, midX 40 gives 30; its radius scales from 120.
			SpaceDrawUtil.DrawGalaxy((int)((-cosmosPosX) * scale + ProgramState.midScreenX), (int)((-cosmosPosZ) * scale + ProgramState.midScreenY), (int)(120f * scale), GameState.lerpedGalaxyAngle);
			DrawSystems(cosmosPosX, cosmosPosZ, scale);
			DrawShip();
			// UI is drawn only when showUi is on and zoom is exactly 1.
			if (ProgramState.showUi && GameState.zoom == 1) {
				DrawUi(cosmosPosX, cosmosPosZ);
			}
		}
		
		// Private methods -----

		private void DrawStars(int cosmosPosX, int cosmosPosZ)
		{
			// The counter advances once per column and once per cell, so its value depends only on
			// grid position. It picks which non-empty cells are shown (every 13th count) and their
			// colour and glyph, giving the same pattern on every frame.
			int counter = 0;
			for (short x = 0; x < ProgramState.screenWidth; x++) {
				counter++;
				for (short y = 0; y < ProgramState.screenHeight; y++) {
					counter++;
					if (stars[x, y] > 0 && (counter % 13 == 0)) {
						// Stars shift by the camera without scale, so they scroll one cell per
						// unit at any zoom.
						int starX = x - cosmosPosX;
						int starY = y - cosmosPosZ;
						// Repeated add/subtract wraps any offset into the screen, e.g. width 80, x
						// 5, camera 100: -95 becomes -15, then 65.
						while (starX < 0) {
							starX += ProgramState.screenWidth;
						}
						while (starX >= ProgramState.screenWidth) {
							starX -= ProgramState.screenWidth;
						}
						while (starY < 0) {
							starY += ProgramState.screenHeight;
						}
						while (starY >= ProgramState.screenHeight) {
							starY -= ProgramState.screenHeight;
						}
						Graphics2D.DrawCharacter(SpaceDrawUtil.GetGalaxyColour(counter % 7), ProgramState.wipeColour, SpaceDrawUtil.GetGalaxyCharacter(counter % 10), starX, starY);
					}
				}
			}
		}

		private void DrawSystems(int cosmosPosX, int cosmosPosZ, float scale)
		{
			System inSystem = GameUtil.GetCurrentSystem();
			int inSystemPosX = (int)(((inSystem.x + 0) - cosmosPosX) * scale + ProgramState.midScreenX);
			int inSystemPosZ = (int)(((inSystem.z + 0) - cosmosPosZ) * scale + ProgramState.midScreenY);
			// Arrival means the current system projects exactly onto the screen middle, i.e. the
			// camera sits on it with no pan offset left.
			bool arrived = inSystemPosX == ProgramState.midScreenX && inSystemPosZ == ProgramState.midScreenY;
			DrawSystemConnections(cosmosPosX, cosmosPosZ, scale);
			if (!arrived) {
				// While the camera is away from the current system, a colour-10 line joins the
				// ship's screen cell (middle minus pan offset) to that system.
				Graphics2D.DrawLine(10, ProgramState.midScreenX - GameState.cosmosPanOffsetX, ProgramState.midScreenY - GameState.cosmosPanOffsetZ, inSystemPosX, inSystemPosZ);
			}
			DrawAvailableConnections(inSystem, arrived, inSystemPosX, inSystemPosZ, cosmosPosX, cosmosPosZ, scale);
			DrawFleet(cosmosPosX, cosmosPosZ, scale);
			DrawSystemCharacters(cosmosPosX, cosmosPosZ, scale);
			if (arrived && ProgramState.showUi && ProgramState.flash) {
				Graphics2D.DrawText(inSystem.name, inSystemPosX + 1, inSystemPosZ + 1);
			}
			if (GameState.panningCosmos) {
				if (ProgramState.flash) {
					Graphics2D.DrawPanMarker(ProgramState.midScreenX, ProgramState.midScreenY);
				}
				// The hovered system's glyph, flag and name are redrawn at the centre in flashing
				// colours 4/15, on top of the map. If its type has no entry in CENTRE_CHARACTERS,
				// TryGetValue leaves the character as '\0'.
				if (GameState.hoveringSystemIndex > -1) {
					System hoveringSystem = GameState.systems[GameState.hoveringSystemIndex];
					Constant.CENTRE_CHARACTERS.TryGetValue((short)hoveringSystem.type, out char hoveringCharacter);
					Graphics2D.DrawCharacter((short)(ProgramState.flash ? 4 : 15), hoveringCharacter, (int)ProgramState.midScreenX, (int)ProgramState.midScreenY);
					if (hoveringSystem.flag > 0) {
						Graphics2D.DrawCharacter(Constant.FLAG_COLOURS[(int)hoveringSystem.flag], (short)0, '♦', (int)ProgramState.midScreenX, ProgramState.midScreenY - 1);
					}
					Graphics2D.DrawColouredText(hoveringSystem.name, (short)(ProgramState.flash ? 4 : 15), ProgramState.midScreenX + 1, ProgramState.midScreenY + 1);
				}
			}
		}

		/// <summary>
		/// Draws every link of every system as two halves split at the midpoint, the halves tagged
		/// 0 and 1. For n and e links the half tagged 0 starts at this system; for s and w it
		/// starts at the neighbour. A link recorded on both systems is therefore drawn twice. A
		/// value of -1 means no link.
		/// </summary>
		private void DrawSystemConnections(int cosmosPosX, int cosmosPosZ, float scale)
		{
			for (int i = 0; i < GameState.systemCount; i++) {
				System system = GameState.systems[i];
				int outSystemPosX = (int)(((system.x + 0) - cosmosPosX) * scale + ProgramState.midScreenX);
				int outSystemPosZ = (int)(((system.z + 0) - cosmosPosZ) * scale + ProgramState.midScreenY);
				if (system.n != -1) {
					System connectedSystem = GameState.systems[system.n];
					if (connectedSystem != null) {
						int inSystemPosX = (int)(((connectedSystem.x + 0) - cosmosPosX) * scale + ProgramState.midScreenX);
						int inSystemPosZ = (int)(((connectedSystem.z + 0) - cosmosPosZ) * scale + ProgramState.midScreenY);
						// Midpoint of (10,4) and (30,8) is (20,6); integer division rounds toward
						// zero.
						int midX = (inSystemPosX + outSystemPosX) / 2;
						int midZ = (inSystemPosZ + outSystemPosZ) / 2;
						Graphics2D.DrawLine(8, outSystemPosX, outSystemPosZ, midX, midZ, 0);
						Graphics2D.DrawLine(8, midX, midZ, inSystemPosX, inSystemPosZ, 1);
					}
				}
				if (system.s != -1) {
					System connectedSystem = GameState.systems[system.s];
					if (connectedSystem != null) {
						int inSystemPosX = (int)(((connectedSystem.x + 0) - cosmosPosX) * scale + ProgramState.midScreenX);
						int inSystemPosZ = (int)(((connectedSystem.z + 0) - cosmosPosZ) * scale + ProgramState.midScreenY);
						int midX = (inSystemPosX + outSystemPosX) / 2;
						int midZ = (inSystemPosZ + outSystemPosZ) / 2;
						Graphics2D.DrawLine(8, inSystemPosX, inSystemPosZ, midX, midZ, 0);
						Graphics2D.DrawLine(8, midX, midZ, outSystemPosX, outSystemPosZ, 1);
					}
				}
				if (system.e != -1) {
					System connectedSystem = GameState.systems[system.e];
					if (connectedSystem != null) {
						int inSystemPosX = (int)(((connectedSystem.x + 0) - cosmosPosX) * scale + ProgramState.midScreenX);
						int inSystemPosZ = (int)(((connectedSystem.z + 0) - cosmosPosZ) * scale + ProgramState.midScreenY);
						int midX = (inSystemPosX + outSystemPosX) / 2;
						int midZ = (inSystemPosZ + outSystemPosZ) / 2;
						Graphics2D.DrawLine(8, outSystemPosX, outSystemPosZ, midX, midZ, 0);
						Graphics2D.DrawLine(8, midX, midZ, inSystemPosX, inSystemPosZ, 1);
					}
				}
				if (system.w != -1) {
					System connectedSystem = GameState.systems[system.w];
					if (connectedSystem != null) {
						int inSystemPosX = (int)(((connectedSystem.x + 0) - cosmosPosX) * scale + ProgramState.midScreenX);
						int inSystemPosZ = (int)(((connectedSystem.z + 0) - cosmosPosZ) * scale + ProgramState.midScreenY);
						int midX = (inSystemPosX + outSystemPosX) / 2;
						int midZ = (inSystemPosZ + outSystemPosZ) / 2;
						Graphics2D.DrawLine(8, inSystemPosX, inSystemPosZ, midX, midZ, 0);
						Graphics2D.DrawLine(8, midX, midZ, outSystemPosX, outSystemPosZ, 1);
					}
				}
			}
		}

		/// <summary>
		/// Once arrived with UI shown, the current system's links are redrawn in colour 1 over the
		/// grey ones, with an arrow glyph at each midpoint matching the link's side. The n link
		/// starts from the current system, while s, e and w start from the neighbour, matching the
		/// half order used in DrawSystemConnections.
		/// </summary>
		private void DrawAvailableConnections(System inSystem, bool arrived, int inSystemPosX, int inSystemPosZ, int cosmosPosX, int cosmosPosZ, float scale)
		{
			if (arrived && ProgramState.showUi) {
				if (inSystem.n > -1 && GameState.systems[inSystem.n] != null) {
					int inSystemPosX2 = (int)(((GameState.systems[inSystem.n].x + 0) - cosmosPosX) * scale + ProgramState.midScreenX);
					int inSystemPosZ2 = (int)(((GameState.systems[inSystem.n].z + 0) - cosmosPosZ) * scale + ProgramState.midScreenY);
					int midX2 = (inSystemPosX2 + inSystemPosX) / 2;
					int midZ2 = (inSystemPosZ2 + inSystemPosZ) / 2;
					Graphics2D.DrawLine(1, inSystemPosX, inSystemPosZ, midX2, midZ2, 0);
					Graphics2D.DrawLine(1, midX2, midZ2, inSystemPosX2, inSystemPosZ2, 1);
					Graphics2D.DrawCharacter(10, '↑', midX2, midZ2);
				}
				if (inSystem.s > -1 && GameState.systems[inSystem.s] != null) {
					int inSystemPosX2 = (int)(((GameState.systems[inSystem.s].x + 0) - cosmosPosX) * scale + ProgramState.midScreenX);
					int inSystemPosZ2 = (int)(((GameState.systems[inSystem.s].z + 0) - cosmosPosZ) * scale + ProgramState.midScreenY);
					int midX2 = (inSystemPosX2 + inSystemPosX) / 2;
					int midZ2 = (inSystemPosZ2 + inSystemPosZ) / 2;
					Graphics2D.DrawLine(1, inSystemPosX2, inSystemPosZ2, midX2, midZ2, 0);
					Graphics2D.DrawLine(1, midX2, midZ2, inSystemPosX, inSystemPosZ, 1);
					Graphics2D.DrawCharacter(10, '↓', midX2, midZ2);
				}
				if (inSystem.e > -1 && GameState.systems[inSystem.e] != null) {
					int inSystemPosX2 = (int)(((GameState.systems[inSystem.e].x + 0) - cosmosPosX) * scale + ProgramState.midScreenX);
					int inSystemPosZ2 = (int)(((GameState.systems[inSystem.e].z + 0) - cosmosPosZ) * scale + ProgramState.midScreenY);
					int midX2 = (inSystemPosX2 + inSystemPosX) / 2;
					int midZ2 = (inSystemPosZ2 + inSystemPosZ) / 2;
					Graphics2D.DrawLine(1, inSystemPosX2, inSystemPosZ2, midX2, midZ2, 0);
					Graphics2D.DrawLine(1, midX2, midZ2, inSystemPosX, inSystemPosZ, 1);
					Graphics2D.DrawCharacter(10, '→', midX2, midZ2);
				}
				if (inSystem.w > -1 && GameState.systems[inSystem.w] != null) {
					int inSystemPosX2 = (int)(((GameState.systems[inSystem.w].x + 0) - cosmosPosX) * scale + ProgramState.midScreenX);
					int inSystemPosZ2 = (int)(((GameState.systems[inSystem.w].z + 0) - cosmosPosZ) * scale + ProgramState.midScreenY);
					int midX2 = (inSystemPosX2 + inSystemPosX) / 2;
					int midZ2 = (inSystemPosZ2 + inSystemPosZ) / 2;
					Graphics2D.DrawLine(1, inSystemPosX2, inSystemPosZ2, midX2, midZ2, 0);
					Graphics2D.DrawLine(1, midX2, midZ2, inSystemPosX, inSystemPosZ, 1);
					Graphics2D.DrawCharacter(10, '←', midX2, midZ2);
				}
			}
		}

		private void DrawSystemCharacters(int cosmosPosX, int cosmosPosZ, float scale)
		{
			// The transmission is fetched once and compared by index for every system.
			Transmission transmission = GameUtil.GetCurrentTransmission();
			for (int i = 0; i < GameState.systemCount; i++) {
				System system = GameState.systems[i];
				int systemPosX = (int)(((system.x + 0) - cosmosPosX) * scale + ProgramState.midScreenX);
				int systemPosZ = (int)(((system.z + 0) - cosmosPosZ) * scale + ProgramState.midScreenY);
				Constant.CENTRE_CHARACTERS.TryGetValue((short)system.type, out char centreChar);
				// Maps spaceColour 3, 2 and 1 to background colours 5, 8 and 1; any other value
				// gives 0.
				short colour = (short)(system.spaceColour == 3 ? 5 : system.spaceColour == 2 ? 8 : system.spaceColour == 1 ? 1 : 0);
				// Visited systems get foreground 8, others 15. The system that holds the current
				// transmission blinks its background to 1 while the UI is shown.
				Graphics2D.DrawCharacter(system.visited ? (short)8 : (short)15, transmission != null && transmission.systemIndex == i && ProgramState.showUi && ProgramState.flash ? (short)1 : colour, centreChar, systemPosX, systemPosZ);
				if (GameState.panningCosmos) {
					Graphics2D.DrawColouredText(system.name, system.visited ? (short)8 : (short)15, systemPosX + 1, systemPosZ + 1);
				}
				if (system.flag > 0) {
					// The flag diamond sits one row above the system, coloured by indexing
					// FLAG_COLOURS with the flag value.
					Graphics2D.DrawCharacter(Constant.FLAG_COLOURS[(int)system.flag], (short)0, '♦', systemPosX, systemPosZ - 1);
				}
			}
		}

		private void DrawFleet(int cosmosPosX, int cosmosPosZ, float scale)
		{
			// Null slots are skipped, and only ships whose faction is 4 are shown, each as one of
			// eight arrows.
			for (int i = 0; i < GameState.shipCount; i++) {
				Ship ship = GameState.ships[i];
				if (ship != null && ship.faction == 4) {
					int shipPosX = (int)(((ship.cosmosX + 0) - cosmosPosX) * scale + ProgramState.midScreenX);
					int shipPosZ = (int)(((ship.cosmosZ + 0) - cosmosPosZ) * scale + ProgramState.midScreenY);
					Graphics2D.DrawCharacter(GameUtil.GetFactionColour(ship.faction), Graphics2D.GetArrow8(ship.direction), shipPosX, shipPosZ);
				}
			}
		}

		private void DrawShip()
		{
			// Equivalent to not panning or flash: steady when not panning, blinking while panning.
			// The ship's cell is the middle minus the pan offset, where its own position projects.
			if ((GameState.panningCosmos && ProgramState.flash) || !GameState.panningCosmos) {
				Graphics2D.DrawCharacter((short)15, Graphics2D.GetArrow4(GameState.shipDirection), ProgramState.midScreenX - GameState.cosmosPanOffsetX, ProgramState.midScreenY - GameState.cosmosPanOffsetZ);
			}
		}

		private void DrawUi(int cosmosPosX, int cosmosPosZ)
		{
			System inSystem = GameUtil.GetCurrentSystem();
			DrawTransmissionMarker(cosmosPosX, cosmosPosZ);
			if (GameState.panningCosmos) {
				if (GameState.hoveringSystemIndex > -1) {
					// While panning, the hovered system's name and type appear top left; otherwise
					// the current system's name does.
					DrawSystemName(GameState.systems[GameState.hoveringSystemIndex], 0, 0);
					Graphics2D.DrawButton(ProgramState.language.GetCentreName(GameState.systems[GameState.hoveringSystemIndex].type), ProgramState.actionInterfaceColour, 0, 2);
				}
			} else {
				DrawSystemName(inSystem, 0, 0);
			}
			SdarsDrawUtil.DrawMenu(GameState.panningCosmos ? Sdars.COSMOS_PANNING_CONTEXT_MENU : Sdars.COSMOS_NOT_PANNING_CONTEXT_MENU, 0, ProgramState.screenHeight, false, false, false);
			// The help button sits at column 19, three rows above the bottom edge.
			DrawControlsHelp(19, ProgramState.screenHeight - 3);
			DrawSearchDialog(ProgramState.midScreenX, ProgramState.midScreenY + 2);
		}

		/// <summary>
		/// Projects without scale and only acts when the transmission's system falls off screen. It
		/// then places an edge arrow pointing toward that system.
		/// </summary>
		private void DrawTransmissionMarker(int cosmosPosX, int cosmosPosZ)
		{
			Transmission transmission = GameUtil.GetCurrentTransmission();
			if (transmission != null && transmission.systemIndex > -1) {
				System transmissionSystem = GameState.systems[transmission.systemIndex];
				int posX = transmissionSystem.x - cosmosPosX + ProgramState.midScreenX;
				int posZ = transmissionSystem.z - cosmosPosZ + ProgramState.midScreenY;
				if ((posX < 0 || posX >= ProgramState.screenWidth) || (posZ < 0 || posZ >= ProgramState.screenHeight)) {
					double atan = ProgramUtil.ATanFull(posX - ProgramState.midScreenX, posZ - ProgramState.midScreenY);
					// The angle is in degrees and converted to radians. Offsets of a full screen
					// width or height overshoot the edge and the clamps pull them back. For
					// example, with width 80, midX 40 and angle 90, sin is 1, so x = 40 - 80 =
					// -40, which clamps to 0.
					int xPos = (int)(ProgramState.midScreenX - Math.Sin(atan * 0.017453292519943295) * ProgramState.screenWidth);
					int yPos = (int)(ProgramState.midScreenY - Math.Cos(atan * 0.017453292519943295) * ProgramState.screenHeight);
					if (xPos < 0) {
						xPos = 0;
					}
					if (yPos < 0) {
						yPos = 0;
					}
					if (xPos > ProgramState.screenWidth - 1) {
						xPos = ProgramState.screenWidth - 1;
					}
					if (yPos > ProgramState.screenHeight - 1) {
						yPos = ProgramState.screenHeight - 1;
					}
					// Foreground and background swap between 1 and 15 on each flash.
					Graphics2D.DrawCharacter(ProgramState.flash ? (short)1 : (short)15, ProgramState.flash ? (short)15 : (short)1, Graphics2D.GetArrowDirection((int)atan), xPos, yPos);
				}
			}
		}

		private void DrawSystemName(System system, int x, int y)
		{
			Constant.CENTRE_CHARACTERS.TryGetValue((short)system.type, out char centreChar);
			// Button text is the type glyph, a space, then the name. The flag diamond goes at x+2,
			// y+1 inside the button.
			Graphics2D.DrawButton(centreChar + " " + system.name, ProgramState.actionInterfaceColour, x, y);
			if (system.flag > 0) {
				Graphics2D.DrawCharacter(Constant.FLAG_COLOURS[(int)system.flag], '♦', x + 2, y + 1);
			}
		}

		private void DrawControlsHelp(int x, int y)
		{
			// Help is shown only when petroop is positive and ActionUtil.CanPerform(1) is true.
			if (GameState.petroop > 0 && ActionUtil.CanPerform(1)) {
				Graphics2D.DrawButton(ProgramState.language.GetText("moveHelp"), ProgramState.actionInterfaceColour, x, y);
			}
		}

		private void DrawSearchDialog(int x, int y)
		{
			if (GameState.searchingForSystem) {
				// Box width is the larger of the prompt length and the typed length plus one, so
				// the cursor fits. For example, prompt 16 and typed 20 give 21, half 10.
				int boxWidth = ProgramState.language.GetText("searchingSystem").Length;
				if (ProgramState.typedString.Length + 1 > boxWidth) {
					boxWidth = ProgramState.typedString.Length + 1;
				}
				int boxHalf = boxWidth / 2;
				// The box spans x-12 to x+12 in that example. The prompt goes on row y+1, and the
				// input goes on row y+2 over a cleared strip.
				Graphics2D.DrawRoundedBox(ProgramState.actionInterfaceColour, x - boxHalf - 2, y, x + boxHalf + 2, y + 4);
				Graphics2D.DrawText(ProgramState.language.GetText("searchingSystem"), x - boxHalf, y + 1);
				Graphics2D.DrawBox(0, x - boxHalf, y + 2, x + boxHalf, y + 3);
				Graphics2D.DrawText(ProgramState.typedString, x - boxHalf, y + 2);
				if (ProgramState.flash) {
					// The cursor lands just after the typed text, e.g. x + 20 - 10 = x+10.
					Graphics2D.DrawCharacter((short)15, '▌', x + ProgramState.typedString.Length - boxHalf, y + 2);
				}
			}
		}
	}
}
