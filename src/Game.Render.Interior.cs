/*
 * Draws whatever room the player is in. DrawRoom paints the system background behind every room
 * except the three mini-game rooms, and renders the 3D station map for every room except those and
 * the bridge. It then hands off to the one sub-renderer that matches GameState.room. When the UI
 * is shown, DrawUi adds overlays on top: money, menus, a minimap of the tiles around the player,
 * key hints, and a prompt for what the player is looking at, plus incoming transmissions. The
 * sub-renderers are built once in the constructor and reused, and all drawing reads the shared
 * static GameState and ProgramState.
 */
using Game.RockBlaster;
using Game.MazeBase;
using Game.Spacejack;

namespace Game
{
    internal class InteriorRenderer
    {
        /// <summary>
        /// One renderer per room kind. Each is created once in the constructor and reused every
        /// frame, and DrawRoom picks one of them by GameState.room.
        /// </summary>
        private BridgeRenderer bridgeRenderer;
        private CargoBayRenderer cargoBayRenderer;
        private EngineeringRenderer engineeringRenderer;
        private ReadyroomRenderer readyroomRenderer;
        private QuartersRenderer quartersRenderer;
        private ShopRenderer shopRenderer;
        private DatabaseRenderer databaseRenderer;
        private BarRenderer barRenderer;
        private BankRenderer bankRenderer;
        private AdministrationRenderer administrationRenderer;
        private RockBlasterRenderer rockBlasterRenderer;
        private MazeBaseRenderer mazeBaseRenderer;
        private SpacejackRenderer spacejackRenderer;

        public InteriorRenderer()
        {
            this.bridgeRenderer = new BridgeRenderer();
            this.cargoBayRenderer = new CargoBayRenderer();
            this.engineeringRenderer = new EngineeringRenderer();
            this.readyroomRenderer = new ReadyroomRenderer();
            this.quartersRenderer = new QuartersRenderer();
            this.shopRenderer = new ShopRenderer();
            this.databaseRenderer = new DatabaseRenderer();
            this.barRenderer = new BarRenderer();
            this.bankRenderer = new BankRenderer();
            this.administrationRenderer = new AdministrationRenderer();
            this.rockBlasterRenderer = new RockBlasterRenderer();
            this.mazeBaseRenderer = new MazeBaseRenderer();
            this.spacejackRenderer = new SpacejackRenderer();
        }

        /// <summary>
        /// The room is drawn before the UI so the overlays land on top of it; with showUi off only
        /// the room appears.
        /// </summary>
        public void Draw()
        {
            this.DrawRoom();

            if (ProgramState.showUi)
            {
                this.DrawUi();
            }
        }

        public void DrawRoom()
        {
            // The mini-game rooms get no system background; every other room has the backdrop of
            // the system the player is in drawn first.
            if (GameState.room != Constant.SPACE_JACK && GameState.room != Constant.ROCK_BLASTER && GameState.room != Constant.MAZE_BASE)
            {
                System inSystem = GameUtil.GetCurrentSystem();
                // Open space, nebulae and wormholes count as having no atmosphere; any other
                // system type passes true to the background drawer.
                bool hasAtmosphere = inSystem.type != Constant.SYSTEM_OPEN
                    && inSystem.type != Constant.SYSTEM_NEBULA
                    && inSystem.type != Constant.SYSTEM_WORMHOLE;

                SpaceDrawUtil.DrawBackground(inSystem, GameUtil.GetCurrentEntity(inSystem), hasAtmosphere);
            }

            // The bridge and the mini-game rooms have no 3D view. Any other room value gets the
            // station map, including values that have no case in the next switch.
            switch (GameState.room)
            {
                case Constant.BRIDGE: { break; }
                case Constant.ROCK_BLASTER: { break; }
                case Constant.MAZE_BASE: { break; }
                case Constant.SPACE_JACK: { break; }
                default: { this.Draw3D(); break; }
            }

            // Draws the room-specific layer over the 3D view. The four shop kinds share one
            // ShopRenderer and differ only in the localized title passed to it.
            switch (GameState.room)
            {
                case Constant.SCRAP_SHOP: { this.shopRenderer.Draw(ProgramState.language.GetText("scrapShop")); break; }
                case Constant.PARTS_SHOP: { this.shopRenderer.Draw(ProgramState.language.GetText("partsShop")); break; }
                case Constant.ADDONS_SHOP : { this.shopRenderer.Draw(ProgramState.language.GetText("addonsShop")); break; }
                case Constant.PIRATE_HIDEOUT: { this.shopRenderer.Draw(ProgramState.language.GetText("pirateHideout")); break; }
                case Constant.BAR: { this.barRenderer.Draw(); break; }
                case Constant.DATABASE: { this.databaseRenderer.Draw(); break; }
                case Constant.ROCK_BLASTER: { this.rockBlasterRenderer.Draw(); break; }
                case Constant.MAZE_BASE: { this.mazeBaseRenderer.Draw(); break; }
                case Constant.SPACE_JACK: { this.spacejackRenderer.Draw(); break; }
                case Constant.BANK: { this.bankRenderer.Draw(); break; }
                case Constant.ADMINISTRATION: { this.administrationRenderer.Draw(); break; }
                case Constant.BRIDGE: {  this.bridgeRenderer.Draw(); break; }
                case Constant.CARGO_BAY: { this.cargoBayRenderer.Draw(); break; }
                case Constant.ENGINEERING: { this.engineeringRenderer.Draw(); break; }
                case Constant.CREW_QUARTERS: { this.quartersRenderer.Draw(); break; }
                case Constant.READYROOM:
                {
                    this.readyroomRenderer.Draw();
                    break;
                }
            }
        }

        /// <summary>
        /// Skips the station render while GameState reports the 3D geometry is being recalculated,
        /// so the map is not drawn mid-rebuild.
        /// </summary>
        public void Draw3D()
        {
            if (!GameState.recalculating3dGeometry)
            {
                Graphics3D.Render3D(GameState.spaceStationMap , false, -60, 32);
            }
        }

        /// <summary>
        /// The station overlays are drawn only in the IN_INTERIOR room; transmissions below are
        /// drawn in any room once the UI is on.
        /// </summary>
        private void DrawUi()
        {
            if (GameState.room == Constant.IN_INTERIOR)
            {
                Entity currentEntity = GameUtil.GetCurrentEntity();
 
                // Passing the screen width as x right-aligns the money box against the right edge
                // of the top row.
                this.DrawMoney(ProgramState.screenWidth, 0);
                // Docking decides between the two layouts. Docked, the player gets the entity name
                // button, the station menu and a minimap over the full 64-column grid; otherwise
                // the player gets the ship menu and a minimap clipped to 30 columns.
                if (GameUtil.CanDock(currentEntity))
                {
                    Graphics2D.DrawButton(currentEntity.name, ProgramState.actionInterfaceColour, 0, 0, Definitions.BUTTON_NONE);
                    SdarsDrawUtil.DrawMenu(Sdars.INTERIOR_STATION_MENU, ProgramState.screenWidth - 1, ProgramState.screenHeight, false, true, false);
                    this.DrawMinimap(0, ProgramState.screenHeight - 13, true);

                }
                else
                {
                    SdarsDrawUtil.DrawMenu(Sdars.INTERIOR_SHIP_MENU, ProgramState.screenWidth - 1, ProgramState.screenHeight, false, true, false);
                    this.DrawMinimap(0, ProgramState.screenHeight - 13, false);
                }
                this.DrawControlsHelp(14, ProgramState.screenHeight - 5);
                this.DrawLookedAtPrompts(ProgramState.midScreenX, ProgramState.midScreenY);
            }

            UiDrawUtil.DrawTransmissions(ProgramState.midScreenX - 13, -1);
        }

        /// <summary>
        /// Right-aligns the label by placing its left edge at x minus the text length minus 6; for
        /// x = 80 and a 12-character message it starts at column 62. An outstanding fine is shown
        /// after the balance as a subtraction.
        /// </summary>
        private void DrawMoney(int x, int y)
        {
            string moneyMessage;
            if (GameState.fine > 0)
            {
                moneyMessage = ProgramState.language.GetText("chits") + ": ¢" + GameState.chits + " - ¢" + GameState.fine;
            }
            else
            {
                moneyMessage= ProgramState.language.GetText("chits") + ": ¢" + GameState.chits;
            }
            Graphics2D.DrawButton(moneyMessage, ProgramState.actionInterfaceColour, x - moneyMessage.Length - 6, y, Definitions.BUTTON_NONE);
        }

        /// <summary>
        /// Draws a 14×14 frame with a black 12×12 inside, then centres the map on x+6, y+6. A width
        /// of 10 gives offsets -5..5 in DrawMap, so the 11×11 map covers x+1..x+11.
        /// </summary>
        private void DrawMinimap(int x, int y, bool drawStation)
        {
            Graphics2D.DrawRoundedBox(ProgramState.neutralInterfaceColour, x, y, x + 13, y + 13);
            Graphics2D.DrawBox(Colour.black, x + 1, y + 1, x + 12, y + 12);
            DrawMap(x + 6, y + 6, 10, 10, drawStation);
        }

        /// <summary>
        /// Samples the tile grid around the player, one character per tile. Screen row y+wz reads
        /// tileZ = player Z − wz, so higher Z appears higher on screen. Cells outside the grid,
        /// tiles whose texture is 0, and tiles with a blank front colour are not drawn, so the
        /// black box behind them shows through.
        /// </summary>
        private static void DrawMap(int x, int y, int width, int height, bool drawStation)
        {
            int halfWidth = width / 2;
            int halfHeight = height / 2;
            for (int wx = -halfWidth; wx <= halfWidth; wx++)
            {
                for (int wz = -halfHeight; wz <= halfHeight; wz++)
                {
                    int tileX = GameState.player3dX + wx;
                    int tileZ = GameState.player3dZ - wz;
                    if (tileX >= 0)
                    {
                        // With drawStation false only columns 0..29 are shown; rows are always
                        // limited to 0..63.
                        if (tileX < (drawStation ? 64 : 30) && tileZ >= 0 && tileZ < 64)
                        {
                            short groundTile = GameState.texture3dTiles[tileX, tileZ];
                            if (groundTile > 0)
                            {
                                short frontColour = Constant.TEXTURE_3D_FRONT_COLOURS[groundTile];
                                if (frontColour != Colour.blank)
                                {
                                    short backColour = Constant.TEXTURE_3D_BACK_COLOURS[groundTile];
                                    short wallTile = GameState.wall3dTiles[tileX, tileZ];
                                    // The glyph comes from the wall geometry by default; wall
                                    // value 11 inside the inventory block may replace it with an
                                    // item.
                                    char chr = Constant.GEOM_3D_CHARACTERS[wallTile];
                                    if (wallTile == 11)
                                    {
                                        // Tiles with X 13..21 and Z 36..40 map to inventory slots,
                                        // one slot per Z row. Columns 15, 16, 18, 19 and 21 start
                                        // at slots 5, 10, 15, 20 and 25, and any other column in
                                        // the range falls to the default and reads slots 0..4. For
                                        // example, X = 18, Z = 38 reads slot 15 + 2 = 17.
                                        if (tileX >= 13 && tileX <= 21 && tileZ >= 36 && tileZ <= 40)
                                        {
                                            short objectTile;
                                            switch (tileX)
                                            {
                                                case 15: { objectTile = GameState.inventory[5 + tileZ - 36, 0]; break; }
                                                case 16: { objectTile = GameState.inventory[10 + tileZ - 36, 0]; break; }
                                                case 18: { objectTile = GameState.inventory[15 + tileZ - 36, 0]; break; }
                                                case 19: { objectTile = GameState.inventory[20 + tileZ - 36, 0]; break; }
                                                case 21: { objectTile = GameState.inventory[25 + tileZ - 36, 0]; break; }
                                                default: { objectTile = GameState.inventory[tileZ - 36, 0]; break; }
                                            }
                                            // A non-empty slot takes the item's air-tile front
                                            // colour, back colour and glyph in place of the
                                            // floor's. A blank item back colour then chooses the
                                            // one-colour draw below.
                                            if (objectTile > Constant.OBJECT_NOTHING)
                                            {
                                                frontColour = Constant.AIR_FRONT_COLOURS[objectTile];
                                                backColour = Constant.AIR_BACK_COLOURS[objectTile];
                                                chr = Constant.AIR_CHARACTERS[objectTile];
                                            }
                                            // A blank back colour selects the DrawCharacter
                                            // overload that takes no background argument; the same
                                            // choice is repeated in each branch.
                                            if (backColour == Colour.blank)
                                            {
                                                Graphics2D.DrawCharacter(frontColour, chr, x + wx, y + wz);
                                            }
                                            else
                                            {
                                                Graphics2D.DrawCharacter(frontColour, backColour, chr, x + wx, y + wz);
                                            }
                                        }
                                        else
                                        {
                                            if (backColour == Colour.blank)
                                            {
                                                Graphics2D.DrawCharacter(frontColour, chr, x + wx, y + wz);
                                            }
                                            else
                                            {
                                                Graphics2D.DrawCharacter(frontColour, backColour, chr, x + wx, y + wz);
                                            }
                                        }

                                 
                                    }
                                    else
                                    {
                                        // Any wall value other than 11 draws its geometry glyph
                                        // with the floor colours.
                                        if (backColour == Colour.blank)
                                        {
                                            Graphics2D.DrawCharacter(frontColour, Constant.GEOM_3D_CHARACTERS[wallTile], x + wx, y + wz);
                                        }
                                        else
                                        {
                                            Graphics2D.DrawCharacter(frontColour, backColour, Constant.GEOM_3D_CHARACTERS[wallTile], x + wx, y + wz);
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }
            // The player marker is drawn last, at the map centre, as an eight-way arrow for the
            // facing direction, so it sits over the player's own tile.
            Graphics2D.DrawCharacter(Colour.white, Graphics2D.GetArrow8(GameState.player3dDirection), x, y);
        }

        /// <summary>
        /// Draws two localized key hints stacked two rows apart, starting at the given position.
        /// </summary>
        private void DrawControlsHelp(int x, int y)
        {
            if (GameState.room == Constant.IN_INTERIOR)
            {
                Graphics2D.DrawButton(ProgramState.language.GetText("fastWalk"), ProgramState.actionInterfaceColour, x, y);
                Graphics2D.DrawButton(ProgramState.language.GetText("walk"), ProgramState.actionInterfaceColour, x, y + 2);
            }
        }

        /// <summary>
        /// Draws a label for the tile the player is looking at: an item card for the inventory
        /// shelves, or a crew name for the bunk grid. A looked-at tile outside 0..63 on either axis
        /// draws nothing.
        /// </summary>
        private void DrawLookedAtPrompts(int x, int y)
        {
            if (GameState.player3dLookingAtX >= 0 && GameState.player3dLookingAtX < 64 && GameState.player3dLookingAtZ >= 0 && GameState.player3dLookingAtZ < 64)
            {
                if (GameState.player3dLookingAtX >= 13 && GameState.player3dLookingAtX <= 21 && GameState.player3dLookingAtZ >= 36 && GameState.player3dLookingAtZ <= 40)
                {
                    short objectTile = 0;
                    short stackValue = 0;
                    // Uses the same column-to-slot mapping as DrawMap, but lists only the six
                    // shelf columns. Other columns in the block keep objectTile at 0 and show no
                    // card. The second inventory field is printed as the count.
                    switch (GameState.player3dLookingAtX)
                    {
                        case 13: { objectTile = GameState.inventory[GameState.player3dLookingAtZ - 36, 0]; stackValue = GameState.inventory[GameState.player3dLookingAtZ - 36, 1]; break; }
                        case 15: { objectTile = GameState.inventory[5 + GameState.player3dLookingAtZ - 36, 0]; stackValue = GameState.inventory[5 + GameState.player3dLookingAtZ - 36, 1]; break; }
                        case 16: { objectTile = GameState.inventory[10 + GameState.player3dLookingAtZ - 36, 0]; stackValue = GameState.inventory[10 + GameState.player3dLookingAtZ - 36, 1]; break; }
                        case 18: { objectTile = GameState.inventory[15 + GameState.player3dLookingAtZ - 36, 0]; stackValue = GameState.inventory[15 + GameState.player3dLookingAtZ - 36, 1]; break; }
                        case 19: { objectTile = GameState.inventory[20 + GameState.player3dLookingAtZ - 36, 0]; stackValue = GameState.inventory[20 + GameState.player3dLookingAtZ - 36, 1]; break; }
                        case 21: { objectTile = GameState.inventory[25 + GameState.player3dLookingAtZ - 36, 0]; stackValue = GameState.inventory[25 + GameState.player3dLookingAtZ - 36, 1]; break; }
                    }
                    // Both a real item type and a count above zero are needed before the card is
                    // drawn.
                    if (objectTile > Constant.OBJECT_NOTHING && stackValue > 0)
                    {
                        // The card is a 29-wide box around the screen centre, with the name and
                        // count on its first row and the item image from y+2.
                        Graphics2D.DrawRoundedBox(ProgramState.neutralInterfaceColour, x - 14, y - 1, x + 14, y + 10);
                        Graphics2D.DrawCentreText(ProgramState.language.GetTileName((byte)objectTile) + " (x" + stackValue + ")", x, y);
                        ImageDrawUtil.DrawImage(Resource.items[objectTile], x - 8, y + 2);
                    }

                }
                else if (GameState.player3dLookingAtX >= 18 && GameState.player3dLookingAtX <= 20 && GameState.player3dLookingAtZ >= 25 && GameState.player3dLookingAtZ <= 29)
                {
                    // Bunks sit on columns 18 and 20 at rows 25, 27 and 29, and each of the six
                    // positions maps to one crew slot; X = 18, Z = 27 gives slot 3. The cells
                    // between them leave crewIndex at -1 and draw nothing.
                    int crewIndex = -1;
                    if (GameState.player3dLookingAtX == 20 && GameState.player3dLookingAtZ == 25)
                    {
                        crewIndex = 4;
                    }
                    else if (GameState.player3dLookingAtX == 20 && GameState.player3dLookingAtZ == 27)
                    {
                        crewIndex = 2;
                    }
                    else if (GameState.player3dLookingAtX == 20 && GameState.player3dLookingAtZ == 29)
                    {
                        crewIndex = 0;
                    }
                    else if (GameState.player3dLookingAtX == 18 && GameState.player3dLookingAtZ == 25)
                    {
                        crewIndex = 5;
                    }
                    else if (GameState.player3dLookingAtX == 18 && GameState.player3dLookingAtZ == 27)
                    {
                        crewIndex = 3;
                    }
                    else if (GameState.player3dLookingAtX == 18 && GameState.player3dLookingAtZ == 29)
                    {
                        crewIndex = 1;
                    }
                    // A crew slot whose first field is 0 or below counts as empty. The two fields
                    // are passed together to the name lookup.
                    if (crewIndex > -1 && GameState.crew[crewIndex, 0] > 0)
                    {
                        Graphics2D.DrawButton(LanguageUtil.GetCrewName(GameState.crew[crewIndex, 0], GameState.crew[crewIndex, 1]), ProgramState.actionInterfaceColour, x, y);
                    }
                }
            }
        }
    }
}
