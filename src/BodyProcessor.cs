/*
 * Runs the per-frame logic for the player's craft while it hovers over one body. Process reads the
 * current system and entity, samples the tiles under the player, hands keyboard and menu input to
 * whichever interface GameState.userInterface selects, advances six independent timers, and
 * finally resolves any pending super-structure check. Nearly all shared state lives in the static
 * GameState and ProgramState. Methods communicate by writing fields there, such as the transient
 * ground and air tiles that GrabGroundAndAir stores and that Build, BeamUp, Mine and InterfaceWith
 * read later in the same frame. The instance itself keeps only the input, the beeper, a random
 * source and one last-run timestamp per timer.
 */
using System;

namespace Game
{
	internal class BodyProcessor
	{
		/// <summary>
		/// Gates the 30 ms position recompute in ProcessUpdatingSystemEntitiesTimer. Like the five
		/// timestamps below, it starts at zero, so its first check passes as soon as the
		/// millisecond clock reads at least the interval.
		/// </summary>
		private long lastSystemEntityUpdateTime;
		/// <summary>
		/// Gates the once-per-second orbit step in ProcessMovingSystemEntitiesTimer, which also
		/// counts down the fired energy funnel trail.
		/// </summary>
		private long lastSystemEntityAngleTime;
		/// <summary>
		/// Gates the 100 ms mining countdown in ProcessMiningTimer.
		/// </summary>
		private long lastMineUpdate;
		/// <summary>
		/// Gates the 50 ms pass in ProcessCurrentTiles, which refreshes active tiles and runs the
		/// hive and bird spawners.
		/// </summary>
		private long lastCosmosUpdate;
		/// <summary>
		/// Gates the 40 ms beam, ship particle and trail update in ProcessParticlesTimer.
		/// </summary>
		private long lastParticlesUpdate;
		/// <summary>
		/// Gates the 200 ms cloud update in ProcessCloudsTimer.
		/// </summary>
		private long lastCloudsUpdate;
		/// <summary>
		/// A single random source used by crashed-ship loot, egg and body rewards, hive and bird
		/// placement, zoom-out drift and new portal entities.
		/// </summary>
		private readonly Random random;
		private Beeper beeper;
		/// <summary>
		/// Keys are read as plain booleans; most directional handlers accept either the arrow key
		/// or its W, A, S or D alternative.
		/// </summary>
		private Input input;

		/// <summary>
		/// Stores the given input and beeper by reference and creates the random source; no timer
		/// or game state is touched here.
		/// </summary>
		public BodyProcessor(Input input, Beeper beeper)
		{
			this.input = input;
			this.beeper = beeper;
			random = new Random();
		}

		/// <summary>
		/// Runs one frame, and the order of steps matters. UpdateTransientPosition must come before
		/// GrabGroundAndAir, because the tile sampling and every interface handler read
		/// GameState.transientPlayerTileX and Z. The transient ground and air tiles must also be
		/// refreshed before the handlers act on them.
		/// </summary>
		public void Process()
		{
			// The clock is read once, so all six timers in this frame compare against the same
			// instant.
			long currentTime = ProgramUtil.GetMillis();

			System system = GameUtil.GetCurrentSystem();
			Entity entity = GameUtil.GetCurrentEntity(system);

			// Both flags are reset to false at the start of every frame; no method in this class
			// sets them back to true.
			GameState.bodyHasTerraformer = GameState.bodyHasEnergyFunnel = false;

			GameUtil.UpdateTransientPosition(entity);

			GrabGroundAndAir(system, entity, GameState.transientPlayerTileX, GameState.transientPlayerTileZ);

			// Input is handled only in the zero-G perspective. In any other perspective the timers
			// below still run, so orbits, the mining countdown and particles keep advancing.
			if (GameState.perspective == Constant.PERSPECTIVE_ZEROG)
			{
				switch (GameState.userInterface)
				{
					case Constant.USER_INTERFACE_MAIN:
						ProcessMainInterface(system, entity, GameState.transientPlayerTileX, GameState.transientPlayerTileZ);
						break;
					case Constant.USER_INTERFACE_TERRAFORMER:
						ProcessTerraformerInterface(entity);
						break;
					case Constant.USER_INTERFACE_ENERGYFUNNEL:
						ProcessEnergyFunnelInterface(system, entity, GameState.transientPlayerTileX, GameState.transientPlayerTileZ);
						break;
					case Constant.USER_INTERFACE_SHIPFACTORY:
						ProcessShipFactoryInterface();
						break;
				}
			}

			ProcessTimers(system, entity, currentTime);

			// A pending check is marked by both coordinates being non-negative.
			// CheckAreaForSuperStructure resets them to -1, so each request is handled once.
			if (GameState.checkForSuperStructureX > -1 && GameState.checkForSuperStructureZ > -1)
			{
				CheckAreaForSuperStructure(system, entity, GameState.checkForSuperStructureX, GameState.checkForSuperStructureZ);
			}
		}

		// GRABBING GROUND AND AIR
		private void GrabGroundAndAir(System system, Entity entity, int playerTileX, int playerTileZ)
		{
			// CHECK FOR REFLECTED TILE
			int width = entity.GetWidth();
			// Fills this frame's transient fields: the reflection tile, the ground and air tiles
			// under the player, and an air status derived from the air tile and, for some tiles,
			// from what touches it. Outside the walkable span, the ground and air tiles fall back
			// to 0 and the status stays AIR_REGULAR.
			int editableWidth = entity.GetEditableWidth();
			int editableDepth = entity.GetEditableDepth();
			int editableWidthHalf = editableWidth / 2;
			int editableDepthHalf = editableDepth / 2;

			// The status is reset first, so any air tile without a case below leaves it regular.
			GameState.transientAirStatus = Constant.AIR_REGULAR;

			// The walkable span on X defaults to the editable width. On a body that can flip,
			// flipSide selects a half: 0 to editableWidth on one side, editableWidth to the full
			// width on the other.
			int startX = 0;
			int endX = editableWidth;

			if (entity.CanFlip())
			{
				startX = GameState.flipSide ? editableWidth : 0;
				endX = GameState.flipSide ? width : editableWidth;
			}

			// The reflection is the player's offset from the centre of the current half, scaled by
			// 0.8333333 and then re-centred. Example: editableWidth 64 on the unflipped side and
			// playerTileX 44 give an offset of 44 - 0 - 32 = 12, which scales to 10, so
			// transientReflectionX = 32 + 10 = 42. The Z axis works the same way against
			// editableDepthHalf.
			float transientReflectionX = playerTileX - (GameState.flipSide ? editableWidth : 0) - editableWidthHalf;
			float transientReflectionZ = playerTileZ - editableDepthHalf;

			GameState.transientReflectionX = (int)(editableWidthHalf + (transientReflectionX * 0.8333333f));
			GameState.transientReflectionZ = (int)(editableDepthHalf + (transientReflectionZ * 0.8333333f));

			// Reflection coordinates outside the range give tile 0 instead of a ground read. The
			// flip offset is added back only when the ground is actually read.
			if (GameState.transientReflectionX >= 0 && GameState.transientReflectionX < width
					&& GameState.transientReflectionZ >= 0 && GameState.transientReflectionZ < editableDepth)
			{
				GameState.transientReflectionTile = entity.GetGround(GameState.transientReflectionX + (GameState.flipSide ? editableWidth : 0), GameState.transientReflectionZ);
			}
			else
			{
				GameState.transientReflectionTile = 0;
			}

			// True unless system.type is 1, 7 or 3; only the posh table case below reads it.
			bool entityIsPlanet = system.type != 1 && system.type != 7 && system.type != 3;

			// Outside this span, both transient tiles are set to 0 and the status stays regular.
			if ((playerTileX >= startX) && (playerTileX < endX) && (playerTileZ >= 0) && (playerTileZ < editableDepth))
			{
				GameState.transientGroundTile = entity.GetGroundRaw(playerTileX, playerTileZ);
				GameState.transientAirTile = entity.GetAirRaw(playerTileX, playerTileZ);

				// The adjacency checks below ask TileUtil whether a given ground or air tile
				// touches the player's tile. Air tiles with no assignment, such as the group
				// ending with the posh seat, keep AIR_REGULAR.
				switch (GameState.transientAirTile)
				{
					case 93:
					case 94:
					case 95:
					case 96:
					case 97:
					case 98:
					case 99:
					case 100:
					case 101:
					case 102:
					case 103:
					case 104:
					case 109: // POSH SEAT
						break;
					case 110: // POSH TABLE
						// When entityIsPlanet is true, the table counts as clothed if ground 101
						// touches it and naked otherwise. When it is false, the table is always
						// the outside variant.
						if (entityIsPlanet)
						{
							if (TileUtil.TileIsAdjacentToGround(entity, playerTileX, playerTileZ, 101))
							{
								GameState.transientAirStatus = Constant.AIR_ON_POSH_TABLE_CLOTHED;
							}
							else
							{
								GameState.transientAirStatus = Constant.AIR_ON_POSH_TABLE_NAKED;
							}
						}
						else
						{
							GameState.transientAirStatus = Constant.AIR_ON_POSH_TABLE_OUTSIDE;
						}
						break;
					case 111: // VERSE PORTAL
						// The portal is active if any one of the five listed ground or air tiles
						// touches it.
						if (TileUtil.TileIsAdjacentToGround(entity, playerTileX, playerTileZ, 1)
							|| TileUtil.TileIsAdjacentToAir(entity, playerTileX, playerTileZ, 1)
							|| TileUtil.TileIsAdjacentToAir(entity, playerTileX, playerTileZ, 32)
							|| TileUtil.TileIsAdjacentToGround(entity, playerTileX, playerTileZ, 102)
							|| TileUtil.TileIsAdjacentToAir(entity, playerTileX, playerTileZ, 102))
						{
							GameState.transientAirStatus = Constant.AIR_ON_VERSE_PORTAL_ACTIVE;
						}
						else
						{
							GameState.transientAirStatus = Constant.AIR_ON_VERSE_PORTAL_INACTIVE;
						}
						break;
					// The closed group sets status 2 and the open group below sets 1. These two
					// groups are exactly the pairs ToggleTile swaps between, for example 105 and
					// 89.
					case 105:
					case 106:
					case 107:
					case 108:
					case 112:
					case 113:
					case 117:
						// CLOSED DOORS
						GameState.transientAirStatus = 2;
						break;
					case 89:
					case 90:
					case 91:
					case 92:
					case 88:
					case 87:
					case 86:
						// OPEN DOORS
						GameState.transientAirStatus = 1;
						break;
					case 121:
						// The plant status is hard when ground 101 or 100, or air 94 or 122,
						// touches the tile, and soft otherwise.
						if (TileUtil.TileIsAdjacentToGround(entity, playerTileX, playerTileZ, 101)
						    || TileUtil.TileIsAdjacentToGround(entity, playerTileX, playerTileZ, 100)
						    || TileUtil.TileIsAdjacentToAir(entity, playerTileX, playerTileZ, 94)
						    || TileUtil.TileIsAdjacentToAir(entity, playerTileX, playerTileZ, 122))
						{
							GameState.transientAirStatus = Constant.AIR_ON_PLANT_HARD;
						}
						else
						{
							GameState.transientAirStatus = Constant.AIR_ON_PLANT_SOFT;
						}
						break;
				}
			}
			else
			{
				GameState.transientGroundTile = 0;
				GameState.transientAirTile = 0;
			}
		}

		/// <summary>
		/// Movement and the tile menu are both skipped while mineTick is non-zero. The player
		/// therefore stays put until ProcessMiningTimer has counted the mine down: 2 seconds for 20
		/// ticks or 4 for 40, at 100 ms per tick. The four numbers passed to ProcessMovement are
		/// the lowest and highest bodyPosX and bodyPosZ for that entity type. Type 1 and any
		/// unlisted type use -64 to 64 and -32 to 32.
		/// </summary>
		private void ProcessMainInterface(System system, Entity entity, int playerTileX, int playerTileZ)
		{
			if (GameState.mineTick == 0)
			{
				switch (entity.type)
				{
					case 2:
						ProcessMovement(entity, -96, 32, -24, 24);
						break;
					case 3:
						ProcessMovement(entity, -192, 64, -48, 48);
						break;
					case 4:
						ProcessMovement(entity, -128, 128, -64, 64);
						break;
					case 12:
						ProcessMovement(entity, -48, 16, -12, 12);
						break;
					case 1:
					default:
						ProcessMovement(entity, -64, 64, -32, 32);
						break;
				}
				ProcessTileMenu(system, entity, playerTileX, playerTileZ);
			}
		}

		/*
		 * MOVING ON A PLANET
		 */
		private void ProcessMovement(Entity entity, int minBodyPosX, int maxBodyPosX, int minBodyPosZ, int maxBodyPosZ)
		{
			// Each pressed direction moves the position by one per call and stops exactly at the
			// limit. Opposite keys held together cancel out, but shipDirection ends on the key
			// checked later, so DOWN beats UP and RIGHT beats LEFT.
			if (!ProgramState.typing)
			{
				// When movement is not permitted, a direction key only reports the refusal through
				// FlagCannotPerform.
				if (ActionUtil.CanPerform(Constant.ACTION_MOVE)) {
					// UP

					if (input.upKey || input.wKey)
					{
						if (GameState.bodyPosZ > minBodyPosZ)
						{
							GameState.bodyPosZ -= 1;
						}
						GameState.shipDirection = Constant.DIRECTION_UP;
						// CheckFlippers runs after every step, so a side swap happens on the step
						// that reaches a gate.
						CheckFlippers(entity, beeper);
					}

					// DOWN

					if (input.downKey || input.sKey)
					{
						if (GameState.bodyPosZ < maxBodyPosZ)
						{
							GameState.bodyPosZ += 1;
						}
						GameState.shipDirection = Constant.DIRECTION_DOWN;
						CheckFlippers(entity, beeper);
					}

					// LEFT

					if (input.leftKey || input.aKey)
					{
						if (GameState.bodyPosX > minBodyPosX)
						{
							GameState.bodyPosX -= 1;
						}
						GameState.shipDirection = Constant.DIRECTION_LEFT;
						CheckFlippers(entity, beeper);
					}

					// RIGHT

					if (input.rightKey || input.dKey)
					{
						if (GameState.bodyPosX < maxBodyPosX)
						{
							GameState.bodyPosX += 1;
						}
						GameState.shipDirection = Constant.DIRECTION_RIGHT;
						CheckFlippers(entity, beeper);
					}

					// The camera follows with a dead zone: it shifts by one once the player is
					// more than 20 from bodyCamPosX or more than 10 from bodyCamPosZ. Example:
					// camera X 4 and player X 25 exceeds 4 + 20, so camera X becomes 5. Each
					// camera step also decrements tileFrame and caps it at 2.
					if (GameState.bodyPosX < GameState.bodyCamPosX - 20)
					{
						GameState.bodyCamPosX--;
						GameState.tileFrame--;
						if (GameState.tileFrame > 2)
						{
							GameState.tileFrame = 2;
						}
					}
					if (GameState.bodyPosX > GameState.bodyCamPosX + 20)
					{
						GameState.bodyCamPosX++;
						GameState.tileFrame--;
						if (GameState.tileFrame > 2)
						{
							GameState.tileFrame = 2;
						}
					}
					if (GameState.bodyPosZ < GameState.bodyCamPosZ - 10)
					{
						GameState.bodyCamPosZ--;
						GameState.tileFrame--;
						if (GameState.tileFrame > 2)
						{
							GameState.tileFrame = 2;
						}
					}
					if (GameState.bodyPosZ > GameState.bodyCamPosZ + 10)
					{
						GameState.bodyCamPosZ++;
						GameState.tileFrame--;
						if (GameState.tileFrame > 2)
						{
							GameState.tileFrame = 2;
						}
					}

					// The position is also stored on the entity itself, not only in GameState.
					entity.lastPlayerX = GameState.bodyPosX;
					entity.lastPlayerZ = GameState.bodyPosZ;
				} else if (input.upKey || input.wKey || input.downKey || input.sKey || input.leftKey || input.aKey || input.rightKey || input.dKey)
				{
					ActionUtil.FlagCannotPerform(beeper);
				}
			}
		}

		private void ProcessTileMenu(System system, Entity entity, int playerTileX, int playerTileZ)
		{
			// This handler is skipped while typing or while keyLock is set. Dock sets keyLock, so
			// this handler stays idle after docking.
			if (!ProgramState.typing && !ProgramState.keyLock)
			{
				// Any key hides the tile info panel; an info action later in this call can show it
				// again.
				if (input.GetAnyKey())
				{
					GameState.showInfoForTile = -1;
				}

				// showActions is true only on entity types 2, 3, 1, 4, 7 and 12, and only away
				// from the home body and the three named special systems. It gates plan, beam,
				// build, tile menu, deconstruct, collect and mine.
				bool showActions = (entity.type == 2 || entity.type == 3 || entity.type == 1 || entity.type == 4 || entity.type == 7 || entity.type == 12)
						  && (GameState.inSystem != Constant.HOME_SYSTEM || GameState.inEntity != Constant.HOME_ENTITY)
						  && GameState.inSystem != GameState.lintorianSystem && GameState.inSystem != GameState.beeboopSystem
						  && GameState.inSystem != GameState.grogSystem;

				// Action slot 95 is offered outside space stations and is handled below as either
				// plan placement or removal.
				Sdars.availableActions[95] = showActions && (entity.type != Constant.ENTITY_BIG_TYPE_SPACESTATION);

				// Docking is offered when CanDock allows it, or when the tile under the player is
				// one of those InterfaceWith acts on. BODY_INFO is offered exactly when docking is
				// not.
				Sdars.availableActions[Sdars.BODY_DOCK_INTERFACE] = GameUtil.CanDock(entity) || GameState.transientGroundTile == 126 || GameState.transientAirTile == 126
						|| GameState.transientAirTile == 211 || GameState.transientAirTile == 215 || GameState.transientAirTile == 216
						|| GameState.transientAirTile == 217 || GameState.transientAirTile == 214;

				Sdars.availableActions[Sdars.BODY_INFO] = !Sdars.availableActions[Sdars.BODY_DOCK_INTERFACE];

				Sdars.availableActions[Sdars.BODY_WORK_TOGGLE_TILE] = TileUtil.TileCanBeToggled(entity.GetAir(playerTileX, playerTileZ));

				Sdars.availableActions[Sdars.BODY_WORK_FLIP_SIDE] = entity.CanFlip();

				// Beam up and build are mutually exclusive on buildMenuOpen.
				Sdars.availableActions[Sdars.BODY_BEAM_UP] = showActions && !GameState.buildMenuOpen;
				Sdars.availableActions[Sdars.BODY_BUILD] = showActions && GameState.buildMenuOpen;

				Sdars.availableActions[Sdars.BODY_TILE_MENU] = showActions
						&& (entity.type != Constant.ENTITY_BIG_TYPE_SPACESTATION);

				Sdars.availableActions[Sdars.BODY_DECONSTRUCT] = showActions;
				Sdars.availableActions[Sdars.BODY_COLLECT] = showActions && (entity.type != Constant.ENTITY_BIG_TYPE_SPACESTATION);
				Sdars.availableActions[Sdars.BODY_MINE] = showActions && (entity.type != Constant.ENTITY_BIG_TYPE_SPACESTATION);

				// The cursor keys move the build selection only while the build menu is open.
				if (showActions && GameState.buildMenuOpen)
				{
					ProcessCursorControls();
				}

				// GetAction returns the action picked from the context menu this frame. The cases
				// for beam up, deconstruct, collect and mine check permission again with
				// ActionUtil before acting.
				switch (Sdars.GetAction(Sdars.BODY_CONTEXT_MENU))
				{
					case Sdars.BODY_WORK_SIGN:
						PlaceSign(playerTileX, playerTileZ);
						break;
					// Action 95 works as a toggle. On air tile 239 it deconstructs; otherwise it
					// places Constant.PLAN_BUILD_TEMPLATE through BuildPlan.
					case 95:
						if (entity.GetAir(playerTileX, playerTileZ) == 239)
						{
							Deconstruct(system, entity, playerTileX, playerTileZ);
						}
						else
						{
							BuildPlan(entity, playerTileX, playerTileZ);
						}
						break;
					case Sdars.BODY_WORK_TOGGLE_TILE:
						beeper.BeepAcknowledge();
						ToggleTile(entity, playerTileX, playerTileZ);
						break;
					case Sdars.BODY_INFO:
						// With the build menu open, info describes the selected build choice
						// instead of the tile under the player.
						if (GameState.buildMenuOpen)
						{
							beeper.BeepMessage();
							GameState.showInfoForTile = Constant.BUILD_MENU[GameState.buildChoice].tile;
						}
						else
						{
							GetTileInfo(entity, playerTileX, playerTileZ);
						}
						break;
					case Sdars.BODY_DOCK_INTERFACE:
						InterfaceWith(system, entity);
						break;
					case Sdars.BODY_WORK_FLIP_SIDE:
						beeper.BeepMessage();
						GameState.flipSide = !GameState.flipSide;
						break;
					case Sdars.BODY_BEAM_UP:
						if (ActionUtil.CanPerform(Constant.ACTION_COLLECT))
						{
							BeamUp(entity, playerTileX, playerTileZ);
						}
						else
						{
							ActionUtil.FlagCannotPerform(beeper);
						}
						break;
					case Sdars.BODY_BUILD:
						Build(entity, playerTileX, playerTileZ);
						break;
					case Sdars.BODY_TILE_MENU:
						ToggleBuildMenu();
						break;
					case Sdars.BODY_DECONSTRUCT:
						if (ActionUtil.CanPerform(Constant.ACTION_MODIFY_WORLD))
						{
							Deconstruct(system, entity, playerTileX, playerTileZ);
						}
						else
						{
							ActionUtil.FlagCannotPerform(beeper);
						}
						break;
					case Sdars.BODY_COLLECT:
						if (ActionUtil.CanPerform(Constant.ACTION_COLLECT))
						{
							Collect(entity, playerTileX, playerTileZ);
						}
						else
						{
							ActionUtil.FlagCannotPerform(beeper);
						}
						break;
					case Sdars.BODY_MINE:
						if (ActionUtil.CanPerform(Constant.ACTION_MINE))
						{
							Mine(entity);
						}
						else
						{
							ActionUtil.FlagCannotPerform(beeper);
						}
						break;
					case Sdars.BACK_TO_MAIN:
						beeper.BeepMessage();
						ZoomOut(entity);
						break;
				}

				// Backspace is a shortcut for deconstruct. It records BODY_DECONSTRUCT as
				// lastAction and applies the same permission check as the menu entry.
				if (input.backSpaceKey)
				{
					Sdars.lastAction = Sdars.BODY_DECONSTRUCT;

					if (ActionUtil.CanPerform(Constant.ACTION_MODIFY_WORLD))
					{
						Deconstruct(system, entity, playerTileX, playerTileZ);
					}
					else
					{
						ActionUtil.FlagCannotPerform(beeper);
					}
				}

				// G, space or K open the interface directly whenever docking is offered.
				if (Sdars.availableActions[Sdars.BODY_DOCK_INTERFACE])
				{
					if (input.gKey || input.spaceKey || input.kKey)
					{
						Sdars.lastAction = Sdars.BODY_DOCK_INTERFACE;
						InterfaceWith(system, entity);
					}
				}
			}
		}

		/// <summary>
		/// Toggles a sign at (x, z) on the current body. If one exists there, it is removed and
		/// signCount drops by one; otherwise GameUtil.InitialiseSign creates one. Removal compacts
		/// the array in the same pass: from the matching index onward, each slot takes its
		/// successor and the last slot becomes null. Example: with MAX_SIGNS 4 and [A, B, C, null]
		/// where B matches, the result is [A, C, null, null].
		/// </summary>
		private void PlaceSign(int x, int z)
		{
			beeper.BeepAcknowledge();

			int matchingIndex = -1;

			for (int i = 0; i < Constant.MAX_SIGNS; i++)
			{
				Sign sign = GameState.signs[i];

				if (sign != null && sign.x == x && sign.z == z && sign.systemIndex == GameState.inSystem && sign.entityIndex == GameState.inEntity)
				{
					matchingIndex = i;
				}

				if (matchingIndex > -1)
				{
					if (i < Constant.MAX_SIGNS - 1)
					{
						GameState.signs[i] = GameState.signs[i + 1];
					}
					else
					{
						GameState.signs[i] = null;
					}
				}
			}

			if (matchingIndex == -1)
			{
				// PLACE A NEW SIGN
				GameUtil.InitialiseSign(GameState.inSystem, GameState.inEntity, x, z);
			}
			else
			{
				// DELETE AN EXISTING SIGN
				GameState.signCount--;
			}
		}

		/// <summary>
		/// Shows the air tile, or the ground beneath it when the air is empty or holds a message
		/// tile.
		/// </summary>
		private void GetTileInfo(Entity entity, int x, int z)
		{
			beeper.BeepMessage();
			byte airTile = entity.GetAir(x, z);
			if (airTile == Constant.TILE_AIR_EMPTY || airTile == Constant.TILE_AIR_MESSAGE)
			{
				GameState.showInfoForTile = entity.GetGround(x, z);
			}
			else
			{
				GameState.showInfoForTile = airTile;
			}
		}

		/// <summary>
		/// Refused with a warning while the telepopper flag in shipComponents is set. Otherwise,
		/// inside the same walkable span that GrabGroundAndAir uses, it handles hive penalties,
		/// effects and station damage, applies rating changes, destroys the tile and refunds
		/// resources. CheckTileDestroyedRatings is called before DestroyTile, so it sees the air
		/// tile still in place.
		/// </summary>
		private void Deconstruct(System system, Entity entity, int playerTileX, int playerTileZ)
		{
			if (GameState.shipComponents[Constant.SHIP_COMPONENT_TELEPOPPER])
			{
				beeper.BeepError();
				ProgramUtil.SetWarning(ProgramState.language.GetText("damagedTelepopperUse"));
			}
			else
			{
				beeper.BeepAcknowledge();

				int startX = 0;
				int endX = entity.GetEditableWidth();

				if (entity.CanFlip() && GameState.flipSide)
				{
					startX = entity.GetEditableWidth();
					endX = entity.GetWidth();
				}

				if ((playerTileX >= startX) && (playerTileX < endX) && (playerTileZ >= 0) && (playerTileZ < entity.GetEditableDepth()))
				{
					// HIVE CHECK
					if (entity.GetGroundRaw(playerTileX, playerTileZ) == Constant.TILE_GROUND_HIVE)
					{
						GameUtil.SendTransmission(GameState.doggos ? Constant.CONT_CRT_F : Constant.CONT_CRT_A, GameState.inSystem, GameState.inEntity, ProgramState.language.GetText("primeDirective1"));
						GameState.headline = ProgramState.language.GetText(GameState.doggos ? "eventHiveDestroyDoggo" : "eventHiveDestroyCatto") + entity.name;
						GameState.fine += Constant.FINE_DESTROYED_HIVE;
						GameUtil.ModifyEntityRating(entity, Constant.RATING_HARMONY, -150);
					}

					// TELEPOPPER SFX
					if (entity.GetGroundRaw(playerTileX, playerTileZ) != Constant.TILE_GROUND_EMPTY || entity.GetAirRaw(playerTileX, playerTileZ) != Constant.TILE_AIR_EMPTY)
					{
						ParticleUtil.Explode(GameState.transientPlayerTileX, GameState.transientPlayerTileZ, 4);
						CheckForSpaceStationDamage(system, entity);
					}

					// Space stations skip the rating changes.
					if (entity.type != Constant.ENTITY_BIG_TYPE_SPACESTATION)
					{
						// HARMONY OR OTHERWISE
						CheckTileDestroyedRatings(entity, entity.GetAirRaw(playerTileX, playerTileZ));
					}

					// DESTROY TILE
					byte destroyedTile = TileUtil.DestroyTile(entity, playerTileX, playerTileZ);

					// GET RESOURCES BACK
					BuildTemplate template = null;

					// Refunds come from the first source that matches: the BUILD_MENU template for
					// the destroyed tile, then DESTROY_TEMPLATES, then cargo handling, then
					// crashed-ship loot. A tile matching none of these gives nothing.
					foreach (BuildTemplate buildTemplate in Constant.BUILD_MENU)
					{
						if (buildTemplate != null)
						{
							if (buildTemplate.tile == destroyedTile)
							{
								template = buildTemplate;
								break;
							}
						}
					}

					if (template == null)
					{
						foreach (BuildTemplate blankTemplate in Constant.DESTROY_TEMPLATES)
						{
							if (blankTemplate != null)
							{
								if (blankTemplate.tile == destroyedTile)
								{
									template = blankTemplate;
									break;
								}
							}
						}
					}

					if (template == null)
					{
						// Non-animal cargo returns one unit. The message counter stacks repeated
						// pickups of the same resource: three identical cargo tiles in a row show
						// (x1), (x2) and (x3), while any other resource resets the count to 1.
						if (TileUtil.IsCargo(destroyedTile) && destroyedTile != Constant.TILE_AIR_ANIMAL)
						{
							InventoryUtil.Give(GameState.inventory, destroyedTile);

							if (destroyedTile == ProgramState.lastMessageResource)
							{
								ProgramState.messageQuantity++;
							}
							else
							{
								ProgramState.lastMessageResource = 0;
								ProgramState.messageQuantity = 1;
							}

							ProgramState.lastMessageResource = destroyedTile;

							ProgramUtil.SetMessage(ProgramState.language.GetText("received", ProgramState.language.GetTileName(destroyedTile) + " (x" + ProgramState.messageQuantity + ")"));
						}
						else if (destroyedTile == Constant.TILE_AIR_CRASHED_SHIP)
						{
							string messageString = "";
							byte check = 0;

							// Three loot rolls are made, each from 0 to 99. A row pays out when
							// the roll is above check and below that row's third column; check
							// then becomes that column. The quantity runs from 1 up to the row's
							// second column. Example: with third columns 40 then 70, a roll of 30
							// pays the first row and raises check to 40, so the second row does
							// not pay for that roll. check is declared outside the roll loop, so
							// its raised value carries into the next roll.
							for (int i = 0; i < 3; i++)
							{
								int random = this.random.Next(100);
								for (int j = 0; j < Constant.CRASHED_SHIP_LOOT_TABLE.GetLength(0); j++)
								{
									if (random > check && random < Constant.CRASHED_SHIP_LOOT_TABLE[j, 2])
									{
										byte resource = (byte)Constant.CRASHED_SHIP_LOOT_TABLE[j, 0];
										short quantity = (byte) this.random.Next(1, Constant.CRASHED_SHIP_LOOT_TABLE[j, 1] + 1);
										InventoryUtil.Give(GameState.inventory, resource, quantity);

										messageString += "<br/>" + ProgramState.language.GetTileName(resource) + " (x" + quantity + ")";

										check = (byte) Constant.CRASHED_SHIP_LOOT_TABLE[j, 2];
									}
								}
							}

							ProgramUtil.SetMessage(ProgramState.language.GetText("received", messageString));
						}
					}
					else
					{
						// USE ITS TEMPLATE
						string receiveMessageString = "";

						// The refund is the full cost listed in the template: each row gives
						// column 0's resource in column 1's quantity, and all rows go into one
						// message.
						for (int i = 0; i < template.resources.GetLength(0); i++)
						{
							byte tile = template.resources[i, 0];
							short quantity = template.resources[i, 1];

							InventoryUtil.Give(GameState.inventory, tile, quantity);

							receiveMessageString += "<br/>" + ProgramState.language.GetTileName(tile) + " (x" + quantity + ")";
						}

						ProgramUtil.SetMessage(ProgramState.language.GetText("received", receiveMessageString));
					}
				}
			}
		}

		/// <summary>
		/// Starts a countdown rather than mining at once: 20 ticks, or 40 with the telepopper flag
		/// set. ProcessMiningTimer counts these down every 100 ms and pays out on the last tick.
		/// Nothing happens on space stations, or when the ground under the player is neither
		/// minable nor extractable.
		/// </summary>
		private void Mine(Entity entity)
		{
			if (entity.type != Constant.ENTITY_BIG_TYPE_SPACESTATION)
			{
				beeper.BeepAcknowledge();

				if (TileUtil.TileIsMinableOrExtractable(GameState.transientGroundTile))
				{
					if (GameState.shipComponents[Constant.SHIP_COMPONENT_TELEPOPPER])
					{
						ProgramUtil.SetWarning(ProgramState.language.GetText("telepopperMiningDoubled"));
						GameState.mineTick = 40;
					}
					else
					{
						GameState.mineTick = 20;
					}
				}
			}
		}

		/// <summary>
		/// Harvesting works only on the listed body types and needs an impassable air tile standing
		/// on ground 109. ResetFloodFill and the zeroing of transientResourceCount come before
		/// SearchYardForResource, which reports its result through that count. The whole count is
		/// then given, and it becomes the stacking message quantity.
		/// </summary>
		private void Collect(Entity entity, int x, int z)
		{
			if (entity.type == 1 || entity.type == 4 || entity.type == Constant.ENTITY_BIG_TYPE_MOON || entity.type == Constant.ENTITY_BIG_TYPE_ROCKY || entity.type == Constant.ENTITY_BIG_TYPE_GASGIANT_RING)
			{
				if (GameState.shipComponents[Constant.SHIP_COMPONENT_TELEPOPPER])
				{
					beeper.BeepError();
					ProgramUtil.SetWarning(ProgramState.language.GetText("damagedMisuseTelepopper"));
				}
				else
				{
					byte airTile = entity.GetAirRaw(x, z);

					if (TileUtil.TileIsPassable(airTile) || entity.GetGroundRaw(x, z) != 109)
					{
						beeper.BeepError();
						ProgramUtil.SetWarning(ProgramState.language.GetText("warnHarvest"));
					}
					else
					{
						GameUtil.ResetFloodFill();
						GameState.transientResourceCount = 0;
						GameUtil.SearchYardForResource(entity, x, z, airTile, entity.GetClearTile());

						beeper.BeepAcknowledge();
						ProgramUtil.SetMessage(ProgramState.language.GetText("pickedUp", ProgramState.language.GetTileName(airTile), GameState.transientResourceCount));

						InventoryUtil.Give(GameState.inventory, airTile, GameState.transientResourceCount);
						ProgramState.lastMessageResource = airTile;
						ProgramState.messageQuantity = GameState.transientResourceCount;
					}
				}
			}
		}

		/// <summary>
		/// Handles all tile interaction events.
		/// </summary>
		private void InterfaceWith(System system, Entity entity)
		{
			// The branches are tested in order and only the first match runs. Docking therefore
			// wins over a tile 126 at the same spot, and so on down to the ship factory.
			if (GameUtil.CanDock(entity))
			{
				Dock();
			}
			else if (GameState.transientGroundTile == 126 || GameState.transientAirTile == 126)
			{
				Refuel(entity);
			}
			else if (GameState.transientAirTile == 211) // VERSE PORTAL
			{
				// The portal plays its cutscene and clears the air at the fixed coordinates (32,
				// 16), whatever the player's position. It also gives item 238 and changes an
				// ancient system to ruined.
				ProgramState.mode = Constant.MODE_CUTSCENE;
				GameState.cutsceneIndex = Constant.CUTSCENE_CYSTARS;
				GameState.cutsceneFrame = 0;
				GameState.cutsceneSlide = 0;
				entity.SetAir(32, 16, Constant.TILE_AIR_EMPTY);
				InventoryUtil.Give(GameState.inventory, 238);
				// PROGRESS TO NEXT STORY MILESTONE
				if (system.type == Constant.SYSTEM_TYPE_ANCIENT)
				{
					system.type = Constant.SYSTEM_TYPE_RUINED;
				}
			}
			else if (GameState.transientAirTile == 215) // TERRAFORMER
			{
				GameState.userInterface = Constant.USER_INTERFACE_TERRAFORMER;
			}
			else if (GameState.transientAirTile == 216 || GameState.transientAirTile == 217) // ENERGY FUNNEL
			{
				// The aim starts at the player's own body; the aiming code refuses to fire while
				// it still points there.
				GameState.energyFunnelAimSystem = GameState.inSystem;
				GameState.energyFunnelAimEntity = GameState.inEntity;

				GameState.userInterface = Constant.USER_INTERFACE_ENERGYFUNNEL;
			}
			else if (GameState.transientAirTile == 214) // SHIP FACTORY
			{
				GameState.userInterface = Constant.USER_INTERFACE_SHIPFACTORY;
				GameState.currentMenu = Constant.SHIP_FACTORY_MENU;
			}
		}

		/// <summary>
		/// Swaps each closed door, window, porthole or lattice with its open tile and back again;
		/// seat, table, portal and plant tiles are left unchanged. activeTilesDirty is set on every
		/// call, which makes ProcessCurrentTiles re-sort the active tiles on its next pass.
		/// </summary>
		private void ToggleTile(Entity entity, int x, int z)
		{
			switch (entity.GetAir(x, z))
			{
				case 105: // CLOSED HORIZONTAL
					entity.SetAir(x, z, 89);
					break;
				case 106: // CLOSED VERTICAL
					entity.SetAir(x, z, 90);
					break;
				case 107: // CLOSED REVERSE HORIZONTAL
					entity.SetAir(x, z, 91);
					break;
				case 108: // CLOSED REVERSE VERTICAL
					entity.SetAir(x, z, 92);
					break;
				case 112: // CLOSED WINDOW
					entity.SetAir(x, z, 88);
					break;
				case 113: // CLOSED PORTHOLE
					entity.SetAir(x, z, 87);
					break;
				case 117: // CLOSED LATTICE
					entity.SetAir(x, z, 86);
					break;
				case 89: // OPEN HORIZONTAL
					entity.SetAir(x, z, 105);
					break;
				case 90: // OPEN VERTICAL
					entity.SetAir(x, z, 106);
					break;
				case 91: // OPEN REVERSE HORIZONTAL
					entity.SetAir(x, z, 107);
					break;
				case 92: // OPEN REVERSE VERTICAL
					entity.SetAir(x, z, 108);
					break;
				case 88: // OPEN WINDOW
					entity.SetAir(x, z, 112);
					break;
				case 87: // OPEN PORTHOLE
					entity.SetAir(x, z, 113);
					break;
				case 86: // OPEN LATTICE
					entity.SetAir(x, z, 117);
					break;
				case 109: // POSH SEAT
				case 110: // POSH TABLE
				case 111: // VERSE PORTAL
				case 114: // PLANTS
				case 115: // PLANTS
				case 116: // PLANTS
					break;
			}
			GameState.activeTilesDirty = true;
		}

		/// <summary>
		/// Gives an acknowledge beep when the menu opens and a message beep when it closes.
		/// </summary>
		private void ToggleBuildMenu()
		{
			GameState.buildMenuOpen = !GameState.buildMenuOpen;

			if (GameState.buildMenuOpen)
			{
				beeper.BeepAcknowledge();
			}
			else
			{
				beeper.BeepMessage();
			}
		}

		/// <summary>
		/// Moves buildChoice through BUILD_MENU with wraparound: up from 0 goes to the last index,
		/// and down from the last index goes to 0.
		/// </summary>
		private void ProcessCursorControls()
		{
            switch (Sdars.GetAction(Sdars.CTRL_VERTICAL_MENU))
            {
                case Sdars.CONTROL_1_UP:
                    beeper.BeepMessage();
                    if (GameState.buildChoice > 0)
                    {
                        GameState.buildChoice--;
                    }
                    else
                    {
                        GameState.buildChoice = (byte)(Constant.BUILD_MENU.Length - 1);
                    }
                    break;
                case Sdars.CONTROL_1_DOWN:
                    beeper.BeepMessage();
                    if (GameState.buildChoice < Constant.BUILD_MENU.Length - 1)
                    {
                        GameState.buildChoice++;
                    }
                    else
                    {
                        GameState.buildChoice = 0;
                    }
                    break;
            }
		}

		/// <summary>
		/// Builds the selected BUILD_MENU entry under the player after three checks in order: the
		/// spot lies in the walkable span, the inventory holds every listed resource (or
		/// unlimitedMode is on), and the space suits the tile. Permission for ACTION_PLAN_BUILD is
		/// asked only once all three pass, and each failure shows its own warning.
		/// </summary>
		private void Build(Entity entity, int playerTileX, int playerTileZ)
		{
			int startX = 0;
			int endX = entity.GetEditableWidth();

			if (entity.CanFlip() && GameState.flipSide)
			{
				startX = entity.GetEditableWidth();
				endX = entity.GetWidth();
			}

			if ((playerTileX >= startX) && (playerTileX < endX) && (playerTileZ >= 0) && (playerTileZ < entity.GetEditableDepth()))
			{
				BuildTemplate template = Constant.BUILD_MENU[GameState.buildChoice];

				bool hasResources = true;

				// Every resource row is checked without stopping early; any one shortfall fails
				// the build.
				for (int i = 0; i < template.resources.GetLength(0); i++)
				{
					if (InventoryUtil.GetAmount(GameState.inventory, template.resources[i, 0]) < template.resources[i, 1])
					{
						hasResources = false;
					}
				}

				if (hasResources || GameState.unlimitedMode)
				{
					// CHECK SPACE APPROPRIATE

					bool appropriateSpace;

					// Template 105 needs minable ground and 106 may go anywhere. Other tiles need
					// ground 98 or 99; on entity types 1 and 4, tiles that do not need ground may
					// also sit on ground 0.
					if (template.tile == 105)
					{
						// MINES
						appropriateSpace = TileUtil.TileIsMinable(GameState.transientGroundTile);
					}
					else if (template.tile == 106)
					{
						// EXTRACTORS
						appropriateSpace = true;
					}
					else
					{
						if (entity.type == 1 || entity.type == 4)
						{
							// CLEARED GROUND
							if (TileUtil.RequiresGround(template.tile))
							{
								appropriateSpace = GameState.transientGroundTile == 98 || GameState.transientGroundTile == 99;
							}
							else
							{
								appropriateSpace = GameState.transientGroundTile == 0 || GameState.transientGroundTile == 98 || GameState.transientGroundTile == 99;
							}
						}
						else
						{
							appropriateSpace = GameState.transientGroundTile == 98 || GameState.transientGroundTile == 99;
						}
					}

					// SPACE MUST BE FREE
					appropriateSpace &= TileUtil.TileIsPassable(GameState.transientAirTile);

					// CANNOT BUILD OVER SUPER STRUCTURE
					appropriateSpace &= GameState.transientAirTile != Constant.TILE_AIR_SUPER_STRUCTURE;

					// Whatever the ground rule decided, the air must also be passable and must not
					// be a super-structure tile.
					if (appropriateSpace)
					{
						if (ActionUtil.CanPerform(Constant.ACTION_PLAN_BUILD))
						{
							beeper.BeepAcknowledge();

							BuildTemplate(entity, playerTileX, playerTileZ, template);
						}
						else
						{
							ActionUtil.FlagCannotPerform(beeper);
						}
					}
					else
					{
						beeper.BeepError();
						ProgramUtil.SetWarning(ProgramState.language.GetText("buildWarningNotClear"));
					}
				}
				else
				{
					beeper.BeepError();
					ProgramUtil.SetWarning(ProgramState.language.GetText("buildWarningInsufficient"));
				}
			}
			else
			{
				beeper.BeepError();
				ProgramUtil.SetWarning(ProgramState.language.GetText("buildWarningInvalid"));
			}
		}

		/// <summary>
		/// Places Constant.PLAN_BUILD_TEMPLATE without any resource or permission check. The only
		/// requirements are the walkable span and passable air that is neither tile 17 nor super
		/// structure.
		/// </summary>
		private void BuildPlan(Entity entity, int playerTileX, int playerTileZ)
		{
			int startX = 0;
			int endX = entity.GetEditableWidth();

			if (entity.CanFlip() && GameState.flipSide)
			{
				startX = entity.GetEditableWidth();
				endX = entity.GetWidth();
			}

			if ((playerTileX >= startX) && (playerTileX < endX) && (playerTileZ >= 0) && (playerTileZ < entity.GetEditableDepth()))
			{
				BuildTemplate template = Constant.PLAN_BUILD_TEMPLATE;

				// CHECK SPACE APPROPRIATE

				// SPACE MUST BE FREE
				bool appropriateSpace = TileUtil.TileIsPassable(GameState.transientAirTile);

				// CANNOT BUILD OVER TELEPOPPER OR SUPER STRUCTURE
				appropriateSpace &= GameState.transientAirTile != 17
								 && GameState.transientAirTile != Constant.TILE_AIR_SUPER_STRUCTURE;

				if (appropriateSpace)
				{
					beeper.BeepAcknowledge();

					BuildTemplate(entity, playerTileX, playerTileZ, template);
				}
				else
				{
					beeper.BeepError();
					ProgramUtil.SetWarning(ProgramState.language.GetText("buildWarningNotClear"));
				}
			}
			else
			{
				beeper.BeepError();
				ProgramUtil.SetWarning(ProgramState.language.GetText("buildWarningInvalid"));
			}
		}

		/// <summary>
		/// Shared by Build and BuildPlan. It places the tile, applies rating bonuses and takes each
		/// resource row from the inventory unless unlimitedMode is on. It then reports beamed-down
		/// for cargo or built otherwise, and flags active tiles for re-sorting when the tile type
		/// is active. Build checks resources before calling; this method takes them without
		/// checking.
		/// </summary>
		private void BuildTemplate(Entity entity, int x, int z, BuildTemplate buildTemplate)
		{
			byte builtTile = buildTemplate.tile;

			// BUILD
			TileUtil.AddTile(entity, x, z, builtTile);

			// HARMONY OR OTHERWISE
			CheckTileBuiltRatings(entity, builtTile);

			// TAKE RESOURCES
			if (!GameState.unlimitedMode)
			{
				for (int i = 0; i < buildTemplate.resources.GetLength(0); i++)
				{
					InventoryUtil.Take(GameState.inventory, buildTemplate.resources[i, 0], (short) buildTemplate.resources[i, 1]);
				}
			}
			// MESSAGE
			if (TileUtil.IsCargo(builtTile))
			{
				ProgramUtil.SetMessage(ProgramState.language.GetText("beamedDown", ProgramState.language.GetTileName(builtTile), 1));
			}
			else
			{
				ProgramUtil.SetMessage(ProgramState.language.GetText("built", ProgramState.language.GetTileName(builtTile)));
			}

			if (TileUtil.AirTileTypeIsActive(builtTile))
			{
				GameState.activeTilesDirty = true;
			}
		}

		/// <summary>
		/// Uses the same three tiles as CheckTileDestroyedRatings with equal and opposite amounts.
		/// </summary>
		private void CheckTileBuiltRatings(Entity entity, byte tile)
		{
			switch (tile)
			{
				case 122: // PLANT POT
					GameUtil.ModifyEntityRating(entity, Constant.RATING_HARMONY, 15);
					GameUtil.ModifyEntityRating(entity, Constant.RATING_CULTURE, 10);
					break;
				case 123: // BIG PLANT POT
					GameUtil.ModifyEntityRating(entity, Constant.RATING_CULTURE, 25);
					break;
				case 94: // FOUNTAIN
					GameUtil.ModifyEntityRating(entity, Constant.RATING_CULTURE, 5);
					break;
			}
		}

		private void CheckTileDestroyedRatings(Entity entity, byte tile)
		{
			switch (tile)
			{
				case 122: // PLANT POT
					GameUtil.ModifyEntityRating(entity, Constant.RATING_HARMONY, -15);
					GameUtil.ModifyEntityRating(entity, Constant.RATING_CULTURE, -10);
					break;
				case 123: // BIG PLANT POT
					GameUtil.ModifyEntityRating(entity, Constant.RATING_CULTURE, -25);
					break;
				case 94: // FOUNTAIN
					GameUtil.ModifyEntityRating(entity, Constant.RATING_CULTURE, -5);
					break;
			}
		}

		/// <summary>
		/// Tries the branches in order: telepopper refusal, collectibles (air 240 and above),
		/// cargo, ground 100, ground 101, egg, pirate body, then air 156. Anything else only beeps
		/// an error. Ground 101 becomes 100 and ground 100 becomes cleared ground, so a 101 spot
		/// yields two glowing insects over two beam-ups.
		/// </summary>
		private void BeamUp(Entity entity, int playerTileX, int playerTileZ)
		{
			if (GameState.shipComponents[Constant.SHIP_COMPONENT_TELEPOPPER])
			{
				beeper.BeepError();
				ProgramUtil.SetWarning(ProgramState.language.GetText("damagedMisuseTelepopper"));
			}
			else if (GameState.transientAirTile >= 240)
			{
				// COLLECTIBLE
				beeper.BeepAcknowledge();

				// Collectibles go into GameState.collectibles rather than the inventory, refresh
				// the interior shelves and set a headline.
				AttributeUtil.Add(GameState.collectibles, GameState.transientAirTile);

				InteriorUtil.UpdateInteriorShelves();

				ProgramUtil.SetMessage(ProgramState.language.GetText("collectedCollectible", ProgramState.language.GetTileName(GameState.transientAirTile)));
				GameState.headline = ProgramState.language.GetText("eventCollectible") + entity.name;

				entity.SetAirRaw(playerTileX, playerTileZ, entity.GetClearTile());
			}
			else if (TileUtil.IsCargo(GameState.transientAirTile) && (GameState.transientAirTile != Constant.TILE_AIR_ANIMAL || GameState.transientAirTile == Constant.TILE_AIR_ANIMAL && GameState.transientGroundTile != 192))
			{
				// CARGO
				beeper.BeepAcknowledge();

				// Animal cargo is taken only when the ground is not 192; any other cargo is always
				// taken.
				byte cargo = GameState.transientAirTile;

				InventoryUtil.Give(GameState.inventory, cargo);

				if (ProgramState.lastMessageResource == cargo)
				{
					ProgramState.messageQuantity++;
				}
				else
				{
					ProgramState.lastMessageResource = 0;
					ProgramState.messageQuantity = 1;
				}

				ProgramState.lastMessageResource = cargo;

				ProgramUtil.SetMessage(ProgramState.language.GetText("received", ProgramState.language.GetTileName(cargo) + " (x" + ProgramState.messageQuantity + ")"));

				entity.SetAirRaw(playerTileX, playerTileZ, entity.GetClearTile());
			}
			else if (GameState.transientGroundTile == 100)
			{
				beeper.BeepAcknowledge();
				byte cargo = Constant.TILE_AIR_GLOWING_INSECT;

				InventoryUtil.Give(GameState.inventory, cargo);

				if (ProgramState.lastMessageResource == cargo)
				{
					ProgramState.messageQuantity++;
				}
				else
				{
					ProgramState.lastMessageResource = 0;
					ProgramState.messageQuantity = 1;
				}

				ProgramState.lastMessageResource = cargo;

				ProgramUtil.SetMessage(ProgramState.language.GetText("received", ProgramState.language.GetTileName(cargo) + " (x" + ProgramState.messageQuantity + ")"));

				// Type 3 bodies get the rocky variant of cleared ground.
				if (entity.type == 3)
				{
					// ROCKY PLANETS
					entity.SetGroundRaw(playerTileX, playerTileZ, Constant.TILE_GROUND_CLEARED_ROCKY);
				}
				else
				{
					entity.SetGroundRaw(playerTileX, playerTileZ, Constant.TILE_GROUND_CLEARED);
				}
			}
			else if (GameState.transientGroundTile == 101)
			{
				beeper.BeepAcknowledge();
				byte cargo = Constant.TILE_AIR_GLOWING_INSECT;

				InventoryUtil.Give(GameState.inventory, cargo);

				if (ProgramState.lastMessageResource == cargo)
				{
					ProgramState.messageQuantity++;
				}
				else
				{
					ProgramState.lastMessageResource = 0;
					ProgramState.messageQuantity = 1;
				}

				ProgramState.lastMessageResource = cargo;

				ProgramUtil.SetMessage(ProgramState.language.GetText("received", ProgramState.language.GetTileName(cargo) + " (x" + ProgramState.messageQuantity + ")"));

				entity.SetGroundRaw(playerTileX, playerTileZ, 100);
			}
			else if (GameState.transientAirTile == Constant.TILE_AIR_EGG)
			{
				// EGG
				beeper.BeepAcknowledge();
				// One roll in five gives the gift and the rest give the pirate; the egg tile
				// becomes TILE_AIR_HATCHED_EGG.
				byte cargo = (random.Next(5) == 0 ? Constant.TILE_AIR_GIFT_WITHIN_EGG : Constant.TILE_AIR_BAD_PIRATE);

				InventoryUtil.Give(GameState.inventory, cargo);

				if (ProgramState.lastMessageResource == cargo)
				{
					ProgramState.messageQuantity++;
				}
				else
				{
					ProgramState.lastMessageResource = 0;
					ProgramState.messageQuantity = 1;
				}

				ProgramState.lastMessageResource = cargo;

				ProgramUtil.SetMessage(ProgramState.language.GetText("received", ProgramState.language.GetTileName(cargo) + " (x" + ProgramState.messageQuantity + ")"));

				entity.SetAirRaw(playerTileX, playerTileZ, Constant.TILE_AIR_HATCHED_EGG);
			}
			else if (GameState.transientAirTile == Constant.TILE_AIR_PIRATE_BODY)
			{
				// PIRATE BODY
				beeper.BeepAcknowledge();
				byte cargo = (random.Next(5) == 0 ? Constant.TILE_AIR_TWINKLES : Constant.TILE_AIR_DEVIOUS_SHIP); // TWINKLES XOXO

				InventoryUtil.Give(GameState.inventory, cargo);

				if (ProgramState.lastMessageResource == cargo)
				{
					ProgramState.messageQuantity++;
				}
				else
				{
					ProgramState.lastMessageResource = 0;
					ProgramState.messageQuantity = 1;
				}

				ProgramState.lastMessageResource = cargo;

				ProgramUtil.SetMessage(ProgramState.language.GetText("received", ProgramState.language.GetTileName(cargo) + " (x" + ProgramState.messageQuantity + ")"));

				entity.SetAirRaw(playerTileX, playerTileZ, Constant.TILE_AIR_MARKED_BODY);
			}
			else if (GameState.transientAirTile == 156)
			{
				// SMUGGLER'S BODY
				beeper.BeepAcknowledge();
				// The same one-in-five roll, here with literal tile ids; the body is replaced by
				// air 155.
				byte cargo = (byte)(random.Next(5) == 0 ? 154 : 19);

				InventoryUtil.Give(GameState.inventory, cargo);

				if (ProgramState.lastMessageResource == cargo)
				{
					ProgramState.messageQuantity++;
				}
				else
				{
					ProgramState.lastMessageResource = 0;
					ProgramState.messageQuantity = 1;
				}

				ProgramState.lastMessageResource = cargo;

				ProgramUtil.SetMessage(ProgramState.language.GetText("received", ProgramState.language.GetTileName(cargo) + " (x" + ProgramState.messageQuantity + ")"));

				entity.SetAirRaw(playerTileX, playerTileZ, 155);
			}
			else
			{
				beeper.BeepError();
			}
		}

		/// <summary>
		/// Places the player at (28, 32) facing down inside the 3D interior and clears both
		/// waypoint targets to -1. It then transitions to first person with the ship-controls menu.
		/// keyLock is set last, so ProcessTileMenu ignores keys after docking.
		/// </summary>
		private void Dock()
		{
			beeper.BeepAcknowledge();

			InteriorUtil.SetUp3DInterior();

			GameState.player3dX = 28;
			GameState.player3dZ = 32;
			GameState.player3dDirection = Constant.DIRECTION_DOWN;

			InteriorUtil.UpdateCamera();

			const int UP = -1;
			GameState.moveToWaypoint = UP;
			GameState.seekingWaypoint = UP;

			GameUtil.Transition(GameState.zoom, Constant.PERSPECTIVE_FIRSTPERSON, Constant.PERSPECTIVE_MENU_SHIP_CONTROLS);
			ProgramState.keyLock = true;
		}

		/// <summary>
		/// Sells one unit of petroop per activation while the tank is below maxPetroop. The charge
		/// is 250 minus half the body's science rating, using integer division: science 100 costs
		/// 200 chits and science 0 costs 250. Unless unlimitedMode is on, the player needs more
		/// than 250 chits; in unlimitedMode the charge is still deducted.
		/// </summary>
		private void Refuel(Entity entity)
		{
			if (GameState.petroop < GameState.maxPetroop)
			{
				if (GameState.chits > 250 || GameState.unlimitedMode)
				{
					beeper.BeepAcknowledge();

					GameState.chits -= (250 - (entity.ratingScience / 2));
					GameState.petroop++;

					ProgramUtil.SetMessage(ProgramState.language.GetText("fuelPumpSuccess", Constant.PETROOP_COST));
				}
				else
				{
					beeper.BeepError();
					ProgramUtil.SetWarning(ProgramState.language.GetText("fuelPumpWarning", Constant.PETROOP_COST));
				}
			}
			else
			{
				beeper.BeepMessage();
				ProgramUtil.SetMessage(ProgramState.language.GetText("fuelPumpFull"));
			}
		}

		/// <summary>
		/// Leaves the body for the system view. It remembers the body in lastSystem and lastEntity,
		/// starts the view at the entity's coordinates with a small random drift, and clears the
		/// transient tiles, the funnel trail and the build menu. random.Next(-10, 10) returns -10
		/// to 9, so each drift component lies between -0.5 and 0.45.
		/// </summary>
		private void ZoomOut(Entity entity)
		{
			GameState.lastSystem = GameState.inSystem;
			GameState.lastEntity = GameState.inEntity;

			GameState.systemRealX = GameState.systemPosX = entity.x;
			GameState.systemRealZ = GameState.systemPosZ = entity.z;
			GameState.systemVelocityX = (random.Next(-10, 10) * 0.05f);
			GameState.systemVelocityZ = (random.Next(-10, 10) * 0.05f);

			GameState.transientReflectionTile = GameState.transientGroundTile = GameState.transientAirTile = 0;

			GameUtil.Transition(Constant.MAX_ZOOM, GameState.perspective);

			GameState.energyFunnelFired = 0;
			GameState.buildMenuOpen = false;

			entity.UpdateClearTile();

			// Leaving either Grog body at this story point advances the mission to
			// MISSION_ENERGY_FUNNELS; the bodies are matched by their display names.
			if (GameState.storyPoint == Constant.MISSION_GROGS_MOST_HEROIC_ACTION)
			{
				if (entity.name.Equals("Grog α") || entity.name.Equals("Grog ß"))
				{
					GameUtil.SendTransmission(GameState.doggos ? Constant.CONT_CRT_F : Constant.CONT_CRT_A, ProgramState.language.GetText("grogEnergyFunnels2"));
					GameState.storyPoint = Constant.MISSION_ENERGY_FUNNELS;
				}
			}
		}

		/// <summary>
		/// Left and right cycle entity.subType while the terraformer is open, and L or O returns to
		/// the main interface. Non-rocky bodies cycle 0, 1, 2, 3 and back, with right stepping
		/// forward and left backward; any other subType is left unchanged. Rocky bodies also have a
		/// second group, where right steps from ROTATIONCW to 6, 7, ROTATIONCCW and back to
		/// ROTATIONCW.
		/// </summary>
		private void ProcessTerraformerInterface(Entity entity)
		{
			if (!ProgramState.typing)
			{
				if (entity.type == Constant.ENTITY_BIG_TYPE_ROCKY)
				{
					if (input.leftKey || input.aKey)
					{
						beeper.BeepMessage();

						switch (entity.subType)
						{
							case 0:
								entity.subType = 3;
								break;
							case 1:
								entity.subType = 0;
								break;
							case 2:
								entity.subType = 1;
								break;
							case 3:
								entity.subType = 2;
								break;
							case Constant.ENTITY_SUB_TYPE_SPACESTATION_ROTATIONCW:
								entity.subType = 8;
								break;
							case 6:
								entity.subType = Constant.ENTITY_SUB_TYPE_SPACESTATION_ROTATIONCW;
								break;
							case 7:
								entity.subType = 6;
								break;
							case Constant.ENTITY_SUB_TYPE_SPACESTATION_ROTATIONCCW:
								entity.subType = 7;
								break;
						}
					}

					if (input.rightKey || input.dKey)
					{
						beeper.BeepMessage();

						switch (entity.subType)
						{
							case 0:
								entity.subType = 1;
								break;
							case 1:
								entity.subType = 2;
								break;
							case 2:
								entity.subType = 3;
								break;
							case 3:
								entity.subType = 0;
								break;
							case Constant.ENTITY_SUB_TYPE_SPACESTATION_ROTATIONCW:
								entity.subType = 6;
								break;
							case 6:
								entity.subType = 7;
								break;
							case 7:
								entity.subType = Constant.ENTITY_SUB_TYPE_SPACESTATION_ROTATIONCCW;
								break;
							case Constant.ENTITY_SUB_TYPE_SPACESTATION_ROTATIONCCW:
								entity.subType = Constant.ENTITY_SUB_TYPE_SPACESTATION_ROTATIONCW;
								break;
						}
					}
				}
				else
				{
					if (input.leftKey || input.aKey)
					{
						beeper.BeepMessage();

						switch (entity.subType)
						{
							case 0:
								entity.subType = 3;
								break;
							case 1:
								entity.subType = 0;
								break;
							case 2:
								entity.subType = 1;
								break;
							case 3:
								entity.subType = 2;
								break;
						}
					}

					if (input.rightKey || input.dKey)
					{
						beeper.BeepMessage();

						switch (entity.subType)
						{
							case 0:
								entity.subType = 1;
								break;
							case 1:
								entity.subType = 2;
								break;
							case 2:
								entity.subType = 3;
								break;
							case 3:
								entity.subType = 0;
								break;
						}
					}
				}

				if (input.lKey || input.oKey)
				{
					beeper.BeepMessage();
					GameState.userInterface = Constant.USER_INTERFACE_MAIN;
				}
			}
		}

		/// <summary>
		/// The funnel works only when the body's science rating is at least 100 or unlimitedMode is
		/// on; L leaves either way. Charging runs before aiming, but aiming reads the air tile
		/// sampled at the start of the frame. A funnel charged this frame is therefore not aimed
		/// until the next one.
		/// </summary>
		private void ProcessEnergyFunnelInterface(System system, Entity entity, int playerTileX, int playerTileZ)
		{
			if (entity.ratingScience >= 100 || GameState.unlimitedMode)
			{
				ProcessGeneralEnergyFunnel(system, entity, playerTileX, playerTileZ);
				ProcessAimingEnergyFunnel(entity, playerTileX, playerTileZ);
			}

			if (!ProgramState.typing && input.lKey)
			{
				beeper.BeepMessage();
				GameState.userInterface = Constant.USER_INTERFACE_MAIN;
			}
		}

		/// <summary>
		/// F on an uncharged funnel (216) in a system with a sun plays the funnel cutscene and
		/// downgrades the system. It then turns the tile into the charged funnel 217 and marks the
		/// entity as charged.
		/// </summary>
		private void ProcessGeneralEnergyFunnel(System system, Entity entity, int playerTileX, int playerTileZ)
		{
			if (GameState.transientAirTile == 216 && GameUtil.SystemHasSun(system))
			{
				if (input.fKey)
				{
					ProgramState.mode = Constant.MODE_CUTSCENE;
					GameState.cutsceneIndex = Constant.CUTSCENE_FUNNEL;
					GameState.cutsceneFrame = 0;
					GameState.cutsceneSlide = 0;
					system.Downgrade();
					entity.SetAirRaw(playerTileX, playerTileZ, 217);
					entity.hasChargedEnergyFunnel = true;
				}
			}
		}

		/// <summary>
		/// Aims at entities inside the chosen system while energyFunnelZoomedIn is set, and moves
		/// between systems otherwise.
		/// </summary>
		private void ProcessAimingEnergyFunnel(Entity entity, int playerTileX, int playerTileZ)
		{
			if (GameState.transientAirTile == 217)
			{
				System aimedSystem = GameState.systems[GameState.energyFunnelAimSystem];

				if (GameState.energyFunnelZoomedIn)
				{
					ProcessAimingEnergyFunnelAtSystemLevel(entity, playerTileX, playerTileZ, aimedSystem);
				}
				else
				{
					ProcessAimingEnergyFunnelAtCosmosLevel(aimedSystem);
				}
			}
		}

		/// <summary>
		/// Up and down step the aim through the aimed system's entity slots with wraparound, and O
		/// returns to choosing a system. P fires only at a slot holding an entity that is not the
		/// player's own body.
		/// </summary>
		private void ProcessAimingEnergyFunnelAtSystemLevel(Entity entity, int playerTileX, int playerTileZ, System aimedSystem)
		{
			if (input.upKey || input.wKey)
			{
				beeper.BeepMessage();

				if (GameState.energyFunnelAimEntity > 0)
				{
					GameState.energyFunnelAimEntity--;
				}
				else
				{
					GameState.energyFunnelAimEntity = aimedSystem.entities.Length - 1;
				}
			}
			else if (input.downKey || input.sKey)
			{
				beeper.BeepMessage();

				if (GameState.energyFunnelAimEntity < aimedSystem.entities.Length - 1)
				{
					GameState.energyFunnelAimEntity++;
				}
				else
				{
					GameState.energyFunnelAimEntity = 0;
				}
			}

			if (input.oKey)
			{
				GameState.energyFunnelZoomedIn = false;
			}

			if (aimedSystem.entities.Length != 0)
			{
				if (aimedSystem.entities[GameState.energyFunnelAimEntity] != null)
				{
					if (input.pKey)
					{
						if (GameState.energyFunnelAimSystem == GameState.inSystem && GameState.energyFunnelAimEntity == GameState.inEntity)
						{
							ProgramUtil.SetWarning(ProgramState.language.GetText("energyFunnelSelf"));
						}
						else
						{
							// Reactions are keyed on the target's name. The doggos flag chooses
							// which contact sends the homeworld, beeboop and lintorian messages.
							// Hitting either Grog body while storyPoint is MISSION_ENERGY_FUNNELS
							// also gives item 237, and each Grog sets its own next mission.
							string aimedEntityName = aimedSystem.entities[GameState.energyFunnelAimEntity].name;

							switch (aimedEntityName)
							{
								case "Cattus Prime":
								case "Doggus Prime":
									if (!GameState.doggos)
									{
										GameUtil.SendTransmission(Constant.CONT_CAT_T, ProgramState.language.GetText("homeworldDestroyed"));
									}
									else
									{
										GameUtil.SendTransmission(Constant.CONT_CRT_T, ProgramState.language.GetText("homeworldDestroyed"));
									}
									break;
								case "Beep bop":
									if (!GameState.doggos)
									{
										GameUtil.SendTransmission(Constant.CONT_CAT_T, ProgramState.language.GetText("beeboopsDestroyed"));
									}
									else
									{
										GameUtil.SendTransmission(Constant.CONT_CRT_T, ProgramState.language.GetText("beeboopsDestroyed"));
									}
									break;
								case "Lintor Prime":
									if (!GameState.doggos)
									{
										GameUtil.SendTransmission(Constant.CONT_CAT_T, ProgramState.language.GetText("lintoriansDestroyed"));
									}
									else
									{
										GameUtil.SendTransmission(Constant.CONT_CRT_T, ProgramState.language.GetText("lintoriansDestroyed"));
									}
									break;
								case "Grog α":
									GameUtil.SendTransmission(Constant.CONT_CAT, ProgramState.language.GetText("grogADestroyed"));
									if (GameState.storyPoint == Constant.MISSION_ENERGY_FUNNELS)
									{
										InventoryUtil.Give(GameState.inventory, 237);
									}
									GameState.storyPoint = Constant.MISSION_MAGNIFICENT_FINALE;
									break;
								case "Grog ß":
									GameUtil.SendTransmission(Constant.CONT_CAT, ProgramState.language.GetText("grogBDestroyed"));
									if (GameState.storyPoint == Constant.MISSION_ENERGY_FUNNELS)
									{
										InventoryUtil.Give(GameState.inventory, 237);
									}
									GameState.storyPoint = Constant.MISSION_GROG_WHO_WAS_THAT_AGAIN;
									break;
							}

							byte aimedEntityType = aimedSystem.entities[GameState.energyFunnelAimEntity].type;

							// Moons and rocky bodies leave a debris entity at the same distance
							// and angle, with a rocks map generated for it. Every other type is
							// removed, leaving a null slot that the orbit timers skip.
							if (!(aimedEntityType == Constant.ENTITY_BIG_TYPE_MOON || aimedEntityType == Constant.ENTITY_BIG_TYPE_ROCKY))
							{
								aimedSystem.entities[GameState.energyFunnelAimEntity] = null;
							}
							else
							{
								aimedSystem.entities[GameState.energyFunnelAimEntity] = new Entity(ProgramState.language.GetText("debrisField"),
										Constant.ENTITY_BIG_TYPE_DEBRIS,
										0,
										aimedSystem.entities[GameState.energyFunnelAimEntity].distance,
										aimedSystem.entities[GameState.energyFunnelAimEntity].angle,
										0);

								CosmosGenerator.GenerateRocksMap(aimedSystem.entities[GameState.energyFunnelAimEntity]);
							}

							// Firing spends the charge. The tile reverts to 216, and the trail
							// counter starts at 16 and drops once per second in
							// ProcessMovingSystemEntitiesTimer. The beam draw length restarts at 0
							// and grows one step every 40 ms up to 255, and the interface returns
							// to main.
							entity.SetAirRaw(playerTileX, playerTileZ, 216);

							GameState.energyFunnelFired = 16;
							GameState.energyFunnelFiredPosX = GameState.bodyPosX;
							GameState.energyFunnelFiredPosY = GameState.bodyPosZ;
							GameState.energyFunnelDrawToX = 0;
							GameState.userInterface = Constant.USER_INTERFACE_MAIN;

							entity.hasChargedEnergyFunnel = false;
						}
					}
				}
			}
		}

		private void ProcessAimingEnergyFunnelAtCosmosLevel(System aimedSystem)
		{
			if (input.upKey || input.wKey)
			{
				if (aimedSystem.n > -1 && GameState.systems[aimedSystem.n] != null)
				{
					beeper.BeepMessage();
					GameState.energyFunnelAimSystem = aimedSystem.n;
					GameState.energyFunnelAimEntity = 0;
				}
				else
				{
					beeper.BeepError();
				}
			}
			else if (input.downKey || input.sKey)
			{
				if (aimedSystem.s > -1 && GameState.systems[aimedSystem.s] != null)
				{
					beeper.BeepMessage();
					GameState.energyFunnelAimSystem = aimedSystem.s;
					GameState.energyFunnelAimEntity = 0;
				}
				else
				{
					beeper.BeepError();
				}
			}
			else if (input.leftKey || input.aKey)
			{
				if (aimedSystem.w > -1 && GameState.systems[aimedSystem.w] != null)
				{
					beeper.BeepMessage();
					GameState.energyFunnelAimSystem = aimedSystem.w;
					GameState.energyFunnelAimEntity = 0;
				}
				else
				{
					beeper.BeepError();
				}
			}
			else if (input.rightKey || input.dKey)
			{
				if (aimedSystem.e > -1 && GameState.systems[aimedSystem.e] != null)
				{
					beeper.BeepMessage();
					GameState.energyFunnelAimSystem = aimedSystem.e;
					GameState.energyFunnelAimEntity = 0;
				}
				else
				{
					beeper.BeepError();
				}
			}

			if (input.iKey)
			{
				GameState.energyFunnelZoomedIn = true;
			}
		}

		private void ProcessShipFactoryInterface()
		{
			if (!ProgramState.typing && GameState.currentMenu != null && GameState.conversation == null)
			{
				if (input.GetAnyKey())
				{
					GameState.showInfoForTile = -1;
				}

				if (input.upKey || input.wKey)
				{
					ShopUtil.MoveShopChoiceUp();
				}
				else if (input.downKey || input.sKey)
				{
					ShopUtil.MoveShopChoiceDown();
				}
				else if (input.enterKey || input.spaceKey)
				{
					// Entries with a BuyPrice of -1 or less are not ships; they are handled below
					// as engine colours or addons.
					if (GameState.currentMenu[GameState.menuChoice].BuyPrice > -1) {

						// SHIPS ARE ALWAYS ON SALE

						// FIND CREW AND RESOURCES

						if (GameState.chits < GameState.currentMenu[GameState.menuChoice].BuyPrice && !GameState.unlimitedMode)
						{
							// NO CHITS
							beeper.BeepError();
							ProgramUtil.SetWarning(ProgramState.language.GetText("noFunds"));
						}
						else
						{
							// A ship needs a crew member of type CREW_SHIP_FACTORY_SCIENTIST, or
							// failing that CREW_SUC_MECHANIC. In unlimitedMode, index 0 is used
							// when neither exists and no crew is removed. Otherwise that crew
							// member is removed once AddShip succeeds, and the message names the
							// last ship in GameState.ships.
							int crewIndex = GameUtil.GetCrewIndexOfType(Constant.CREW_SHIP_FACTORY_SCIENTIST);

							if (crewIndex == -1)
							{
								crewIndex = GameUtil.GetCrewIndexOfType(Constant.CREW_SUC_MECHANIC);
							}

							if (crewIndex == -1 && !GameState.unlimitedMode)
							{
								// NO SCIENTIST
								beeper.BeepError();
								ProgramUtil.SetWarning(ProgramState.language.GetText("shipFactoryNoCrew"));
							}
							else
							{
								if (crewIndex == -1 && GameState.unlimitedMode)
								{
									crewIndex = 0;
								}

								if (GameUtil.AddShip(crewIndex))
								{
									beeper.BeepMessage();

									if (!GameState.unlimitedMode)
									{
										GameUtil.RemoveCrew(crewIndex);
									}

									ProgramUtil.SetMessage(ProgramState.language.GetText("shipEnteredSystem", GameState.ships[GameState.shipCount - 1].name));
								}
								else
								{
									beeper.BeepError();
									ProgramUtil.SetWarning(ProgramState.language.GetText("errorTooManyShips"));
								}
							}
						}
					}
					else
					{
						// NOT A SHIP bu VISUAL FUDGE
						if (ActionUtil.CanPerform(Constant.ACTION_INVENTORY_MANAGEMENT))
						{
							byte itemId = (byte) GameState.currentMenu[GameState.menuChoice].ItemId;

							if (InventoryUtil.Contains(GameState.inventory, itemId))
							{
								// Engine colour items set engineColour and stay in the inventory.
								// Addon items map to addon ids (145 to 1, 146 to 2, 150 to 6, 151
								// to 7, 152 to 8, 153 to 9) and are consumed only when that addon
								// is not installed yet.
								switch (itemId)
								{
									// RESET ENGINE
									case 147:
										GameState.engineColour = 12;
										break;
									case 148:
										GameState.engineColour = 9;
										break;
									case 149:
										GameState.engineColour = 10;
										break;

										// INSTALL ADDON
									case 145:
										if (AttributeUtil.Contains(GameState.addons, 1))
										{
											ProgramUtil.SetWarning(ProgramState.language.GetText("alreadyInstalled"));
										}
										else
										{
											AttributeUtil.Add(GameState.addons, 1);
											InventoryUtil.Take(GameState.inventory, itemId);
										}
										break;
									case 146:
										if (AttributeUtil.Contains(GameState.addons, 2))
										{
											ProgramUtil.SetWarning(ProgramState.language.GetText("alreadyInstalled"));
										}
										else
										{
											AttributeUtil.Add(GameState.addons, 2);
											InventoryUtil.Take(GameState.inventory, itemId);
										}
										break;
									case 150:
										if (AttributeUtil.Contains(GameState.addons, 6))
										{
											ProgramUtil.SetWarning(ProgramState.language.GetText("alreadyInstalled"));
										}
										else
										{
											AttributeUtil.Add(GameState.addons, 6);
											InventoryUtil.Take(GameState.inventory, itemId);
										}
										break;
									case 151:
										if (AttributeUtil.Contains(GameState.addons, 7))
										{
											ProgramUtil.SetWarning(ProgramState.language.GetText("alreadyInstalled"));
										}
										else
										{
											AttributeUtil.Add(GameState.addons, 7);
											InventoryUtil.Take(GameState.inventory, itemId);
										}
										break;
									case 152:
										if (AttributeUtil.Contains(GameState.addons, 8))
										{
											ProgramUtil.SetWarning(ProgramState.language.GetText("alreadyInstalled"));
										}
										else
										{
											AttributeUtil.Add(GameState.addons, 8);
											InventoryUtil.Take(GameState.inventory, itemId);
										}
										break;
									case 153:
										if (AttributeUtil.Contains(GameState.addons, 9))
										{
											ProgramUtil.SetWarning(ProgramState.language.GetText("alreadyInstalled"));
										}
										else
										{
											AttributeUtil.Add(GameState.addons, 9);
											InventoryUtil.Take(GameState.inventory, itemId);
										}
										break;
								}
							}
							else
							{
								ProgramUtil.SetWarning(ProgramState.language.GetText("purchaseAddon"));
							}
						}
						else
						{
							ActionUtil.FlagCannotPerform(beeper);
						}
					}
				}
				else if (input.iKey)
				{
					GameState.showInfoForTile = (short) GameState.currentMenu[GameState.menuChoice].ItemId;
				}
				else if (input.lKey)
				{
					beeper.BeepMessage();
					GameState.currentMenu = null;
					GameState.menuChoice = 0;
					GameState.userInterface = Constant.USER_INTERFACE_MAIN;
				}
			}
		}

		/// <summary>
		/// Each timer has its own timestamp and interval. A late timer runs once and re-bases on
		/// currentTime, so missed intervals are dropped rather than caught up.
		/// </summary>
		private void ProcessTimers(System system, Entity entity, long currentTime)
		{
			ProcessMovingSystemEntitiesTimer(system, currentTime);
			ProcessUpdatingSystemEntitiesTimer(system, currentTime);
			ProcessMiningTimer(currentTime);
			ProcessCurrentTiles(entity, currentTime);
			ProcessParticlesTimer(currentTime);
			ProcessCloudsTimer(entity, currentTime);
		}

		/// <summary>
		/// Once per second, each entity's angle advances by one degree and wraps from 360 back to
		/// 0, so a full orbit takes 360 seconds. The funnel trail counter also drops by one here.
		/// </summary>
		private void ProcessMovingSystemEntitiesTimer(System system, long currentTime)
		{
			if (currentTime >= lastSystemEntityAngleTime + 1000)
			{
				// TICKER FOR FIRED ENERGY FUNNEL TRAIL UPDATE
				if (GameState.energyFunnelFired > 0)
				{
					GameState.energyFunnelFired--;
				}

				foreach (Entity entity in system.entities)
				{
					if (entity != null)
					{
						entity.angle++;
						if (entity.angle >= 360)
						{
							entity.angle -= 360;
						}
					}
				}

				lastSystemEntityAngleTime = currentTime;
			}
		}

		/// <summary>
		/// Every 30 ms, each entity's angle and distance become x and z on a flattened ellipse: x =
		/// sin(angle) × distance and z = -cos(angle) × 0.5 × distance, truncated to int. Example:
		/// distance 100 at angle 0 gives (0, -50). Gas giant rings alternate by slot index: even
		/// slots squash z to 0.1 of the distance, while odd slots shrink x to 0.2 and z to 0.5.
		/// index also counts null slots, so a removed entity does not shift the parity of later
		/// slots.
		/// </summary>
		private void ProcessUpdatingSystemEntitiesTimer(System system, long currentTime)
		{
			if (currentTime >= lastSystemEntityUpdateTime + 30)
			{
				if (system.entities.Length != 0)
				{
					int index = 0;
					foreach(Entity entity in system.entities)
					{
						if (entity != null)
						{
							if (entity.type == Constant.ENTITY_BIG_TYPE_GASGIANT_RING)
							{
								if (index % 2 == 0)
								{
									entity.x = (int) (Math.Sin(entity.angle * Constant.DEG_TO_RAD) * entity.distance);
									entity.z = (int) (-Math.Cos(entity.angle * Constant.DEG_TO_RAD) * 0.1f * entity.distance);
								}
								else
								{
									entity.x = (int)(Math.Sin(entity.angle * Constant.DEG_TO_RAD) * 0.2f * entity.distance);
									entity.z = (int)(-Math.Cos(entity.angle * Constant.DEG_TO_RAD) * 0.5f * entity.distance);
								}
							}
							else
							{
								entity.x = (int)(Math.Sin(entity.angle * Constant.DEG_TO_RAD) * entity.distance);
								entity.z = (int)(-Math.Cos(entity.angle * Constant.DEG_TO_RAD) * 0.5f * entity.distance);
							}
						}
						index++;
					}
				}

				lastSystemEntityUpdateTime = currentTime;
			}
		}

		/// <summary>
		/// Every 100 ms, mineTick drops by one. On the last tick (1), if the ground under the
		/// player is still minable or extractable, one unit of that ground tile is given, the
		/// stacking counter is updated and particles burst. Example: Mine sets 20, so the payout
		/// comes about two seconds later, and mineTick reaches 0 in the same tick, which frees
		/// ProcessMainInterface.
		/// </summary>
		private void ProcessMiningTimer(long currentTime)
		{
			if (currentTime >= lastMineUpdate + 100)
			{
				if (GameState.mineTick > 0)
				{
					if (GameState.mineTick == 1 && TileUtil.TileIsMinableOrExtractable(GameState.transientGroundTile))
					{
						beeper.BeepAcknowledge();

						byte tile = GameState.transientGroundTile;

						InventoryUtil.Give(GameState.inventory, tile);

						if (ProgramState.lastMessageResource == tile)
						{
							ProgramState.messageQuantity++;
						}
						else
						{
							ProgramState.lastMessageResource = 0;
							ProgramState.messageQuantity = 1;
						}

						ProgramState.lastMessageResource = tile;

						ProgramUtil.SetMessage(ProgramState.language.GetText("received", ProgramState.language.GetTileName(GameState.transientGroundTile) + " (x" + ProgramState.messageQuantity + ")"));

						ParticleUtil.Explode(GameState.transientPlayerTileX, GameState.transientPlayerTileZ, 7);
					}
					GameState.mineTick--;
				}
				lastMineUpdate = currentTime;
			}
		}

		/// <summary>
		/// Every 50 ms while cosmosTick is 0, refreshes active tiles on entity types 2, 3, 1, 4 and
		/// 12, re-sorting them only when activeTilesDirty is set. It then runs the hive and bird
		/// spawners on any entity type.
		/// </summary>
		private void ProcessCurrentTiles(Entity entity, long currentTime)
		{
			if (currentTime >= lastCosmosUpdate + 50)
			{
				if (GameState.cosmosTick == 0)
				{
					if (entity.type == 2 || entity.type == 3 || entity.type == 1 || entity.type == 4 || entity.type == 12)
					{
						GameUtil.UpdateFirstFreeActiveTile();
						GameUtil.CheckEntityForActiveTiles(entity, GameState.inSystem, GameState.inEntity);
						if (GameState.activeTilesDirty)
						{
							GameUtil.SortActiveTiles();
						}
					}

					CheckForHives(entity);
					CheckForBirds(entity);
				}

				lastCosmosUpdate = currentTime;
			}
		}

		/// <summary>
		/// Tries every top-left corner from (X-4, Z-4) to (X, Z) around the flagged tile, so every
		/// 5×5 area containing that tile is tested. The first corner where FindSuperStructure
		/// reports a known structure builds it and stops both loops. The coordinates are read from
		/// GameState and cleared afterwards, whether or not a site was found.
		/// </summary>
		private void CheckAreaForSuperStructure(System system, Entity entity, int x, int z)
		{
			bool foundSite = false;

			// SEEK SUPER STRUCTURE RELEVANT TILES
			for (int superX = (GameState.checkForSuperStructureX - 4); superX <= GameState.checkForSuperStructureX && !foundSite; superX++)
			{
				for (int superZ = (GameState.checkForSuperStructureZ - 4); superZ <= GameState.checkForSuperStructureZ && !foundSite; superZ++)
				{
					switch (TileUtil.FindSuperStructure(entity, superX, superZ))
					{
						case 212: // VERSE PORTAL
							BuildVersePortal(system, entity, superX, superZ);
							foundSite = true;
							break;
						case 213: // PARTICLE ACCELERATOR
							BuildParticleAccelerator(entity, superX, superZ);
							foundSite = true;
							break;
						case 214: // SHIP FACTORY
							BuildShipFactory(system, entity, superX, superZ);
							foundSite = true;
							break;
						case 215: // TERRAFORMER
							BuildTerraformer(entity, superX, superZ);
							foundSite = true;
							break;
						case 216: // ENERGY FUNNEL
							BuildEnergyFunnel(entity, superX, superZ);
							foundSite = true;
							break;
						case 206: // GREY ORB
							BuildGreyOrb(entity, superX, superZ);
							foundSite = true;
							break;
					}
				}
			}

			// WE LOOKED AT THAT SPACE, MAN
			GameState.checkForSuperStructureX = GameState.checkForSuperStructureZ = -1;
		}

		/// <summary>
		/// Turns a 5×5 area into super structure with the portal at its centre (x+2, z+2) and
		/// recolours the system's space to 1, 2 or 3. It then appends one entity with an unknown
		/// name at distance 50 to 189 and angle 0 to 350 in steps of 10. With equal chance this is
		/// a ship or a type 9 entity. The array is rebuilt twice: once into updatedEntities with
		/// the extra slot, then copied into a fresh array of the same length.
		/// </summary>
		private void BuildVersePortal(System system, Entity entity, int x, int z)
		{
			BlockArea(entity, x, z, 5);
			entity.SetAirRaw(x + 2, z + 2, 212);

			// UPDATE SPACE COLOUR
			system.spaceColour = (byte)(1 + random.Next(3));

			// GENERATE SHIP AT EDGE
			Entity[] updatedEntities = new Entity[system.entities.Length + 1];
			int loop = 0;
			foreach(Entity thisEntity in system.entities)
			{
				updatedEntities[loop] = thisEntity;
				loop++;
			}

			if (random.Next(2) == 0)
			{
				updatedEntities[updatedEntities.Length - 1] = 
						new Entity(LanguageUtil.GenerateUnknownName(), Constant.ENTITY_BIG_TYPE_SHIP, 0, random.Next(50, 190), random.Next(36) * 10, true, 3, 4, 100);
			}
			else
			{
				updatedEntities[updatedEntities.Length - 1] = 
						new Entity(LanguageUtil.GenerateUnknownName(), 9, 0, random.Next(50, 190), random.Next(36) * 10, false, 20, 100, 25);
			}

			system.entities = new Entity[updatedEntities.Length];
			loop = 0;
			foreach (Entity thisEntity in updatedEntities)
			{
				system.entities[loop] = thisEntity;
				loop++;
			}
		}

		/// <summary>
		/// A 5×5 block with tile 213 at its centre.
		/// </summary>
		private void BuildParticleAccelerator(Entity entity, int x, int z)
		{
			BlockArea(entity, x, z, 5);
			entity.SetAirRaw(x + 2, z + 2, 213);
		}

		/// <summary>
		/// Only 3×3, so the centre tile 214 goes at (x+1, z+1).
		/// </summary>
		private void BuildShipFactory(System system, Entity entity, int x, int z)
		{
			BlockArea(entity, x, z, 3);
			entity.SetAirRaw(x + 1, z + 1, 214);
		}

		private void BuildTerraformer(Entity entity, int x, int z)
		{
			BlockArea(entity, x, z, 5);
			entity.SetAirRaw(x + 2, z + 2, 215);
		}

		private void BuildEnergyFunnel(Entity entity, int x, int z)
		{
			BlockArea(entity, x, z, 5);
			entity.SetAirRaw(x + 2, z + 2, 216);
		}

		/// <summary>
		/// Unlike BlockArea, this clears only the air of the 5×5 area: the ground is left as it is
		/// and no super structure is marked. Tile 206 is then placed at the centre.
		/// </summary>
		private void BuildGreyOrb(Entity entity, int x, int z)
		{
			int nx = x + 5;
			int nz = z + 5;
			for (int posX = x; posX < nx; posX++)
			{
				for (int posZ = z; posZ < nz; posZ++)
				{
					entity.SetAirRaw(posX, posZ, entity.GetClearTile());
				}
			}
			
			entity.SetAirRaw(x + 2, z + 2, 206);
		}

		/// <summary>
		/// Covers a size×size square starting at (x, z) with cleared ground (the rocky variant on
		/// rocky bodies) and super-structure air. Build and BuildPlan refuse to build over that
		/// air.
		/// </summary>
		private void BlockArea(Entity entity, int x, int z, int size)
		{
			byte groundArea = (byte)(entity.type == Constant.ENTITY_BIG_TYPE_ROCKY ? Constant.TILE_GROUND_CLEARED_ROCKY : Constant.TILE_GROUND_CLEARED);
			int nx = x + size;
			int nz = z + size;

			for (int posX = x; posX < nx; posX++)
			{
				for (int posZ = z; posZ < nz; posZ++)
				{
					entity.SetGroundRaw(posX, posZ, groundArea);
					entity.SetAirRaw(posX, posZ, Constant.TILE_AIR_SUPER_STRUCTURE);
				}
			}
		}

		// SPAWN A HIVE IN THE AREA
		private void CheckForHives(Entity entity)
		{
			// Fires only when cosmosClock is a positive multiple of 700, on bodies whose index mod
			// 3 is 2. The body must also be a moon or rocky body away from home and the three
			// special systems. Example: inEntity 5 qualifies (5 mod 3 = 2) and inEntity 4 never
			// does. One random tile is tried: on ground 98 to 101 with passable air it gains air
			// 205, and if its ground reads 205 it is destroyed instead.
			if (GameState.cosmosClock > 0 && GameState.cosmosClock % 700 == 0 && GameState.inEntity % 3 == 2)
			{
				if (GameState.inSystem != Constant.HOME_SYSTEM || GameState.inEntity != Constant.HOME_ENTITY)
				{
					if (GameState.inSystem != GameState.lintorianSystem && GameState.inSystem != GameState.beeboopSystem && GameState.inSystem != GameState.grogSystem)
					{
						if (entity.type == Constant.ENTITY_BIG_TYPE_MOON || entity.type == Constant.ENTITY_BIG_TYPE_ROCKY)
						{
							int x = random.Next(entity.GetWidth());
							int z = random.Next(entity.GetEditableDepth());
							byte g = entity.GetGroundRaw(x, z);
							if (g == 98 || g == 99 || g == 100 || g == 101)
							{
								if (TileUtil.TileIsPassable(entity.GetAirRaw(x, z)))
								{
									entity.SetAirRaw(x, z, 205);
								}
							}
							else if (g == 205)
							{
								TileUtil.DestroyTile(entity, x, z);
							}
						}
					}
				}
			}
		}

		// SPAWN A BIRD IN THE AREA
		private void CheckForBirds(Entity entity)
		{
			// Samples ten random tiles per call. A bird, sky tile 193, appears on occupied ground
			// whose left neighbour is not occupied and whose sky is empty.
			for (int i = 0; i < 10; i++)
			{
				int x = random.Next(entity.GetWidth());
				int z = random.Next(entity.GetEditableDepth());

				if (entity.GetGroundRaw(x, z) == Constant.TILE_GROUND_OCCUPIED && entity.GetGround(x - 1, z) != Constant.TILE_GROUND_OCCUPIED && entity.GetSkyRaw(x, z) == Constant.TILE_SKY_EMPTY)
				{
					entity.SetSkyRaw(x, z, 193);
				}
			}
		}

		/// <summary>
		/// Every 40 ms, grows the energy beam draw length toward 255 and emits a ship particle when
		/// bodyPos changed since the previous tick. It then advances every ship particle.
		/// lastBodyPosY stores bodyPosZ.
		/// </summary>
		private void ProcessParticlesTimer(long currentTime)
		{
			if (currentTime >= lastParticlesUpdate + 40)
			{
				// ENERGY BEAM
				if (GameState.energyFunnelDrawToX < 255)
				{
					GameState.energyFunnelDrawToX++;
				}

				// CHECK FOR NEW SHIP PARTICLE
				if (GameState.bodyPosX != GameState.lastBodyPosX || GameState.bodyPosZ != GameState.lastBodyPosY)
				{
					ParticleUtil.EmitShipParticle(8, GameState.transientPlayerTileX, GameState.transientPlayerTileZ, random.Next(50), GameState.engineColour);
				}

				GameState.lastBodyPosX = GameState.bodyPosX;
				GameState.lastBodyPosY = GameState.bodyPosZ;

				// UPDATE SHIP PARTICLES
				foreach (ShipParticle particle in GameState.shipParticles)
				{
					ParticleUtil.ProcessShipParticle(particle);
				}

				lastParticlesUpdate = currentTime;
			}
		}

		/// <summary>
		/// Cloud movement is handled by GameUtil.ProcessClouds every 200 ms.
		/// </summary>
		private void ProcessCloudsTimer(Entity entity, long currentTime)
		{
			if (currentTime >= lastCloudsUpdate + 200)
			{
				GameUtil.ProcessClouds(entity);
				lastCloudsUpdate = currentTime;
			}
		}

		/// <summary>
		/// The two gate tests reduce to fixed body coordinates, because bodyCamPosX, bodyCamPosZ
		/// and the mid-screen values cancel. The left gate is bodyPosX == -(width + 2) and the
		/// right gate is bodyPosX == 2, each only at bodyPosZ == 0. Example: with width 64, a
		/// player reaching (-66, 0) moves to (0, 0) and one reaching (2, 0) moves to (-64, 0).
		/// Either jump toggles flipSide and snaps the camera X to the new position.
		/// </summary>
		private void CheckFlippers(Entity entity, Beeper beeper)
		{
			if (entity.CanFlip())
			{
				int width = entity.GetEditableWidth();
				int bodyX = GameState.bodyPosX - GameState.bodyCamPosX + ProgramState.midScreenX;
				int gateX = ProgramState.midScreenX - entity.GetEditableWidth() - GameState.bodyCamPosX;
				int gateZ = ProgramState.midScreenY - entity.GetEditableDepth() / 2 - GameState.bodyCamPosZ;

				if (bodyX == gateX - 2 && GameState.bodyPosZ - GameState.bodyCamPosZ + ProgramState.midScreenY == gateZ + entity.GetEditableDepth() / 2)
				{
					beeper.BeepAcknowledge();
					GameState.bodyPosX += width + 2;
					GameState.bodyCamPosX = GameState.bodyPosX;
					GameState.flipSide = !GameState.flipSide;
				}

				if (bodyX == gateX + width + 2 && GameState.bodyPosZ - GameState.bodyCamPosZ + ProgramState.midScreenY == gateZ + entity.GetEditableDepth() / 2)
				{
					beeper.BeepAcknowledge();
					GameState.bodyPosX -= width + 2;
					GameState.bodyCamPosX = GameState.bodyPosX;
					GameState.flipSide = !GameState.flipSide;
				}
			}
		}

		/// <summary>
		/// Only space stations that are not pirate ports react. Each damaging deconstruction sets a
		/// headline and adds FINE_DAMAGED_SPACE_STATION. The warning transmission is sent only when
		/// the current transmission is not already that text, so repeated hits while it is showing
		/// do not send it again.
		/// </summary>
		private void CheckForSpaceStationDamage(System system, Entity entity)
		{
			if (entity.type == Constant.ENTITY_BIG_TYPE_SPACESTATION && !GameUtil.IsEntityPiratePort(system, entity))
			{
				GameState.headline = ProgramState.language.GetText("eventSpaceStationAttack") + entity.name + ProgramState.language.GetText("eventIn") + system.name + ProgramState.language.GetText("eventSystem");
				GameState.fine += Constant.FINE_DAMAGED_SPACE_STATION;

				Transmission curTrans = GameUtil.GetCurrentTransmission();
				if (curTrans == null || !curTrans.text.Equals(ProgramState.language.GetText("spaceStationDamage")))
				{
					GameUtil.SendTransmission(Constant.CONT_SYS, GameState.inSystem, GameState.inEntity, ProgramState.language.GetText("spaceStationDamage"));
				}
			}
		}
	}
}
