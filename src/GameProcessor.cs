/*
 * Runs one game frame: Process handles general keys and the story, events and Sdars processors
 * first, then the view for the current perspective, transmissions and the captain's log, then
 * three typed-text modes that share ProgramState.typedString, and last a set of timers. Most
 * timers compare one ProgramUtil.GetMillis reading with their own last-run stamp, so their work
 * runs at fixed intervals whatever the frame rate. The largest timed job walks
 * GameState.activeTiles about once a second and lets each active air tile take, change or place
 * nearby tiles. PickResource and TileIsNearby hand their results back through GameState.picked*
 * fields, which ProcessTile reads right after each call, so those calls must stay paired in that
 * order.
 */
using System;
using Interface;
using Utility;

namespace Game
{
	class GameProcessor
	{
		/// <summary>
		/// Millisecond stamps from ProgramUtil.GetMillis, one per timed job; each is written only
		/// when its interval has passed, so a slow frame delays a job but never runs it twice.
		/// </summary>
		private long lastTransitionUpdate = 0L;
		private long lastCosmosUpdate = 0L;
		private long lastLerpUpdate = 0L;
		private long lastShootingStarUpdate = 0L;
		private long lastShipsUpdate = 0L;
		private long lastBountiesUpdate = 0L;
		/// <summary>
		/// Passed on to the overview, interior and events processors and to the self-destruct
		/// countdown.
		/// </summary>
		private Beeper beeper;
		private Input input;
		private OverviewProcessor overviewProcessor;
		private InteriorProcessor interiorProcessor;
		private TransmissionsProcessor transmissionsProcessor;
		private CaptainsLogProcessor captainsLogProcessor;
		private StoryProcessor storyProcessor;
		private EventsProcessor eventsProcessor;
		private SdarsProcessor sdarsProcessor;
		/// <summary>
		/// Shared by the tile simulation, GeneratePollution, PickResource and the shooting star
		/// start, so every random roll in this class comes from one sequence.
		/// </summary>
		private Random random = new Random();

		/// <summary>
		/// Sdars.input is set before any processor is built, so processors that reach Sdars already
		/// see the input. The shooting star starts at X from -256 to 511 (Next(768) gives 0..767,
		/// minus 256), and the autosave wait is restarted so it counts from the start of the game.
		/// </summary>
		public GameProcessor(Input input, Beeper beeper)
		{
			this.input = input;
			this.beeper = beeper;
			Sdars.input = this.input;
			overviewProcessor = new OverviewProcessor(input, beeper);
			interiorProcessor = new InteriorProcessor(input, beeper);
			transmissionsProcessor = new TransmissionsProcessor(input);
			captainsLogProcessor = new CaptainsLogProcessor(input);
			storyProcessor = new StoryProcessor();
			eventsProcessor = new EventsProcessor(beeper);
			sdarsProcessor = new SdarsProcessor();
			GameState.shootingStarX = -256 + random.Next(768);
			ProgramUtil.ResetAutoSave();
		}

		/// <summary>
		/// ProcessGeneral runs first and may call Save, which switches ProgramState.mode and starts
		/// a save thread, yet the rest of this frame still runs in the same call. ProcessTimers is
		/// last, so tile and ship updates see the input, searches and perspective changes of this
		/// frame.
		/// </summary>
		public void Process()
		{
			ProcessGeneral();
			ProcessPerspective();
			transmissionsProcessor.Process();
			captainsLogProcessor.Process();
			ProcessSignPlacing();
			ProcessSearchingForSystem();
			ProcessSearchingForShip();
			ProcessTimers();
		}

		/// <summary>
		/// Sdars.Reset runs once per perspective change, because lastPerspective is brought up to
		/// date right after it. Perspective 1 runs the interior processor and keeps the overview
		/// going in the background; any other value runs only the overview.
		/// </summary>
		private void ProcessPerspective()
		{
			if (GameState.perspective != GameState.lastPerspective)
			{
				Sdars.Reset();
				GameState.lastPerspective = GameState.perspective;
			}
			
			switch (GameState.perspective)
			{
				case 1:
					overviewProcessor.ProcessInBackground();
					interiorProcessor.Process();
					break;
				default:
					overviewProcessor.Process();
					break;
			}
		}

		/// <summary>
		/// Escape or Q saves with transition mode 4, but only while ProgramState.keyLock is off.
		/// The story, events and Sdars processors and the function keys run every frame, locked or
		/// not.
		/// </summary>
		private void ProcessGeneral()
		{
			if (!ProgramState.keyLock)
			{
				if (input.escapeKey || (input.qKey))
				{
					// Records the quit as Sdars.lastAction 10 and clears particles before the save
					// begins.
					Sdars.lastAction = 10;
					ParticleUtil.ClearParticles();
					Save(4);
				}
			}

			storyProcessor.Process();
			eventsProcessor.Process();
			sdarsProcessor.Process();
			ProcessFunctionKeys();
		}

		/// <summary>
		/// Function keys are read even while ProgramState.keyLock is set. F4 steps detail3dLevel
		/// through 0, 1, 2 and back to 0; F5 saves with transition mode 5, where Escape and Q use
		/// 4.
		/// </summary>
		private void ProcessFunctionKeys()
		{
			if (input.f1Key)
			{
				ProgramState.showDebug = !ProgramState.showDebug;
			}
			if (input.f3Key)
			{
				ProgramState.showUi = !ProgramState.showUi;
			}
			if (input.f4Key)
			{
				GameState.detail3dLevel++;
				if (GameState.detail3dLevel > 2)
				{
					GameState.detail3dLevel = 0;
				}
			}
			if (input.f5Key)
			{
				Save(5);
			}
		}
		
		/// <summary>
		/// Moves to mode 1 with menu 0, sets savingTick to 15 on Windows and 40 elsewhere, clears
		/// the message and starts a new save thread. WriteUtil.saveThread is replaced each time,
		/// and ProcessAutosave uses the same field. transitionToMode is set last and records which
		/// mode follows the save.
		/// </summary>
		private void Save(byte transitionToMode)
		{
			ProgramState.mode = 1;
			ProgramState.menuMode = 0;
			GameState.highlightedCosmos = 0;
			ProgramState.savingTick = ProgramState.isWindows ? (short)15 : (short)40;
			ProgramUtil.SetMessage(null);
			WriteUtil.saveThread = WriteUtil.GetNewSaveThread();
			WriteUtil.saveThread.Start();
			ProgramState.transitionToMode = transitionToMode;
		}

		/// <summary>
		/// Typed text is cut when it reaches 64 characters, so at most 63 are kept: 64 typed
		/// characters become the first 63. Enter ends sign placing whether or not a sign is placed.
		/// Text that is empty or only spaces places nothing; other text is placed trimmed at the
		/// stored system, entity and X/Z position.
		/// </summary>
		private void ProcessSignPlacing()
		{
			if (GameState.placingSign)
			{
				if (ProgramState.typedString.Length >= 64)
				{
					ProgramState.typedString = ProgramState.typedString.Substring(0, 63);
				}
				if (!ProgramState.keyLock && input.enterKey)
				{
					if (ProgramState.typedString.Trim().Length > 0)
					{
						GameUtil.PlaceSign(ProgramState.typedString.Trim(), GameState.placeSignInSystem, GameState.placeSignOnEntity, GameState.placeSignAtX, GameState.placeSignAtZ);
					}
					ProgramState.typedString = "";
					ProgramState.typing = false;
					GameState.placingSign = false;
				}
			}
		}

		/// <summary>
		/// Enter ends the search whether or not it finds a match. The first system whose name
		/// contains the trimmed text, ignoring case, wins. The typed text is capped at 63
		/// characters, as in sign placing.
		/// </summary>
		private void ProcessSearchingForSystem()
		{
			if (GameState.searchingForSystem)
			{
				if (ProgramState.typedString.Length >= 64)
				{
					ProgramState.typedString = ProgramState.typedString.Substring(0, 63);
				}
				if (!ProgramState.keyLock && input.enterKey)
				{
					if (ProgramState.typedString.Trim().Length > 0)
					{
						// i counts every slot, null ones too, so it stays an index into
						// GameState.systems for hoveringSystemIndex.
						int i = 0;
						foreach (System system in GameState.systems)
						{
							if (system != null && system.name.ToLower().Contains(ProgramState.typedString.Trim().ToLower()))
							{
								// The pan offset is relative to the ship's cosmos position, so the
								// view centres on the match.
								int xOffset = system.x - GameState.cosmosPosX;
								int zOffset = system.z - GameState.cosmosPosZ;
								// For example, a system at x 120 with the ship's cosmos X at 100
								// gives a pan offset of 20.
								GameState.cosmosPanOffsetX = xOffset;
								GameState.cosmosPanOffsetZ = zOffset;
								GameState.hoveringSystemIndex = i;
								break;
							}
							i++;
						}
					}
					ProgramState.typedString = "";
					ProgramState.typing = false;
					GameState.searchingForSystem = false;
				}
			}
		}

		/// <summary>
		/// Same flow as the system search, but over GameState.transientSystemShips: the first ship
		/// whose name contains the text, ignoring case, becomes selectedShip, and i counts null
		/// slots so it stays a valid index.
		/// </summary>
		private void ProcessSearchingForShip()
		{
			if (GameState.searchingForShip)
			{
				if (ProgramState.typedString.Length >= 64)
				{
					ProgramState.typedString = ProgramState.typedString.Substring(0, 63);
				}
				if (!ProgramState.keyLock && input.enterKey)
				{
					if (ProgramState.typedString.Trim().Length > 0)
					{
						int i = 0;
						foreach (Ship ship in GameState.transientSystemShips)
						{
							if (ship != null && ship.name.ToLower().Contains(ProgramState.typedString.Trim().ToLower()))
							{
								// Sets transmissionStaticUpdate 500 ms ahead of now and resets
								// selectedOrder to 0 for the newly selected ship.
								GameState.transmissionStaticUpdate = ProgramUtil.GetMillis() + 500L;
								GameState.selectedOrder = 0;
								GameState.selectedShip = i;
								break;
							}
							i++;
						}
					}
					ProgramState.typedString = "";
					ProgramState.typing = false;
					GameState.searchingForShip = false;
				}
			}
		}

		/// <summary>
		/// The clock is read once, so every timer in this frame compares against the same time.
		/// ProcessTransmissions takes no time because it runs every frame.
		/// </summary>
		private void ProcessTimers()
		{
			long currentTime = ProgramUtil.GetMillis();
			ProcessAutosave(currentTime);
			ProcessTransmissions();
			ProcessTransitions(currentTime);
			ProcessCosmos(currentTime);
			ProcessDestructionTimer(currentTime);
			ProcessShootingStarTimer(currentTime);
			ProcessShipsTimer(currentTime);
			ProcessBountiesTimer(currentTime);
		}

		/// <summary>
		/// Cosmos work runs in 50 ms steps, and the tile and cosmos simulation runs only when
		/// cosmosTick reaches 0. Setting 20 and then decrementing leaves 19, so the simulation runs
		/// on every 20th step, about once a second.
		/// </summary>
		private void ProcessCosmos(long currentTime)
		{
			if (currentTime >= lastCosmosUpdate + 50L)
			{
				if (GameState.cosmosTick == 0)
				{
					ProcessActiveTiles();
					GameUtil.ProcessCosmos();
					GameState.cosmosTick = 20;
				}
				GameState.cosmosTick--;
				lastCosmosUpdate = currentTime;
			}
			// Every 2 ms the shown galaxy angle drops by 0.002 toward a lower target but snaps at
			// once to a higher one. For example, from 1.0 to a target of 0.99 it takes five steps;
			// any float error that takes it below the target is snapped back up on the next check.
			if (currentTime >= lastLerpUpdate + 2L)
			{
				if (GameState.lerpedGalaxyAngle > GameState.galaxyAngle)
				{
					GameState.lerpedGalaxyAngle -= 0.002f;
				}
				if (GameState.lerpedGalaxyAngle < GameState.galaxyAngle)
				{
					GameState.lerpedGalaxyAngle = GameState.galaxyAngle;
				}
				lastLerpUpdate = currentTime;
			}
		}

		/// <summary>
		/// Walks the first lastActiveTile entries. Entries with SystemIndex -1 are skipped, and
		/// entries whose entity is null are cleared. Flood-fill state is reset only when the system
		/// or entity differs from the previous processed entry, so consecutive entries on the same
		/// entity share flood-fill state.
		/// </summary>
		private void ProcessActiveTiles()
		{
			int lastProcessedSystem = -1;
			int lastProcessedEntity = -1;
			GameState.floodFillResets = 0;
			for (int i = 0; i < GameState.lastActiveTile; i++)
			{
				// Before each tile the cancel flag is cleared and the cancel position is taken
				// from whatever pickedFromX/Z the previous tile left behind.
				GameState.cancelFlood = false;
				GameState.cancelFloodOnX = GameState.pickedFromX;
				GameState.cancelFloodOnZ = GameState.pickedFromZ;
				ActiveTile activeTile = GameState.activeTiles[i];
				if (activeTile.SystemIndex != -1)
				{
					System system = GameState.systems[activeTile.SystemIndex];
					Entity entity = system.entities[activeTile.EntityIndex];
					if (entity == null)
					{
						TileUtil.ClearActiveTile(i);
					}
					else
					{
						if (activeTile.SystemIndex != lastProcessedSystem || activeTile.EntityIndex != lastProcessedEntity)
						{
							GameUtil.ResetFloodFill();
						}
						// Only tiles whose air tile TileUtil.AirTileTypeIsActive accepts are
						// simulated; any other tile is dropped from the active list.
						byte ground = entity.GetGround(activeTile.X, activeTile.Z);
						byte air = entity.GetAir(activeTile.X, activeTile.Z);
						if (TileUtil.AirTileTypeIsActive(air))
						{
							// systemLit is true for every system type except 1, 3 and 7. Tile 110
							// needs it before it can produce anything.
							ProcessTile(
								entity,
								ground,
								air,
								activeTile.X,
								activeTile.Z,
								entity.GetClearTile(),
								system.type != 1
								&& system.type != 7
								&& system.type != 3,
								i
							);
						}
						else
						{
							TileUtil.ClearActiveTile(i);
						}
					}
					lastProcessedSystem = activeTile.SystemIndex;
					lastProcessedEntity = activeTile.EntityIndex;
				}
			}
			// activeTileTick cycles 0 to 9 once per pass. ProcessTile's tick % 3 checks pass on
			// ticks 0, 3, 6 and 9, which is four passes in ten.
			GameState.activeTileTick++;
			if (GameState.activeTileTick > 9)
			{
				GameState.activeTileTick = 0;
			}
			// The cancel position goes back to -1 so flood fills run outside this loop are not
			// cancelled.
			GameState.cancelFlood = false;
			GameState.cancelFloodOnX = -1;
			GameState.cancelFloodOnZ = -1;
		}

		/// <summary>
		/// Simulates one active air tile. lastFilledX/Z start at -1, so a failed
		/// GameUtil.FindLocationToPlace stays at -1 and the placement is skipped. Most cases follow
		/// the same steps: PickResource fills pickedResource, pickedTileResult and pickedFrom*, the
		/// connected resources are checked, then a spot is searched and the output is written. Any
		/// IndexOutOfRangeException raised inside ends only this tile with a warning naming the air
		/// tile, and writes already made stay in place.
		/// </summary>
		void ProcessTile(Entity entity, byte groundTile, byte airTile, int x, int z, byte empty, bool systemLit, int activeTileIndex)
		{
			GameState.lastFilledX = -1;
			GameState.lastFilledZ = -1;
			try
			{
				switch (airTile)
				{
					case 121:
						// Next to tile 17 or 140, in air or ground, tile 121 turns into 103, loses
						// 25 on rating 1 and sets the "eventPollution" headline with the entity
						// name. Otherwise it places 97 through a search on 192 when it is next to
						// ground 100 or 101 or air 94 or 122, or else on one pass in every three
						// ticks.
						if (TileUtil.TileIsAdjacentToAir(entity, x, z, 17) || TileUtil.TileIsAdjacentToAir(entity, x, z, 140) || TileUtil.TileIsAdjacentToGround(entity, x, z, 17) || TileUtil.TileIsAdjacentToGround(entity, x, z, 140))
						{
							entity.SetAirRaw(x, z, 103);
							GameUtil.ModifyEntityRating(entity, 1, -25);
							GameState.headline = ProgramState.language.GetText("eventPollution") + entity.name;
						}
						else
						{
							if (TileUtil.TileIsAdjacentToGround(entity, x, z, 101) || TileUtil.TileIsAdjacentToGround(entity, x, z, 100) || TileUtil.TileIsAdjacentToAir(entity, x, z, 94) || TileUtil.TileIsAdjacentToAir(entity, x, z, 122) || GameState.activeTileTick % 3 == 0)
							{
								GameUtil.FindLocationToPlace(entity, x, z, 192);
								if (GameState.lastFilledX > -1 && GameState.lastFilledZ > -1)
								{
									entity.SetAirRaw(GameState.lastFilledX, GameState.lastFilledZ, 97);
								}
							}
						}
						break;
					case 110:
						// Next to ground 101 or air 17, tile 110 produces only on passes where
						// activeTileTick % 3 is 0. Elsewhere it produces on every pass in a lit
						// system.
						bool flag2 = true;
						if (TileUtil.TileIsAdjacentToGround(entity, x, z, 101) || TileUtil.TileIsAdjacentToAir(entity, x, z, 17))
						{
							if (GameState.activeTileTick % 3 != 0)
							{
								flag2 = false;
							}
						}
						if (systemLit && flag2)
						{
							GameUtil.FindLocationToPlace(
								entity,
								x,
								z,
								196
							);
							if (GameState.lastFilledX > -1 && GameState.lastFilledZ > -1)
							{
								entity.SetAirRaw(GameState.lastFilledX, GameState.lastFilledZ, 127);
							}
						}
						break;
					case 111:
						PickResource(entity, groundTile, airTile, x, z);
						// pickedResource stays -1 when no neighbour holds 1 or 32, so this branch
						// can also be entered by adjacency to 102 alone. When it places output,
						// the source tile is set to the entity's clear tile and 127 is put near
						// the tile.
						if (GameState.pickedResource > -1 || TileUtil.TileIsAdjacentToGround(entity, x, z, 102) || TileUtil.TileIsAdjacentToAir(entity, x, z, 102))
						{
							if (!TileUtil.TileIsPassable((byte)GameState.pickedResource))
							{
								entity.SetAirRaw(GameState.pickedFromX, GameState.pickedFromZ, empty);
								GameUtil.FindLocationToPlace(entity, x, z, 196);
								if (GameState.lastFilledX > -1 && GameState.lastFilledZ > -1)
								{
									entity.SetAirRaw(GameState.lastFilledX, GameState.lastFilledZ, 127);
								}
							}
						}
						break;
					case 105:
					case 106:
						PickResource(entity, groundTile, airTile, x, z);
						// Needs a resource above 0 that is not passable, then 97 and then 127 from
						// connected tiles; && stops at the first false, so the 127 call runs only
						// after the 97 call returns true. Both calls run before the spot search,
						// so their effect holds even when no spot is found.
						if (GameState.pickedResource > 0 && !TileUtil.TileIsPassable((byte)GameState.pickedResource) && TileUtil.UseConnectedResource(entity, x, z, 97, empty) && TileUtil.UseConnectedResource(entity, x, z, 127, empty))
						{
							GameState.suppliedMineFlag = true;
							GameUtil.FindLocationToPlace(entity, x, z, 109);
							if (GameState.lastFilledX > -1 && GameState.lastFilledZ > -1)
							{
								// After a placement: rating 2 goes up by 1, the sky is marked 201
								// if it is empty, and pickedTileResult, set only for a 204 found
								// by tile 106, is written back at the source.
								GameUtil.ModifyEntityRating(entity, 2, 1);
								entity.SetAirRaw(GameState.lastFilledX, GameState.lastFilledZ, (byte)GameState.pickedResource);
								if (entity.GetSkyRaw(x, z) == 0)
								{
									entity.SetSkyRaw(x, z, 201);
								}
								if (GameState.pickedTileResult > -1)
								{
									entity.SetAirRaw(GameState.pickedFromX, GameState.pickedFromZ, (byte)GameState.pickedTileResult);
								}
							}
						}
						break;
					case 107:
						// TileIsNearby writes pickedFromX2/Z2 only on a hit, so they are reset
						// first; a value of -1 then means that no second source was used.
						GameState.pickedFromX2 = GameState.pickedFromZ2 = -1;
						PickResource(entity, groundTile, airTile, x, z);
						if (GameState.pickedResource > 0 && !TileUtil.TileIsPassable((byte)GameState.pickedResource) && TileUtil.UseConnectedResource(entity, x, z, 97, empty) && TileUtil.UseConnectedResource(entity, x, z, 127, empty))
						{
							GameState.suppliedRefineryFlag = true;
							GameUtil.FindLocationToPlace(entity, x, z, 109);
							if (GameState.lastFilledX > -1 && GameState.lastFilledZ > -1)
							{
								// Same steps as tiles 105/106, but rating 2 goes up by 2, the sky
								// mark is 203, and every source tile found is cleared.
								// PickResource's 255 marker is tested only for > -1 here, never
								// written. GeneratePollution runs after each output.
								GameUtil.ModifyEntityRating(entity, 2, 2);
								entity.SetAirRaw(GameState.lastFilledX, GameState.lastFilledZ, (byte)GameState.pickedResource);
								if (entity.GetSkyRaw(x, z) == 0)
								{
									entity.SetSkyRaw(x, z, 203);
								}
								if (GameState.pickedTileResult > -1)
								{
									entity.SetAirRaw(GameState.pickedFromX, GameState.pickedFromZ, empty);
									if (GameState.pickedFromX2 > -1 && GameState.pickedFromZ2 > -1)
									{
										entity.SetAirRaw(GameState.pickedFromX2, GameState.pickedFromZ2, empty);
									}
								}
								GeneratePollution(entity, x, z);
							}
						}
						break;
					case 108:
						// Like tile 107 but with PickResource's second table; no supply flag, sky
						// mark 201 and no pollution.
						GameState.pickedFromX2 = GameState.pickedFromZ2 = -1;
						PickResource(entity, groundTile, airTile, x, z);
						if (GameState.pickedResource > 0 && !TileUtil.TileIsPassable((byte)GameState.pickedResource) && TileUtil.UseConnectedResource(entity, x, z, 97, empty) && TileUtil.UseConnectedResource(entity, x, z, 127, empty))
						{
							GameUtil.FindLocationToPlace(entity, x, z, 109);
							if (GameState.lastFilledX > -1 && GameState.lastFilledZ > -1)
							{
								GameUtil.ModifyEntityRating(entity, 2, 2);
								entity.SetAirRaw(GameState.lastFilledX, GameState.lastFilledZ, (byte)GameState.pickedResource);
								if (entity.GetSkyRaw(x, z) == 0)
								{
									entity.SetSkyRaw(x, z, 201);
								}
								if (GameState.pickedTileResult > -1)
								{
									entity.SetAirRaw(GameState.pickedFromX, GameState.pickedFromZ, empty);
									if (GameState.pickedFromX2 > -1 && GameState.pickedFromZ2 > -1)
									{
										entity.SetAirRaw(GameState.pickedFromX2, GameState.pickedFromZ2, empty);
									}
								}
							}
						}
						break;
					case 205:
						// One pass in 100, tile 205 picks one of the four neighbours and writes
						// 204 there if that air tile is passable.
						int dice2 = random.Next(100);
						if (dice2 == 0)
						{
							int choice = random.Next(4);
							int offsetX;
							int offsetZ;
							switch (choice)
							{
								case 0:
									offsetX = 0;
									offsetZ = -1;
									break;
								case 1:
									offsetX = -1;
									offsetZ = 0;
									break;
								case 2:
									offsetX = 0;
									offsetZ = 1;
									break;
								default:
									offsetX = 1;
									offsetZ = 0;
									break;
							}
							if (TileUtil.TileIsPassable(entity.GetAir(x + offsetX, z + offsetZ)))
							{
								entity.SetAir(x + offsetX, z + offsetZ, 204);
							}
						}
						break;
					case 204:
						bool die = false;
						// Under tile 204, ground 100, 101, 192 or 196 is replaced by 98 on entity
						// type 2, by 99 on type 3 and by the clear tile on any other type.
						switch (groundTile)
						{
							case 100:
							case 101:
							case 192:
							case 196:
								switch (entity.type)
								{
									case 2:
										entity.SetGroundRaw(x, z, 98);
										break;
									case 3:
										entity.SetGroundRaw(x, z, 99);
										break;
									default:
										entity.SetGroundRaw(x, z, empty);
										break;
								}
								break;
							case 205:
								die = true;
								break;
						}
						// Tile 204 is removed when it stands on ground 205 or has air 140 in any
						// of the four directions.
						if (entity.GetAir(x, z - 1) == 140 || entity.GetAir(x, z + 1) == 140 || entity.GetAir(x - 1, z) == 140 || entity.GetAir(x + 1, z) == 140)
						{
							die = true;
						}
						if (die)
						{
							entity.SetAirRaw(x, z, empty);
						}
						else
						{
							// Otherwise it tries one random step: 0 is z-1, 1 is x+1, 2 is z+1 and
							// 3 is x-1. The target must lie inside width and editable depth, have
							// ground above 0 and passable air. After a move the active tile entry
							// is shifted too, so the next pass finds the tile at its new spot.
							int dice = random.Next(4);
							switch (dice)
							{
								case 0:
									if (z > 0 && entity.GetGroundRaw(x, z - 1) > 0 && TileUtil.TileIsPassable(entity.GetAirRaw(x, z - 1)))
									{
										entity.SetAirRaw(x, z, empty);
										entity.SetAirRaw(x, z - 1, airTile);
										GameState.activeTiles[activeTileIndex] = ActiveTile.ChangeZ(GameState.activeTiles[activeTileIndex], -1);
									}
									break;
								case 1:
									if (x < entity.GetWidth() - 1 && entity.GetGroundRaw(x + 1, z) > 0 && TileUtil.TileIsPassable(entity.GetAirRaw(x + 1, z)))
									{
										entity.SetAirRaw(x, z, empty);
										entity.SetAirRaw(x + 1, z, airTile);
										GameState.activeTiles[activeTileIndex] = ActiveTile.ChangeX(GameState.activeTiles[activeTileIndex], 1);
									}
									break;
								case 2:
									if (z < entity.GetEditableDepth() - 1 && entity.GetGroundRaw(x, z + 1) > 0 && TileUtil.TileIsPassable(entity.GetAirRaw(x, z + 1)))
									{
										entity.SetAirRaw(x, z, empty);
										entity.SetAirRaw(x, z + 1, airTile);
										GameState.activeTiles[activeTileIndex] = ActiveTile.ChangeZ(GameState.activeTiles[activeTileIndex], 1);
									}
									break;
								case 3:
									if (x > 0 && entity.GetGroundRaw(x - 1, z) > 0 && TileUtil.TileIsPassable(entity.GetAirRaw(x - 1, z)))
									{
										entity.SetAirRaw(x, z, empty);
										entity.SetAirRaw(x - 1, z, airTile);
										GameState.activeTiles[activeTileIndex] = ActiveTile.ChangeX(GameState.activeTiles[activeTileIndex], -1);
									}
									break;
							}
						}
						break;
					case 112:
						PickResource(entity, groundTile, airTile, x, z);
						// Tile 112 needs a tile from the 3x3 square that PickResource accepts and
						// 127 from a connected tile. It then clears that tile and marks the sky
						// 203 if it is empty.
						if (GameState.pickedTileResult > -1 && TileUtil.UseConnectedResource(entity, x, z, 127, empty))
						{
							entity.SetAirRaw(GameState.pickedFromX, GameState.pickedFromZ, empty);
							if (entity.GetSkyRaw(x, z) == 0)
							{
								entity.SetSkyRaw(x, z, 203);
							}
						}
						break;
					case 124:
						PickResource(entity, groundTile, airTile, x, z);
						// Tile 124 needs air 40 in the 3x3 square and 127 from a connected tile.
						// It clears that 40 and raises rating 0 by 5.
						if (GameState.pickedTileResult > -1 && TileUtil.UseConnectedResource(entity, x, z, 127, empty))
						{
							GameUtil.ModifyEntityRating(entity, 0, 5);
							entity.SetAirRaw(GameState.pickedFromX, GameState.pickedFromZ, empty);
						}
						break;
					case 113:
						PickResource(entity, groundTile, airTile, x, z);
						if (GameState.pickedResource > -1 && TileUtil.UseConnectedResource(entity, x, z, 127, empty))
						{
							// The source tile becomes the flood cancel position, so if
							// GameUtil.FindLocationToPlace sets cancelFlood, nothing is moved.
							// Otherwise the resource is placed and the source becomes
							// pickedTileResult, or the clear tile when that is -1.
							GameState.cancelFloodOnX = GameState.pickedFromX;
							GameState.cancelFloodOnZ = GameState.pickedFromZ;
							GameUtil.FindLocationToPlace(entity, x, z, 109);
							if (!GameState.cancelFlood && GameState.lastFilledX > -1 && GameState.lastFilledZ > -1)
							{
								entity.SetAirRaw(GameState.lastFilledX, GameState.lastFilledZ, (byte)GameState.pickedResource);
								entity.SetAirRaw(GameState.pickedFromX, GameState.pickedFromZ, GameState.pickedTileResult > -1 ? (byte)GameState.pickedTileResult : empty);
							}
						}
						break;
					case 114:
					case 115:
					case 118:
					case 119:
					case 154:
					case 155:
						// Tiles 114, 115, 118, 119, 154 and 155 are cleared next to 17 or 140.
						// Next to 1 they move up one code one pass in 100, for example 114 to 115.
						if (TileUtil.TileIsAdjacentToAir(entity, x, z, 17) || TileUtil.TileIsAdjacentToAir(entity, x, z, 140) || TileUtil.TileIsAdjacentToGround(entity, x, z, 17) || TileUtil.TileIsAdjacentToGround(entity, x, z, 140))
						{
							entity.SetAir(x, z, empty);
						}
						else if (TileUtil.TileIsAdjacentToAir(entity, x, z, 1) || TileUtil.TileIsAdjacentToGround(entity, x, z, 1))
						{
							if (random.Next(100) == 0)
							{
								entity.SetAir(x, z, (byte)(airTile + 1));
							}
						}
						break;
					case 213:
						PickResource(entity, groundTile, airTile, x, z);
						if (GameState.pickedResource > -1)
						{
							// The spot search for tile 213 starts two rows lower in z than the
							// tile itself; PickResource gives it 142 one pass in 20.
							GameUtil.FindLocationToPlace(entity, x, z - 2, 109);
							if (GameState.lastFilledX > -1 && GameState.lastFilledZ > -1)
							{
								entity.SetAirRaw(GameState.lastFilledX, GameState.lastFilledZ, (byte)GameState.pickedResource);
							}
						}
						break;
					case 215:
						// With an atmosphere, one random tile is changed: air 93 becomes 15, and
						// on a tile with other non-zero air, ground moves from 98 to 99, 99 to
						// 100, or 100 to 101 when all four neighbours are 100.
						if (entity.HasAtmosphere())
						{
							int holeX = random.Next(entity.GetWidth());
							int holeZ = random.Next(entity.GetEditableDepth());
							byte airTile2 = entity.GetAir(holeX, holeZ);
							if (airTile2 == 93)
							{
								entity.SetAir(holeX, holeZ, 15);
							}
							else if (airTile2 != 0)
							{
								byte groundTile2 = entity.GetGround(holeX, holeZ);
								if (groundTile2 == 98)
								{
									entity.SetGround(holeX, holeZ, 99);
								}
								else if (groundTile2 == 99)
								{
									entity.SetGround(holeX, holeZ, 100);
								}
								else if (groundTile2 == 100 && entity.GetGround(holeX - 1, holeZ) == 100 && entity.GetGround(holeX + 1, holeZ) == 100 && entity.GetGround(holeX, holeZ - 1) == 100 && entity.GetGround(holeX, holeZ + 1) == 100)
								{
									entity.SetGround(holeX, holeZ, 101);
								}
							}
						}
						else
						{
							// Without an atmosphere, one random empty-air tile on ground gets 15.
							// If that makes the entity's clear tile change to 15, every other
							// empty-air tile on ground is filled with 15 too.
							int holeX = random.Next(entity.GetWidth());
							int holeZ = random.Next(entity.GetEditableDepth());
							if (entity.GetGround(holeX, holeZ) > 0 && entity.GetAir(holeX, holeZ) == 0)
							{
								entity.SetAir(holeX, holeZ, 15);
								byte clearTile = entity.GetClearTile();
								entity.UpdateClearTile();
								byte newClearTile = entity.GetClearTile();
								if (newClearTile == 15 && clearTile != newClearTile)
								{
									for (int x2 = 0; x2 < entity.GetWidth(); x2++)
									{
										for (int z2 = 0; z2 < entity.GetEditableDepth(); z2++)
										{
											if (entity.GetGround(x2, z2) > 0 && entity.GetAir(x2, z2) == 0)
											{
												entity.SetAir(x2, z2, newClearTile);
											}
										}
									}
								}
							}
						}
						break;
					case 217:
						// Tile 217 only sets the entity's flag; nothing in this class clears it.
						entity.hasChargedEnergyFunnel = true;
						break;
					case 117:
						// Tile 117 needs all three inputs near it. pickedFromX2/Z2 are reset here,
						// but pickedFromX3/Z3 are not, so the third clear uses whatever
						// PickResource last stored there.
						GameState.pickedFromX2 = GameState.pickedFromZ2 = -1;
						PickResource(entity, groundTile, airTile, x, z);
						if (GameState.pickedResource > -1 && !TileUtil.TileIsPassable((byte)GameState.pickedResource) && TileUtil.UseConnectedResource(entity, x, z, 127, empty))
						{
							GameUtil.FindLocationToPlace(entity, x, z, 109);
							if (GameState.lastFilledX > -1 && GameState.lastFilledZ > -1)
							{
								GameUtil.ModifyEntityRating(entity, 2, 2);
								entity.SetAirRaw(GameState.lastFilledX, GameState.lastFilledZ, (byte)GameState.pickedResource);
								if (GameState.pickedTileResult > -1)
								{
									entity.SetAirRaw(GameState.pickedFromX, GameState.pickedFromZ, empty);
									if (GameState.pickedFromX2 > -1 && GameState.pickedFromZ2 > -1)
									{
										entity.SetAirRaw(GameState.pickedFromX2, GameState.pickedFromZ2, empty);
									}

									if (GameState.pickedFromX3 > -1 && GameState.pickedFromZ3 > -1)
									{
										entity.SetAirRaw(GameState.pickedFromX3, GameState.pickedFromZ3, empty);
									}
								}
							}
						}
						break;
				}
			}
			catch (IndexOutOfRangeException)
			{
				ProgramUtil.SetWarning("Something's going wrong processing " + ProgramState.language.GetTileName(airTile));
			}
		}

		/// <summary>
		/// Picks one tile within 2 on each axis (Next(-2, 3) gives -2 to 2). With an atmosphere,
		/// air 15 or 239 there becomes 17 and rating 1 drops by 2. Otherwise air 17 there is set
		/// back to the clear tile, and rating 1 rises by 2 only while ratingTourism is above 0.
		/// </summary>
		void GeneratePollution(Entity entity, int x, int z)
		{
			int randomX = x + random.Next(-2, 3);
			int randomZ = z + random.Next(-2, 3);
			if (entity.HasAtmosphere())
			{
				if (entity.GetAir(randomX, randomZ) == 15 || entity.GetAir(randomX, randomZ) == 239)
				{
					entity.SetAir(randomX, randomZ, 17);
					GameUtil.ModifyEntityRating(entity, 1, -2);
					return;
				}
			}
			if (entity.GetAir(randomX, randomZ) == 17)
			{
				entity.SetAir(randomX, randomZ, entity.GetClearTile());
				if (entity.ratingTourism > 0)
				{
					GameUtil.ModifyEntityRating(entity, 1, 2);
				}
			}
		}

		/// <summary>
		/// Resets pickedResource and pickedTileResult to -1, then sets them for the given air tile;
		/// -1 means nothing found. pickedFromX/Z are set only by some branches, so the others leave
		/// the previous values. A pickedTileResult of 255 only tells ProcessTile to clear the
		/// source.
		/// </summary>
		void PickResource(Entity entity, byte groundTile, byte airTile, int x, int z)
		{
			GameState.pickedResource = -1;
			GameState.pickedTileResult = -1;
			byte air;
			switch (airTile)
			{
				case 111:
					// A neighbour holding 1 is looked for left, right, z-1, then z+1, but a
					// neighbour with air 32 checked after that overrides it, so 32 wins whenever
					// both are present.
					if (entity.GetGround(x - 1, z) == 1 || entity.GetAir(x - 1, z) == 1)
					{
						GameState.pickedFromX = x - 1;
						GameState.pickedFromZ = z;
						GameState.pickedResource = 1;
					}
					else if (entity.GetGround(x + 1, z) == 1 || entity.GetAir(x + 1, z) == 1)
					{
						GameState.pickedFromX = x + 1;
						GameState.pickedFromZ = z;
						GameState.pickedResource = 1;
					}
					else if (entity.GetGround(x, z - 1) == 1 || entity.GetAir(x, z - 1) == 1)
					{
						GameState.pickedFromX = x;
						GameState.pickedFromZ = z - 1;
						GameState.pickedResource = 1;
					}
					else if (entity.GetGround(x, z + 1) == 1 || entity.GetAir(x, z + 1) == 1)
					{
						GameState.pickedFromX = x;
						GameState.pickedFromZ = z + 1;
						GameState.pickedResource = 1;
					}
					if (entity.GetAir(x - 1, z) == 32)
					{
						GameState.pickedFromX = x - 1;
						GameState.pickedFromZ = z;
						GameState.pickedResource = 32;
						return;
					}
					if (entity.GetAir(x + 1, z) == 32)
					{
						GameState.pickedFromX = x + 1;
						GameState.pickedFromZ = z;
						GameState.pickedResource = 32;
						return;
					}
					if (entity.GetAir(x, z - 1) == 32)
					{
						GameState.pickedFromX = x;
						GameState.pickedFromZ = z - 1;
						GameState.pickedResource = 32;
						return;
					}
					if (entity.GetAir(x, z + 1) == 32)
					{
						GameState.pickedFromX = x;
						GameState.pickedFromZ = z + 1;
						GameState.pickedResource = 32;
						return;
					}
					return;
				case 105:
					// One pass in ten gives the mined ground tile, and one in a hundred of those
					// gives 144 instead, so 144 comes up one pass in 1000.
					if (TileUtil.TileIsMinable(groundTile))
					{
						if (random.Next(10) == 0)
						{
							if (random.Next(100) == 0)
							{
								GameState.pickedResource = 144;
							}
							else
							{
								GameState.pickedResource = groundTile;
							}
						}
						return;
					}
					return;
				case 106:
					if (TileUtil.TileIsExtractable(groundTile))
					{
						// One pass in ten gives a product: one in a hundred of those is 129,
						// ground 1, 11, 15, 16 and 17 map to 32, 42, 46, 142 and 140, and any
						// other ground is returned as it is. This branch sets no pickedFrom
						// position.
						if (random.Next(10) == 0)
						{
							if (random.Next(100) == 0)
							{
								GameState.pickedResource = 129;
								return;
							}
							GameState.pickedResource = groundTile;
							switch (groundTile)
							{
								case 1:
									GameState.pickedResource = 32;
									return;
								case 11:
									GameState.pickedResource = 42;
									return;
								case 15:
									GameState.pickedResource = 46;
									return;
								case 16:
									GameState.pickedResource = 142;
									return;
								case 17:
									GameState.pickedResource = 140;
									return;
								default:
									GameState.pickedResource = groundTile;
									return;
							}
						}
					}
					else
					{
						// On ground that cannot be extracted, a random tile within 2 is checked:
						// air 204 gives 128 and marks the source for replacement by the clear
						// tile. Otherwise an entity with an atmosphere gives 46 one pass in ten.
						GameState.pickedFromX = x + random.Next(5) - 2;
						GameState.pickedFromZ = z + random.Next(5) - 2;
						if (entity.GetAir(GameState.pickedFromX, GameState.pickedFromZ) == 204)
						{
							GameState.pickedTileResult = entity.GetClearTile();
							GameState.pickedResource = 128;
							return;
						}
						if (random.Next(10) == 0 && entity.HasAtmosphere())
						{
							GameState.pickedResource = 46;
						}
					}
					return;
				case 107:
					// Reads one random tile within 2 (Next(5) - 2 gives -2 to 2) and maps it
					// through the table below. 2 next to 6 and 6 next to 2 give 65; 7 next to 12
					// and 12 next to 7 give 64. An unlisted tile gives 0, which ProcessTile turns
					// down because it needs a value above 0.
					GameState.pickedFromX = x + random.Next(5) - 2;
					GameState.pickedFromZ = z + random.Next(5) - 2;
					air = entity.GetAir(GameState.pickedFromX, GameState.pickedFromZ);
					switch (air)
					{
						case 2:
							GameState.pickedTileResult = 255;
							if (TileIsNearby(entity, x, z, 6))
							{
								GameState.pickedResource = 65;
								return;
							}
							GameState.pickedResource = 33;
							return;
						case 3:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 34;
							return;
						case 4:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 35;
							return;
						case 5:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 36;
							return;
						case 6:
							GameState.pickedTileResult = 255;
							if (TileIsNearby(entity, x, z, 2))
							{
								GameState.pickedResource = 65;
								return;
							}
							GameState.pickedResource = 37;
							return;
						case 7:
							GameState.pickedTileResult = 255;
							if (TileIsNearby(entity, x, z, 12))
							{
								GameState.pickedResource = 64;
								return;
							}
							GameState.pickedResource = 38;
							return;
						case 8:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 39;
							return;
						case 9:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 40;
							return;
						case 10:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 41;
							return;
						case 12:
							GameState.pickedTileResult = 255;
							if (TileIsNearby(entity, x, z, 7))
							{
								GameState.pickedResource = 64;
								return;
							}
							GameState.pickedResource = 43;
							return;
						case 13:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 44;
							return;
						case 14:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 45;
							return;
						default:
							GameState.pickedResource = 0;
							return;
					}
				case 108:
					// Same random pick but a second table. For 2, 6, 7 and 12, output comes only
					// when the partner tile is nearby; without it, pickedTileResult is 255 while
					// pickedResource stays -1, so ProcessTile places nothing. 10 and 142 next to
					// each other give 66.
					GameState.pickedFromX = x + random.Next(5) - 2;
					GameState.pickedFromZ = z + random.Next(5) - 2;
					air = entity.GetAir(GameState.pickedFromX, GameState.pickedFromZ);
					switch (air)
					{
						case 2:
							GameState.pickedTileResult = 255;
							if (TileIsNearby(entity, x, z, 6))
							{
								GameState.pickedResource = 65;
							}
							return;
						case 6:
							GameState.pickedTileResult = 255;
							if (TileIsNearby(entity, x, z, 2))
							{
								GameState.pickedResource = 65;
							}
							return;
						case 7:
							GameState.pickedTileResult = 255;
							if (TileIsNearby(entity, x, z, 12))
							{
								GameState.pickedResource = 64;
							}
							return;
						case 10:
							if (TileIsNearby(entity, x, z, 142))
							{
								GameState.pickedTileResult = 255;
								GameState.pickedResource = 66;
							}
							return;
						case 12:
							GameState.pickedTileResult = 255;
							if (TileIsNearby(entity, x, z, 7))
							{
								GameState.pickedResource = 64;
							}
							return;
						case 32:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 128;
							return;
						case 33:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 129;
							return;
						case 34:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 130;
							return;
						case 35:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 131;
							return;
						case 36:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 132;
							return;
						case 37:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 133;
							return;
						case 38:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 134;
							return;
						case 39:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 135;
							return;
						case 40:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 136;
							return;
						case 41:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 137;
							return;
						case 42:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 138;
							return;
						case 43:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 139;
							return;
						case 44:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 140;
							return;
						case 45:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 141;
							return;
						case 47:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 209;
							return;
						case 64:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 143;
							return;
						case 65:
							GameState.pickedTileResult = 255;
							GameState.pickedResource = 130;
							return;
						case 142:
							if (TileIsNearby(entity, x, z, 10))
							{
								GameState.pickedTileResult = 255;
								GameState.pickedResource = 66;
							}
							return;
						default:
							GameState.pickedResource = 0;
							return;
					}
				case 112:
					// Picks from the 3x3 square (Next(3) - 1 gives -1 to 1). && binds tighter than
					// ||, so the test accepts air under 32 or from 128 to 191.
					GameState.pickedFromX = x + random.Next(3) - 1;
					GameState.pickedFromZ = z + random.Next(3) - 1;
					air = entity.GetAir(GameState.pickedFromX, GameState.pickedFromZ);
					if (air < 32 || air > 127 && air < 192)
					{
						GameState.pickedTileResult = air;
					}
					return;
				case 124:
					GameState.pickedFromX = x + random.Next(3) - 1;
					GameState.pickedFromZ = z + random.Next(3) - 1;
					air = entity.GetAir(GameState.pickedFromX, GameState.pickedFromZ);
					if (air == 40)
					{
						GameState.pickedTileResult = air;
					}
					return;
				case 213:
					if (random.Next(20) == 0)
					{
						GameState.pickedResource = 142;
					}
					return;
				case 113:
					GameState.pickedFromX = x + random.Next(5) - 2;
					GameState.pickedFromZ = z + random.Next(5) - 2;
					air = entity.GetAir(GameState.pickedFromX, GameState.pickedFromZ);
					// An air tile equal to the ground tile under tile 113 that also has ground 109
					// and is under 32, 97 or 128 to 191 is taken as it is, and pickedTileResult
					// stays -1 so the source is cleared. Otherwise 116, 120 and 156 are taken and
					// replaced by 115, 119 and 155.
					if (air == groundTile && entity.GetGround(GameState.pickedFromX, GameState.pickedFromZ) == 109)
					{
						if (air < 32 || air == 97 || air > 127 && air < 192)
						{
							GameState.pickedResource = air;
							return;
						}
					}
					switch (air)
					{
						case 116:
							GameState.pickedTileResult = 115;
							GameState.pickedResource = 18;
							return;
						case 120:
							GameState.pickedTileResult = 119;
							GameState.pickedResource = 129;
							return;
						case 156:
							GameState.pickedTileResult = 155;
							GameState.pickedResource = 19;
							return;
					}
					return;
				case 117:
					// Needs 65, 133 and 18 or 19 all within 2 of the tile, and gives 97.
					// TileIsNearby writes its hit to pickedFromX2/Z2, so the first partner's spot
					// is copied to pickedFromX3/Z3 before the second call overwrites X2/Z2.
					GameState.pickedFromX = x + random.Next(5) - 2;
					GameState.pickedFromZ = z + random.Next(5) - 2;
					air = entity.GetAir(GameState.pickedFromX, GameState.pickedFromZ);
					switch (air)
					{
						case 65:
							GameState.pickedTileResult = 255;
							if (TileIsNearby(entity, x, z, 133))
							{
								GameState.pickedFromX3 = GameState.pickedFromX2;
								GameState.pickedFromZ3 = GameState.pickedFromZ2;
								if (TileIsNearby(entity, x, z, 18) || TileIsNearby(entity, x, z, 19))
								{
									GameState.pickedResource = 97;
								}
							}
							return;
						case 133:
							GameState.pickedTileResult = 255;
							if (TileIsNearby(entity, x, z, 65))
							{
								GameState.pickedFromX3 = GameState.pickedFromX2;
								GameState.pickedFromZ3 = GameState.pickedFromZ2;
								if (TileIsNearby(entity, x, z, 18) || TileIsNearby(entity, x, z, 19))
								{
									GameState.pickedResource = 97;
								}
							}
							return;
						case 18:
						case 19:
							GameState.pickedTileResult = 255;
							if (TileIsNearby(entity, x, z, 133))
							{
								GameState.pickedFromX3 = GameState.pickedFromX2;
								GameState.pickedFromZ3 = GameState.pickedFromZ2;
								if (TileIsNearby(entity, x, z, 65))
								{
									GameState.pickedResource = 97;
								}
							}
							return;
						default:
							GameState.pickedResource = 0;
							return;
					}
			}
		}

		/// <summary>
		/// Scans the 5x5 square around x, z, the centre included, with X outer and Z inner. The
		/// first hit is stored in pickedFromX2/Z2; on a miss those fields keep their old values.
		/// </summary>
		bool TileIsNearby(Entity entity, int x, int z, byte tile)
		{
			for (int digOffsetX = x - 2; digOffsetX <= x + 2; digOffsetX++)
			{
				for (int digOffsetZ = z - 2; digOffsetZ <= z + 2; digOffsetZ++)
				{
					if (entity.GetAir(digOffsetX, digOffsetZ) == tile)
					{
						GameState.pickedFromX2 = digOffsetX;
						GameState.pickedFromZ2 = digOffsetZ;
						return true;
					}
				}
			}
			return false;
		}

		void ProcessAutosave(long currentTime)
		{
			// An interval of 10000 ms or less turns autosave off. For example, with 300000 it
			// fires once 5 minutes have passed since the last reset. Unlike Save, it leaves the
			// mode and menu unchanged, and ResetAutoSave starts the wait again.
			if (ProgramState.autosaveInterval > 10000L && currentTime >= ProgramState.lastAutosaveUpdate + ProgramState.autosaveInterval)
			{
				ProgramState.savingTick = ProgramState.isWindows ? (short)15 : (short)40;
				WriteUtil.saveThread = WriteUtil.GetNewSaveThread();
				WriteUtil.saveThread.Start();
				ProgramUtil.ResetAutoSave();
			}
		}

		/// <summary>
		/// An unseen current transmission blinks with ProgramState.flash; with no transmission, or
		/// one already seen, the flag stays true.
		/// </summary>
		void ProcessTransmissions()
		{
			Transmission currentTransmission = GameUtil.GetCurrentTransmission();
			if (currentTransmission != null && !currentTransmission.seen)
			{
				GameState.flashTransmission = ProgramState.flash;
			}
			else
			{
				GameState.flashTransmission = true;
			}
		}
		
		void ProcessTransitions(long currentTime)
		{
			// Every 10 ms, stage 1 moves transitionDoor up by one until it reaches midScreenY,
			// then stage 2 moves it back to 0 and ends at stage 0. For example, a midScreenY of
			// 300 takes at least 3 seconds each way.
			if (currentTime >= lastTransitionUpdate + 10L)
			{
				switch (ProgramState.transitionStage)
				{
					case 1:
						ProgramState.transitionDoor++;
						if (ProgramState.transitionDoor >= ProgramState.midScreenY)
						{
							ProgramState.transitionStage = 2;
							// Coming aboard, the airlock is open only where the ship is at a star port.
							if (GameState.perspective == 0 && GameState.seekingPerspective == 1)
							{
								// The 3D interior is set up only when moving from perspective 0 to
								// 1, before the perspective changes. Zoom, perspective and room
								// change together at the middle of the transition.
								InteriorUtil.SetUp3DInterior();
							}
							GameUtil.SetZoom(GameState.seekingZoom);
							GameState.perspective = GameState.seekingPerspective;
							GameUtil.SetRoom(GameState.seekingRoom);
						}
						break;
					case 2:
						ProgramState.transitionDoor--;
						if (ProgramState.transitionDoor <= 0)
						{
							ProgramState.transitionStage = 0;
							ProgramState.transitionDoor = 0;
						}
						break;
				}
				// The stamp is written only when a step runs, so frames closer than 10 ms still
				// move the door once 10 ms have passed.
				lastTransitionUpdate = currentTime;
			}
		}

		public void ProcessDestructionTimer(long currentTime)
		{
			// Advances the self-destruct countdown once a second. GameState.lastCountdownTime is
			// static, unlike this class's other stamps.
			if (currentTime >= GameState.lastCountdownTime + 1000L)
			{
				GameUtil.ProcessSelfDestructCountdown(beeper);
				GameState.lastCountdownTime = currentTime;
			}
		}

		void ProcessShootingStarTimer(long currentTime)
		{
			// Moves the shooting star every 20 ms.
			if (currentTime >= lastShootingStarUpdate + 20L)
			{
				GameUtil.ProcessShootingStar();
				lastShootingStarUpdate = currentTime;
			}
		}

		void ProcessShipsTimer(long currentTime)
		{
			// Updates ships every 100 ms.
			if (currentTime >= lastShipsUpdate + 100L)
			{
				GameUtil.ProcessShips();
				lastShipsUpdate = currentTime;
			}
		}

		void ProcessBountiesTimer(long currentTime)
		{
			// Runs bounties once a minute (60000 ms).
			if (currentTime >= lastBountiesUpdate + 60000L)
			{
				GameUtil.ProcessBounties();
				lastBountiesUpdate = currentTime;
			}
		}
	}
}
