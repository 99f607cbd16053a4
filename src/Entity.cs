using System;

namespace Game
{
	/// <summary>
	/// This is a body in a system: rocks, a moon, a planet, a gas giant, a station, a creature or
	/// a comet. Its surface is three tile layers (ground, air and sky) indexed [x, z]. Round bodies
	/// (moons, planets and comets) keep their far side in the columns past the editable width.
	/// </summary>
	class Entity
	{
		public string name;
		public byte type;
		public byte subType;
		public byte flag;
		public bool visited;
		public bool hasChargedEnergyFunnel;
		/// <summary>
		/// Orbit distance and angle (degrees, 0 to 359). x and z are worked out from them every
		/// 30 ms, so they are not saved.
		/// </summary>
		public int distance, angle;
		public int x, z;
		public int lastPlayerX, lastPlayerZ;
		public int ratingScience, ratingTourism, ratingProduction;
		/// <summary>
		/// Creature values: varA gives a guttelus extra segments, varC is the tooth count or
		/// carapace (and a station's job counter), varD the skin or age.
		/// </summary>
		public bool varA;
		public int varB, varC, varD;
		/// <summary>
		/// The share of ground cells whose air is oxorine, set by UpdateClearTile. Not saved.
		/// </summary>
		public int transientOxorineConversionPercentage;
		private byte clearTile;
		private byte[,] ground, air, sky;

		public Entity(string name, byte type, byte subType, int distance, int angle, byte flag)
		{
			this.name = name;
			this.type = type;
			this.subType = subType;
			this.distance = distance;
			this.angle = angle;
			this.flag = flag;
			AllocateLayers();
		}

		public Entity(string name, byte type, byte subType, int distance, int angle, bool varA, int varB, int varC, int varD) : this(name, type, subType, distance, angle, 0)
		{
			this.varA = varA;
			this.varB = varB;
			this.varC = varC;
			this.varD = varD;
		}

		/// <summary>
		/// Reads the text from Serialise with its "entity:" prefix already removed. If there are
		/// too few fields, the ones already read stay set and the rest keep their defaults.
		/// </summary>
		public Entity(string serialisedEntity)
		{
			string[] data = serialisedEntity.Split(',');

			try
			{
				name = data[0].Replace("<comma/>", ",").Replace("<colon/>", ":");
				type = byte.Parse(data[1]);
				AllocateLayers();
				subType = byte.Parse(data[2]);
				flag = byte.Parse(data[3]);
				distance = int.Parse(data[4]);
				angle = int.Parse(data[5]);
				// x and z are not saved. Only the system view's timer moves the bodies, so a game
				// loaded docked or landed would have every body at the centre, where the interior's
				// background draws them at infinite scale; they start on their orbits instead.
				x = (int)(Math.Sin(angle * Constant.DEG_TO_RAD) * distance);
				z = (int)(-Math.Cos(angle * Constant.DEG_TO_RAD) * 0.5f * distance);
				visited = ProgramUtil.ParseBool(data[6]);
				lastPlayerX = int.Parse(data[7]);
				lastPlayerZ = int.Parse(data[8]);
				ratingScience = int.Parse(data[9]);
				ratingTourism = int.Parse(data[10]);
				ratingProduction = int.Parse(data[11]);
				varA = ProgramUtil.ParseBool(data[12]);
				varB = int.Parse(data[13]);
				varC = int.Parse(data[14]);
				varD = int.Parse(data[15]);
				hasChargedEnergyFunnel = ProgramUtil.ParseBool(data[16]);
				clearTile = byte.Parse(data[17]);
				DecodeLayer(data[18], ground);
				DecodeLayer(data[19], air);
				DecodeLayer(data[20], sky);
			}
			catch (IndexOutOfRangeException) { }
		}

		/// <summary>
		/// The field order has to match the parsing constructor exactly. Each layer is written as
		/// base64 of its bytes, which holds no commas or colons.
		/// </summary>
		public string Serialise()
		{
			return "entity:" + name.Replace(",", "<comma/>").Replace(":", "<colon/>") + "," + type + "," + subType + "," + flag + "," + distance + "," + angle + "," + (visited ? "true" : "false") + ","
				+ lastPlayerX + "," + lastPlayerZ + "," + ratingScience + "," + ratingTourism + "," + ratingProduction + ","
				+ (varA ? "true" : "false") + "," + varB + "," + varC + "," + varD + "," + (hasChargedEnergyFunnel ? "true" : "false") + "," + clearTile + ","
				+ EncodeLayer(ground) + "," + EncodeLayer(air) + "," + EncodeLayer(sky) + "\n";
		}

		private void AllocateLayers()
		{
			ground = new byte[GetWidth(), GetEditableDepth()];
			air = new byte[GetWidth(), GetEditableDepth()];
			sky = new byte[GetWidth(), GetEditableDepth()];
		}

		private static string EncodeLayer(byte[,] layer)
		{
			byte[] bytes = new byte[layer.Length];
			Buffer.BlockCopy(layer, 0, bytes, 0, bytes.Length);
			return Convert.ToBase64String(bytes);
		}

		private static void DecodeLayer(string text, byte[,] layer)
		{
			byte[] bytes = Convert.FromBase64String(text);
			Buffer.BlockCopy(bytes, 0, layer, 0, bytes.Length);
		}

		/*
		 * SIZE
		 */

		/// <summary>
		/// Moons (2), planets (3) and comets (12) are round: the player can flip to their far side.
		/// </summary>
		public bool CanFlip()
		{
			return type == 2 || type == 3 || type == 12;
		}

		/// <summary>
		/// The full map width: twice the editable width on a round body, whose far side uses
		/// columns W to 2W-1.
		/// </summary>
		public int GetWidth()
		{
			return CanFlip() ? GetEditableWidth() * 2 : GetEditableWidth();
		}

		/// <summary>
		/// Planets and gas giants are 128 by 64, moons 64 by 32, comets 32 by 16, and every other
		/// type (rocks, stations) 64 by 32.
		/// </summary>
		public int GetEditableWidth()
		{
			switch (type)
			{
				case 3:
				case 4:
					return 128;
				case 12:
					return 32;
				default:
					return 64;
			}
		}

		public int GetEditableDepth()
		{
			return GetEditableWidth() / 2;
		}

		/*
		 * LAYERS
		 * The raw members read and write the arrays directly; callers check the bounds first. The
		 * others read 0 and ignore writes outside the map.
		 */

		public byte GetGroundRaw(int x, int z) { return ground[x, z]; }
		public byte GetAirRaw(int x, int z) { return air[x, z]; }
		public byte GetSkyRaw(int x, int z) { return sky[x, z]; }
		public void SetGroundRaw(int x, int z, byte tile) { ground[x, z] = tile; }
		public void SetAirRaw(int x, int z, byte tile) { air[x, z] = tile; }
		public void SetSkyRaw(int x, int z, byte tile) { sky[x, z] = tile; }

		public byte GetGround(int x, int z)
		{
			return IsOnMap(x, z) ? ground[x, z] : (byte)0;
		}

		public byte GetAir(int x, int z)
		{
			return IsOnMap(x, z) ? air[x, z] : (byte)0;
		}

		public void SetGround(int x, int z, byte tile)
		{
			if (IsOnMap(x, z)) { ground[x, z] = tile; }
		}

		public void SetAir(int x, int z, byte tile)
		{
			if (IsOnMap(x, z)) { air[x, z] = tile; }
		}

		private bool IsOnMap(int x, int z)
		{
			return x >= 0 && z >= 0 && x < ground.GetLength(0) && z < ground.GetLength(1);
		}

		/*
		 * ATMOSPHERE
		 */

		/// <summary>
		/// The air value that means "nothing here": empty, or oxorine once the body is oxygenated.
		/// </summary>
		public byte GetClearTile()
		{
			return clearTile;
		}

		/// <summary>
		/// Works out the share of ground cells whose air is oxorine. Once it reaches the threshold
		/// the clear tile becomes oxorine, and it stays so.
		/// </summary>
		public void UpdateClearTile()
		{
			int groundCells = 0;
			int oxorineCells = 0;

			for (int tileX = 0; tileX < ground.GetLength(0); tileX++)
			{
				for (int tileZ = 0; tileZ < ground.GetLength(1); tileZ++)
				{
					if (ground[tileX, tileZ] > 0)
					{
						groundCells++;
						if (air[tileX, tileZ] == Constant.TILE_AIR_OXORINE) { oxorineCells++; }
					}
				}
			}

			transientOxorineConversionPercentage = groundCells == 0 ? 0 : oxorineCells * 100 / groundCells;

			if (transientOxorineConversionPercentage >= Constant.ATMOSPHERE_OXORINE_PERCENTAGE)
			{
				clearTile = Constant.TILE_AIR_OXORINE;
			}
		}

		public bool HasAtmosphere()
		{
			return clearTile == Constant.TILE_AIR_OXORINE;
		}
	}
}
