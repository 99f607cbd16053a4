namespace Game
{
	/// <summary>
	/// Draws the tiles of a body's surface, one cell each, from Constant.AIR_CHARACTERS and the two
	/// AIR colour tables (all three layers share one numbering). A back colour of -1 in the table
	/// leaves the background to what lies below: the ground under an air tile, the soil under a
	/// ground tile.
	/// </summary>
	static class TileDrawUtil
	{
		private static readonly string[] FUNNEL_PICTURE = { "▀▄ ▄▀", " ▀▄▀ ", "  █  ", "  █  ", " ▄█▄ " };
		/// <summary>
		/// The pictures of the super-structure machines 212-217, centred on the machine tile. They
		/// cover the 5x5 site (3x3 for the ship factory); a space leaves the cell as it is.
		/// </summary>
		private static readonly string[][] SPECIAL_PICTURES =
		{
			new string[] { "  ▲  ", " / \\ ", "◄ ◊ ►", " \\ / ", "  ▼  " },
			new string[] { "╔═══╗", "║   ║", "║ ● ║", "║   ║", "╚═══╝" },
			new string[] { "┌▲┐", "│■│", "└─┘" },
			new string[] { " ♣ ♣ ", "♣   ♣", "  ▲  ", "♣   ♣", " ♣ ♣ " },
			FUNNEL_PICTURE,
			FUNNEL_PICTURE
		};

		/// <summary>
		/// One cell of the surface at (drawX + x, drawY + z): the air tile on its ground, or the
		/// ground alone where the air holds nothing to see (empty, the body's clear air, or the
		/// cover of a super structure, whose picture is drawn later). Space (ground 0) is left
		/// as it is. fullX is the column on the whole map, so the far side ripples on its own.
		/// </summary>
		public static void DrawAirOnGround(Entity entity, byte air, byte ground, int drawX, int drawY, int x, int z, int fullX, bool lit, short soilColour)
		{
			if (ground == Constant.TILE_GROUND_EMPTY)
			{
				return;
			}

			short groundBack = GetGroundBackColour(ground, soilColour);

			if (air == Constant.TILE_AIR_EMPTY || air == entity.GetClearTile() || air == Constant.TILE_AIR_SUPER_STRUCTURE)
			{
				DrawTile(ground, drawX + x, drawY + z, fullX, z, groundBack, lit);
			}
			else
			{
				DrawTile(air, drawX + x, drawY + z, fullX, z, Constant.AIR_BACK_COLOURS[air] == Colour.blank ? groundBack : Constant.AIR_BACK_COLOURS[air], lit);
			}
		}

		/// <summary>
		/// An air tile on its own, as in the panels and the build menu. The cell keeps its
		/// background unless the tile has one; a build preview gets black there, so it stands
		/// out from the ground or the menu it is drawn on.
		/// </summary>
		public static void DrawNormalAirTile(byte tile, int drawX, int drawY, int x, int z, bool preview)
		{
			short back = Constant.AIR_BACK_COLOURS[tile];

			if (back == Colour.blank && !preview)
			{
				Graphics2D.DrawCharacter(Constant.AIR_FRONT_COLOURS[tile], GetCharacter(tile, x, z), drawX, drawY);
			}
			else
			{
				Graphics2D.DrawCharacter(Constant.AIR_FRONT_COLOURS[tile], back == Colour.blank ? Colour.black : back, GetCharacter(tile, x, z), drawX, drawY);
			}
		}

		/// <summary>
		/// A ground tile on the soil of groundColour, in the dim colours when it is shaded.
		/// </summary>
		public static void DrawNormalGroundTile(byte tile, int drawX, int drawY, int x, int z, short groundColour, bool shaded)
		{
			DrawTile(tile, drawX, drawY, x, z, GetGroundBackColour(tile, groundColour), !shaded);
		}

		/// <summary>
		/// The picture of a super-structure machine (212-217) centred on (drawX, drawY), its
		/// characters on a plate of groundColour (black for a preview).
		/// </summary>
		public static void DrawSpecialAirTile(byte tile, int drawX, int drawY, short groundColour, bool preview)
		{
			string[] picture = SPECIAL_PICTURES[tile - 212];
			int half = picture.Length / 2;

			for (int row = 0; row < picture.Length; row++)
			{
				for (int column = 0; column < picture[row].Length; column++)
				{
					if (picture[row][column] != ' ')
					{
						Graphics2D.DrawCharacter(Constant.AIR_FRONT_COLOURS[tile], preview ? Colour.black : groundColour, picture[row][column], drawX - half + column, drawY - half + row);
					}
				}
			}
		}

		/// <summary>
		/// A sky tile (birds, smoke, clouds) over whatever is below it.
		/// </summary>
		public static void DrawSkyTile(byte sky, int drawX, int drawY, bool lit)
		{
			Graphics2D.DrawCharacter(lit ? Constant.AIR_FRONT_COLOURS[sky] : Dim(Constant.AIR_FRONT_COLOURS[sky]), Constant.SKY_CHARACTERS[sky], drawX, drawY);
		}

		/// <summary>
		/// The ground's own background, or the soil's in its lit shade as the bodies are drawn
		/// from space.
		/// </summary>
		private static short GetGroundBackColour(byte ground, short soilColour)
		{
			return Constant.AIR_BACK_COLOURS[ground] == Colour.blank ? Colour.Brighten(soilColour) : Constant.AIR_BACK_COLOURS[ground];
		}

		private static void DrawTile(byte tile, int drawX, int drawY, int x, int z, short back, bool lit)
		{
			short front = Constant.AIR_FRONT_COLOURS[tile];
			Graphics2D.DrawCharacter(lit ? front : Dim(front), lit ? back : Dim(back), GetCharacter(tile, x, z), drawX, drawY);
		}

		/// <summary>
		/// Water shows a wave on every third diagonal, and the waves move on as the camera
		/// scrolls (tileFrame).
		/// </summary>
		private static char GetCharacter(byte tile, int x, int z)
		{
			if (tile == 1 && (x + z + GameState.tileFrame) % 3 == 0)
			{
				return '~';
			}

			return Constant.AIR_CHARACTERS[tile];
		}

		/// <summary>
		/// The shade of a colour away from the light: bright colours drop to their dark twins and
		/// grey to dark grey.
		/// </summary>
		private static short Dim(short colour)
		{
			if (colour == 7)
			{
				return 8;
			}

			return colour > 8 ? Colour.Darken(colour) : colour;
		}
	}
}
