/*
 * Draws the bridge screen: a backdrop picked by the kind of entity the ship is at, the bridge
 * scene with timed crew animation, an optional self-destruct overlay and, when the UI is shown, a
 * control panel chosen by GameState.bridgeInterface. Draw runs DrawBackground, DrawBridge and
 * DrawUi in that order, so the backdrop goes down first and the panels and dialogs last. Every
 * method reads the static GameState and ProgramState; the instance keeps only a timer, a random
 * source and a frame byte used to pace animation. Shapes are placed as offsets from a passed
 * origin or from the screen midpoint.
 */
using System;

namespace Game {
    class BridgeRenderer {
        /// <summary>
        /// Holds a frame from GameUtil.GetRandomFrame(3); DrawBridge rerolls it with a one in ten
        /// chance on each 500 ms tick.
        /// </summary>
        private byte pirate;

        /// <summary>
        /// Clock reading from ProgramUtil.GetMillis at the last animation tick. It starts at zero,
        /// so the first DrawBridge whose clock reads 500 or more runs a tick at once.
        /// </summary>
        private long lastMovementTime;

        /// <summary>
        /// One generator reused for every animation roll in DrawBridge.
        /// </summary>
        private readonly Random random;

        public BridgeRenderer() {
            this.random = new Random();
            // Gives the frame a value before the first timed reroll in DrawBridge.
            this.pirate = GameUtil.GetRandomFrame(3); // Pirate takes any frame from dim to alert
        }

        public void Draw() {
            // The backdrop is anchored at the bridge draw offset, while the bridge scene and UI
            // use fixed or midpoint-based positions.
            this.DrawBackground(GameState.bridgeDrawOffsetX, GameState.bridgeDrawOffsetY);
            this.DrawBridge();
            if (ProgramState.showUi) {
                this.DrawUi();
            }
        }

        /// <summary>
        /// Every body shape is placed relative to (x, y), mostly above it (negative y offsets) and
        /// for larger bodies 30 columns to the left. Ram lines are placed from the screen midpoint
        /// instead, so they do not move with x and y.
        /// </summary>
        public void DrawBackground(int x, int y) {
            var currentSystem = GameUtil.GetCurrentSystem();
            var currentEntity = GameUtil.GetCurrentEntity();
            // True for every system type except 1, 3 and 7. When true, bodies use DrawSphere with
            // a brightened highlight over a base colour; when false, they become flat filled
            // circles. For entity type 7 it also gates the overline flag passed to each tile.
            var overliningSpace = currentSystem.type != 1 && currentSystem.type != 7
                   && currentSystem.type != 3;
            // With no current entity no body is drawn and only the ram lines can appear.
            if (currentEntity != null) {
                switch (currentEntity.type) {
                    case 1:
                        // A fixed cluster of seven small spheres, radius 5 or 3, all in the same
                        // pair of colours, so every type 1 entity looks the same.
                        SpaceDrawUtil.DrawSphere(7, 8, x - 20, y - 9, 5, 135, 10);
                        SpaceDrawUtil.DrawSphere(7, 8, x - 25, y - 7, 5, 135, 10);

                        SpaceDrawUtil.DrawSphere(7, 8, x + 14, y - 15, 3, 135, 10);
                        SpaceDrawUtil.DrawSphere(7, 8, x + 18, y - 14, 3, 135, 10);
                        SpaceDrawUtil.DrawSphere(7, 8, x + 10, y - 7, 5, 135, 10);
                        SpaceDrawUtil.DrawSphere(7, 8, x - 19, y - 20, 3, 135, 10);
                        SpaceDrawUtil.DrawSphere(7, 8, x + 35, y - 20, 5, 135, 10);
                        break;
                    case 2:
                        // The base colour comes from the entity's subType, and Colour.Brighten of
                        // it serves as the highlight.
                        var generalSoilColour = SpaceDrawUtil.GetGeneralSoilColour(currentEntity.subType);
                        SpaceDrawUtil.DrawSphere(Colour.Brighten(generalSoilColour), generalSoilColour, x - 30, y - 10, 12, 135, 10);
                        if (overliningSpace) {
                            // The radius 14 atmosphere is drawn before the radius 12 body, so the
                            // body covers all of it but a two cell rim.
                            if (currentEntity.HasAtmosphere()) {
                                SpaceDrawUtil.DrawSphere(9, 1, x - 30, y - 10, 14, 135, 10);
                            }
                            SpaceDrawUtil.DrawSphere(Colour.Brighten(generalSoilColour), generalSoilColour, x - 30, y - 10, 12, 135, 10);
                        } else {
                            if (currentEntity.HasAtmosphere()) {
                                SpaceDrawUtil.DrawFilledCircle(1, x - 30, y - 10, 14);
                            }
                            SpaceDrawUtil.DrawFilledCircle(generalSoilColour, x - 30, y - 10, 12);
                        }
                        break;
                    case 3:
                        // Maps subType to a colour: 0 to 4, 1 to 6, 2 to 5, 3 to 8, 4 to 14, 5
                        // through 8 to 1, and any other value falls back to 4 like subType 0. For
                        // example subType 6 gives colour 1.
                        short soilColour;
                        switch (currentEntity.subType) {
                            case 0:
                                soilColour = 4;
                                break;
                            case 1:
                                soilColour = 6;
                                break;
                            case 2:
                                soilColour = 5;
                                break;
                            case 3:
                                soilColour = 8;
                                break;
                            case 4:
                                soilColour = 14;
                                break;
                            case 5:
                            case 6:
                            case 7:
                            case 8:
                                soilColour = 1;
                                break;
                            default:
                                soilColour = 4;
                                break;
                        }

                        // Same two-layer layout as type 2 but larger: atmosphere radius 22 under a
                        // body of radius 20.
                        if (overliningSpace) {
                            if (currentEntity.HasAtmosphere()) {
                                SpaceDrawUtil.DrawSphere(9, 1, x - 30, y - 10, 22, 135, 10);
                            }
                            // Only subType 4 maps to colour 14, and it is drawn as an egg shape
                            // instead of a sphere, with 7 as its first colour here.
                            if (soilColour == 14) {
                                SpaceDrawUtil.DrawEgg(7, soilColour, x - 30, y - 10, 20, 0);
                            } else {
                                SpaceDrawUtil.DrawSphere(Colour.Brighten(soilColour), soilColour, x - 30, y - 10, 20, 135, 10);
                            }
                        } else {
                            if (currentEntity.HasAtmosphere()) {
                                SpaceDrawUtil.DrawFilledCircle(1, x - 30, y - 10, 22);
                            }
                            if (soilColour == 14) {
                                // In flat mode the egg uses colour 14 for both of its colour
                                // arguments, so it has no highlight.
                                SpaceDrawUtil.DrawEgg(soilColour, soilColour, x - 30, y - 10, 20, 0);
                            } else {
                                SpaceDrawUtil.DrawFilledCircle(soilColour, x - 30, y - 10, 20);
                            }
                        }
                        break;
                    case 4:
                        // The body colour comes from subType, with a shaded sphere or a flat
                        // circle by the same overliningSpace rule as the smaller bodies.
                        var gasGiantColour = SpaceDrawUtil.GetGasGiantColour(currentEntity.subType);
                        if (overliningSpace) {
                            SpaceDrawUtil.DrawSphere(Colour.Brighten(gasGiantColour), gasGiantColour, x - 30, y - 10, 20, 135, 10);
                        } else {
                            SpaceDrawUtil.DrawFilledCircle(gasGiantColour, x - 30, y - 10, 20);
                        }

                        // The ring style depends only on location: when inSystem plus inEntity is
                        // a multiple of 10 (say 3 and 7), a full circle of radius 24 made of '≡'
                        // is drawn; otherwise a stack of '≡' rows, widest at the bottom, from y-13
                        // down to y-7. The same body therefore always gets the same ring.
                        if ((GameState.inSystem + GameState.inEntity) % 10 == 0) {
                            SpaceDrawUtil.DrawCircle((short)15, x - 30, y - 10, 24, '≡');
                        } else {
                            Graphics2D.DrawText("≡≡≡", x - 10, y - 13);
                            Graphics2D.DrawText("≡≡", x - 7, y - 12);
                            Graphics2D.DrawText("≡", x - 5, y - 11);
                            Graphics2D.DrawText("≡≡", x - 7, y - 10);
                            Graphics2D.DrawText("≡≡≡≡", x - 11, y - 9);
                            Graphics2D.DrawText("≡≡≡≡≡≡≡≡≡≡≡", x - 22, y - 8);
                            Graphics2D.DrawText("≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡", x - 38, y - 7);
                        }
                        break;
                    case 5:
                        // Two rounded boxes offset by one cell, the second drawn over the first,
                        // form the body of a type 5 entity.
                        Graphics2D.DrawRoundedBox(7, x - 5, y - 13, x + 8, y - 7);
                        Graphics2D.DrawRoundedBox(8, x - 6, y - 12, x + 7, y - 6);
                        // Entities whose inEntity is a multiple of 5 show five coloured dots;
                        // every other one shows two rows of scrap text.
                        if (GameState.inEntity % 5 == 0) {
                            // The starting index is the cosmos name length wrapped into the
                            // winding table, and each dot takes the next entry, wrapping at the
                            // end. With a 4 entry table and a 10 character name the start is 2 and
                            // the dots use entries 2, 3, 0, 1, 2.
                            int winding = GameState.cosmosName.Length % Constant.SANCTUARY_COLOUR_WINDING.Length;
                            Graphics2D.DrawCharacter(Constant.SANCTUARY_COLOUR_WINDING[winding % Constant.SANCTUARY_COLOUR_WINDING.Length], (short)0, '•', x, y - 11);
                            Graphics2D.DrawCharacter(Constant.SANCTUARY_COLOUR_WINDING[(winding + 1) % Constant.SANCTUARY_COLOUR_WINDING.Length], (short)0, '•', x - 3, y - 10);
                            Graphics2D.DrawCharacter(Constant.SANCTUARY_COLOUR_WINDING[(winding + 2) % Constant.SANCTUARY_COLOUR_WINDING.Length], (short)0, '•', x + 3, y - 10);
                            Graphics2D.DrawCharacter(Constant.SANCTUARY_COLOUR_WINDING[(winding + 3) % Constant.SANCTUARY_COLOUR_WINDING.Length], (short)0, '•', x - 1, y - 8);
                            Graphics2D.DrawCharacter(Constant.SANCTUARY_COLOUR_WINDING[(winding + 4) % Constant.SANCTUARY_COLOUR_WINDING.Length], (short)0, '•', x + 1, y - 8);
                        } else {
                            // The two rows get the arguments inEntity*2 and inEntity*2+1, so they
                            // differ from each other and from every other entity's pair; entity 3
                            // uses 6 and 7.
                            Graphics2D.DrawText(GameUtil.GetRandomScrapString(GameState.inEntity * 2), x - 5, y - 10);
                            Graphics2D.DrawText(GameUtil.GetRandomScrapString(GameState.inEntity * 2 + 1), x - 5, y - 9);
                        }
                        break;
                    case 7:
                        var drawX = x - 30;
                        var drawY = y - 18;
                        byte cubeMapOffset;
                        // Turns the entity angle into one of four facings: a rotation below 90
                        // picks 2, 90 to 179 picks 1, 180 to 269 picks 0, and anything else picks
                        // 3. An angle of 300 gives 60 and facing 2; an angle of 0 gives 360 and
                        // facing 3.
                        var cubeRotation = 360 - currentEntity.angle;
                        if (cubeRotation < 90) {
                            cubeMapOffset = 2;
                        } else if (cubeRotation >= 90 && cubeRotation < 180) {
                            cubeMapOffset = 1;
                        } else if (cubeRotation >= 180 && cubeRotation < 270) {
                            cubeMapOffset = 0;
                        } else {
                            cubeMapOffset = 3;
                        }

                        // Every cell of the editable width by depth grid is drawn, passing both
                        // its raw air and raw ground values to TileDrawUtil.
                        for (var cubeRot = 0; cubeRot < currentEntity.GetEditableWidth(); cubeRot++) {
                            for (var cubeAccretionMass = 0; cubeAccretionMass < currentEntity.GetEditableDepth(); cubeAccretionMass++) {
                                bool belowOverline;
                                // For example, on facing 2 a cell in column 3 is flagged only if
                                // column 4 on the same row has non-zero ground; a cell in the last
                                // column is never flagged on that facing.
                                switch (cubeMapOffset) {
                                    case 0:
                                        // Each facing looks at the neighbour column on the side
                                        // seen from that view. The bounds stop the check at the
                                        // grid edge.
                                        belowOverline = cubeRot == currentEntity.GetEditableWidth() - 1 || currentEntity.GetGroundRaw(cubeRot + 1, cubeAccretionMass) == 0;
                                        break;
                                    case 1:
                                        belowOverline = cubeRot != 0 && currentEntity.GetGroundRaw(cubeRot - 1, cubeAccretionMass) != 0;
                                        break;
                                    case 2:
                                        belowOverline = cubeRot != currentEntity.GetEditableWidth() - 1 && currentEntity.GetGroundRaw(cubeRot + 1, cubeAccretionMass) != 0;
                                        break;
                                    default:
                                        belowOverline = cubeRot == 0 || currentEntity.GetGroundRaw(cubeRot - 1, cubeAccretionMass) == 0;
                                        break;
                                }
                                // The overline flag passed here is true only when the system type
                                // allows overlining and the neighbour test above also holds; the
                                // column index is passed twice.
                                TileDrawUtil.DrawAirOnGround(
                                    currentEntity,
                                    currentEntity.GetAirRaw(cubeRot, cubeAccretionMass),
                                    currentEntity.GetGroundRaw(cubeRot, cubeAccretionMass),
                                    drawX,
                                    drawY,
                                    cubeRot,
                                    cubeAccretionMass,
                                    cubeRot,
                                    overliningSpace && belowOverline,
                                    SpaceDrawUtil.GetGeneralSoilColour(currentEntity.subType)
                                );
                            }
                        }
                        break;
                    case 8: {
                            // varA adds one more small circle pair at the upper right.
                            if (currentEntity.varA) {
                                // Each pair draws colour 12 and then colour 4 shifted one cell
                                // right and down, so a sliver of the first stays visible along one
                                // edge.
                                SpaceDrawUtil.DrawFilledCircle(12, x + 23, y - 15, 6);
                                SpaceDrawUtil.DrawFilledCircle(4, x + 24, y - 14, 6);
                            }
                            SpaceDrawUtil.DrawFilledCircle(12, x + 19, y - 13, 6);
                            SpaceDrawUtil.DrawFilledCircle(4, x + 20, y - 12, 6);

                            SpaceDrawUtil.DrawFilledCircle(12, x - 9, y - 11, 12);
                            SpaceDrawUtil.DrawFilledCircle(4, x - 8, y - 10, 12);
                            SpaceDrawUtil.DrawFilledCircle(12, x + 7, y - 11, 12);
                            SpaceDrawUtil.DrawFilledCircle(4, x + 8, y - 10, 12);

                            SpaceDrawUtil.DrawFilledCircle(12, x + 7, y - 17, 12);
                            SpaceDrawUtil.DrawFilledCircle(4, x + 8, y - 16, 12);
                            SpaceDrawUtil.DrawFilledCircle(12, x - 9, y - 17, 12);
                            SpaceDrawUtil.DrawFilledCircle(4, x - 8, y - 16, 12);

                            // A colour 0 disc of radius 10 at the centre covers the middle of the
                            // circles drawn before it.
                            SpaceDrawUtil.DrawFilledCircle(0, x, y - 12, 10);
                            // The varC blocks add up in turn: varC 2 draws the first two, 4 or
                            // more draws all four, and 0 or below draws none.
                            if (currentEntity.varC > 0) {
                                Graphics2D.DrawText("███", x - 6, y - 17);
                                Graphics2D.DrawText("██████", x - 9, y - 16);
                                Graphics2D.DrawText("█████", x - 9, y - 15);
                                Graphics2D.DrawText("███", x - 8, y - 14);
                                Graphics2D.DrawText("█", x - 7, y - 13);
                            }
                            if (currentEntity.varC > 1) {
                                Graphics2D.DrawText("███", x + 4, y - 17);
                                Graphics2D.DrawText("██████", x + 4, y - 16);
                                Graphics2D.DrawText("█████", x + 5, y - 15);
                                Graphics2D.DrawText("███", x + 6, y - 14);
                                Graphics2D.DrawText("█", x + 7, y - 13);
                            }
                            if (currentEntity.varC > 2) {
                                Graphics2D.DrawText("█", x - 7, y - 11);
                                Graphics2D.DrawText("███", x - 8, y - 10);
                                Graphics2D.DrawText("████", x - 8, y - 9);
                                Graphics2D.DrawText("███", x - 6, y - 8);
                            }
                            if (currentEntity.varC > 3) {
                                Graphics2D.DrawText("█", x + 7, y - 11);
                                Graphics2D.DrawText("███", x + 6, y - 10);
                                Graphics2D.DrawText("████", x + 5, y - 9);
                                Graphics2D.DrawText("███", x + 4, y - 8);
                            }
                        }
                        break;
                    case 9:
                        SpaceDrawUtil.DrawFilledCircle(9, x + 23, y - 15, 6);
                        SpaceDrawUtil.DrawFilledCircle(8, x + 24, y - 14, 6);

                        SpaceDrawUtil.DrawFilledCircle(5, x + 19, y - 13, 7);
                        SpaceDrawUtil.DrawFilledCircle(8, x + 20, y - 12, 7);

                        SpaceDrawUtil.DrawFilledCircle(9, x + 9, y - 11, 10);
                        SpaceDrawUtil.DrawFilledCircle(8, x + 10, y - 10, 10);

                        SpaceDrawUtil.DrawFilledCircle(5, x - 1, y - 9, 12);
                        SpaceDrawUtil.DrawFilledCircle(8, x + 0, y - 8, 12);

                        SpaceDrawUtil.DrawFilledCircle(9, x - 9, y - 9, 8);
                        SpaceDrawUtil.DrawFilledCircle(8, x - 8, y - 8, 8);

                        // This small circle changes to colour 3 on flash frames only when varB
                        // exceeds 20; otherwise it stays at colour 9.
                        SpaceDrawUtil.DrawFilledCircle(currentEntity.varB > 20 && ProgramState.flash ? (short)3 : (short)9, x + 10, y - 8, 3);
                        break;
                    case 10:
                        // Type 10 is just a single blinking circle that swaps colour 3 and 9 on
                        // flash frames.
                        SpaceDrawUtil.DrawFilledCircle(ProgramState.flash ? (short)3 : (short)9, x + 5, y - 10, 3);
                        break;
                    case 11:
                        SpaceDrawUtil.DrawFilledCircle(15, x + 5, y - 10, 5);
                        SpaceDrawUtil.DrawFilledCircle(12, x + 6, y - 9, 4);
                        // Colour 0 block characters are drawn over the two circles at fixed cells
                        // around the centre.
                        Graphics2D.DrawCharacter((short)0, '█', x + 4, y - 10);
                        Graphics2D.DrawCharacter((short)0, '█', x + 8, y - 10);
                        Graphics2D.DrawCharacter((short)0, '▄', x + 3, y - 10);
                        Graphics2D.DrawCharacter((short)0, '▄', x + 9, y - 10);
                        Graphics2D.DrawCharacter((short)0, '▀', x + 3, y - 9);
                        Graphics2D.DrawCharacter((short)0, '▀', x + 9, y - 9);
                        break;
                    case 12:
                        var coreSoilColour = SpaceDrawUtil.GetGeneralSoilColour(currentEntity.subType);
                        // Unlike the other bodies, type 12 sits right at (x, y) and is small: a
                        // radius 6 body under an optional radius 7 atmosphere.
                        SpaceDrawUtil.DrawSphere(Colour.Brighten(coreSoilColour), coreSoilColour, x - 0, y - 0, 6, 135, 10);
                        if (overliningSpace) {
                            if (currentEntity.HasAtmosphere()) {
                                SpaceDrawUtil.DrawSphere(9, 1, x - 0, y - 0, 7, 135, 10);
                            }
                            SpaceDrawUtil.DrawSphere(Colour.Brighten(coreSoilColour), coreSoilColour, x - 0, y - 0, 6, 135, 10);
                        } else {
                            if (currentEntity.HasAtmosphere()) {
                                SpaceDrawUtil.DrawFilledCircle(1, x - 0, y - 0, 7);
                            }
                            SpaceDrawUtil.DrawFilledCircle(coreSoilColour, x - 0, y - 0, 6);
                        }
                        break;
                }
            }

            if (GameState.drawRamLines) {
                // Seven steps draw four diagonals moving away from the midpoint, each step 2
                // columns out and 1 row out, all moved up 14 rows. At i = 0 the cells are at
                // midScreenX ± 10 on rows midScreenY-17 and midScreenY-11; at i = 6 they are at ±
                // 22 on rows midScreenY-23 and midScreenY-5.
                for (var i = 0; i < 7; i++) {
                    Graphics2D.DrawCharacterRaw((short)15, '█', ProgramState.midScreenX - 10 - i * 2, (ProgramState.midScreenY - 3) - i - 14);
                    Graphics2D.DrawCharacterRaw((short)15, '█', ProgramState.midScreenX + 10 + i * 2, (ProgramState.midScreenY - 3) - i - 14);

                    Graphics2D.DrawCharacterRaw((short)15, '█', ProgramState.midScreenX - 10 - i * 2, (ProgramState.midScreenY + 3) + i - 14);
                    Graphics2D.DrawCharacterRaw((short)15, '█', ProgramState.midScreenX + 10 + i * 2, (ProgramState.midScreenY + 3) + i - 14);
                }
            }
        }

        /// <summary>
        /// Draws the bridge scene, then a box below it, then runs the animation tick, then the crew
        /// frames, so the crew sits on top of the scene.
        /// </summary>
        private void DrawBridge() {
            ImageDrawUtil.DrawScene(Resource.bridgeScene);

            // The box runs from 12 columns left to 12 right of centre and from midScreenY +
            // halfMidScreenY down to the screen height.
            Graphics2D.DrawBox(8, ProgramState.midScreenX - 12, ProgramState.midScreenY + ProgramState.halfMidScreenY, ProgramState.midScreenX + 12, ProgramState.screenHeight);

            var millis = ProgramUtil.GetMillis();
            // Animation is paced by the clock, not by the frame count: the rolls below run at most
            // once per 500 ms window however often Draw is called.
            if (millis >= lastMovementTime + 500L) {
                // random.Next(n) == 0 succeeds with chance 1/n, so crew frames change on half of
                // the ticks while the destruction system is on and on one in ten otherwise.
                if (random.Next(GameState.destructionSystemOn ? 2 : 10) == 0) {
                    GameUtil.UpdateCrewFrames();
                }
                if (random.Next(10) == 0) {
                    pirate = GameUtil.GetRandomFrame(3);
                }

                // The timestamp moves on whether or not any roll succeeded, which is what limits
                // the rolls to one try per window.
                lastMovementTime = millis;
            }

            // Each of the two crew slots is drawn at its own fixed screen position, and only while
            // the first value of its crew row is positive.
            if (GameState.crew[0, 0] > 0) {
                ImageDrawUtil.DrawCharacterFrame(GameState.crewFrames[0], 9, 45);
            }

            if (GameState.crew[1, 0] > 0) {
                ImageDrawUtil.DrawCharacterFrame(GameState.crewFrames[1], 103, 40);
            }

            // The overlay appears only on the actions panel with the destruction system on;
            // DrawSelfDestruct also needs a running countdown.
            if (GameState.bridgeInterface == 1 && GameState.destructionSystemOn) {
                DrawSelfDestruct();
            }
        }

        private void DrawSelfDestruct() {
            // Draws nothing until the countdown is positive. Each i draws four 4 by 3 blocks of
            // colour 4 that move 4 columns and 1 row further out per step, making two crossing
            // diagonals.
            if (GameState.destructionCountdown > 0) {
                for (var i = 0; i < 10; i++) {
                    for (var j = 0; j < 4; j++) {
                        for (var k = 13; k <= 15; k++) {
                            // At i = 0 the block covers columns midScreenX-2 to midScreenX+1 and
                            // rows midScreenY-15 to midScreenY-13; at i = 9 the left blocks cover
                            // columns midScreenX-38 to midScreenX-35 on rows midScreenY-24 to
                            // midScreenY-22 and midScreenY-6 to midScreenY-4.
                            Graphics2D.DrawCharacterRaw((short)4, '█', ProgramState.midScreenX - 2 - (i * 4) + j, ProgramState.midScreenY - i - k);
                            Graphics2D.DrawCharacterRaw((short)4, '█', ProgramState.midScreenX - 2 + (i * 4) + j, ProgramState.midScreenY - i - k);

                            Graphics2D.DrawCharacterRaw((short)4, '█', ProgramState.midScreenX - 2 - (i * 4) + j, ProgramState.midScreenY + i - k);
                            Graphics2D.DrawCharacterRaw((short)4, '█', ProgramState.midScreenX - 2 + (i * 4) + j, ProgramState.midScreenY + i - k);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The panel is a 64 column frame around a 60 column inner box that starts 5 rows below the
        /// midpoint; every sub-panel is given the inner box's top-left corner.
        /// </summary>
        private void DrawUi() {
            // The outer frame takes colour 4 while the destruction system is on and colour 8
            // otherwise.
            Graphics2D.DrawRoundedBox(GameState.destructionSystemOn ? (short)4 : (short)8, ProgramState.midScreenX - 32, ProgramState.midScreenY + 4, ProgramState.midScreenX + 32, ProgramState.midScreenY + 26);
            Graphics2D.DrawRoundedBox(0, ProgramState.midScreenX - 30, ProgramState.midScreenY + 5, ProgramState.midScreenX + 30, ProgramState.midScreenY + 25);
            switch (GameState.bridgeInterface) {
                // Any interface value other than 1 or 2 falls through to the general stats panel.
                default:
                    DrawGeneralStats(ProgramState.midScreenX - 30, ProgramState.midScreenY + 5);
                    break;
                case 1:
                    if (GameState.destructionSystemOn) {
                        DrawSelfDestructControls(ProgramState.midScreenX - 30, ProgramState.midScreenY + 5);
                    } else {
                        DrawActionStations(ProgramState.midScreenX - 30, ProgramState.midScreenY + 5);
                    }
                    break;
                case 2:
                    DrawLocalShips(ProgramState.midScreenX - 30, ProgramState.midScreenY + 5);
                    break;
            }

            // Context controls go at the bottom left and the general room menu at the bottom
            // right, right-aligned from the last column.
            DrawContextControls(0, ProgramState.screenHeight);
            SdarsDrawUtil.DrawMenu(Sdars.ROOM_GENERAL_MENU, ProgramState.screenWidth - 1, ProgramState.screenHeight, false, true);

            DrawBridgeChatter();

            UiDrawUtil.DrawTransmissions(ProgramState.midScreenX - 13, -1);

            // The search dialog is drawn last so it lies over the panel when active.
            DrawSearchDialog(ProgramState.midScreenX, ProgramState.midScreenY + 2);
        }

        /// <summary>
        /// Lays out a 58 column wide grid in rows separated by horizontal rules: location, orbit
        /// and cursor tile, then the petroop bar and chits.
        /// </summary>
        private void DrawGeneralStats(int x, int y) {
            // Titles
            Graphics2D.DrawText(ProgramState.language.GetText("generalStats"), x + 1, y + 1);
            Graphics2D.DrawLine((short)15, x + 1, y + 2, x + 58, y + 2);

            var currentSystem = GameUtil.GetCurrentSystem();
            Graphics2D.DrawText(ProgramState.language.GetText("inSystem"), x + 1, y + 3);
            Graphics2D.DrawText(currentSystem.name, x + 2, y + 4);
            Graphics2D.DrawText(ProgramState.language.GetCentreName(currentSystem.type), x + 2, y + 5);

            Graphics2D.DrawText(ProgramState.language.GetText("targetEntity"), x + 30, y + 3);
            // A target index of -1 or lower means no target, and an empty slot in the entity array
            // also leaves the name blank.
            if (GameState.targetEntity > -1) {
                var targetEntity = currentSystem.entities[GameState.targetEntity];
                if (targetEntity != null) {
                    Graphics2D.DrawText(targetEntity.name, x + 31, y + 4);
                }
            }

            Graphics2D.DrawLine((short)15, x + 1, y + 6, x + 58, y + 6);

            Graphics2D.DrawText(ProgramState.language.GetText(GameState.parkingOrbit ? "parkingOrbitOn" : "parkingOrbitOff"), x + 1, y + 7);

            // The current entity is looked up through the system already fetched above.
            var currentEntity = GameUtil.GetCurrentEntity(currentSystem);
            if (currentEntity != null) {
                Graphics2D.DrawText(currentEntity.name, x + 2, y + 8);
            }

            Graphics2D.DrawText(ProgramState.language.GetText("overTile"), x + 30, y + 7);
            // cursor tile name
            Graphics2D.DrawText(ProgramState.language.GetTileName(GameState.transientGroundTile), x + 31, y + 8);

            Graphics2D.DrawLine((short)15, x + 1, y + 9, x + 58, y + 9);

            Graphics2D.DrawText(ProgramState.language.GetText("petroop"), x + 1, y + 10);
            // The bar's frame is maxPetroop columns wide and one block is drawn per unit of
            // petroop from the left; petroop 5 fills columns x+1 to x+5.
            Graphics2D.DrawRoundedBox(8, x + 1, y + 11, x + 1 + GameState.maxPetroop, y + 14);
            for (short i = 0; i < GameState.petroop; i++) {
                Graphics2D.DrawCharacter((short)13, (short)8, '█', x + 1 + i, y + 12);
            }

            Graphics2D.DrawText(ProgramState.language.GetText("chits"), x + 30, y + 10);
            Graphics2D.DrawText("¢" + GameState.chits, x + 31, y + 11);

            Graphics2D.DrawLine((short)15, x + 1, y + 14, x + 58, y + 14);
        }

        private void DrawSelfDestructControls(int x, int y) {
            Graphics2D.DrawCentreText(ProgramState.language.GetText("destructTitle"), (int)ProgramState.midScreenX, y + 1);
            Graphics2D.DrawCentreText(ProgramState.language.GetText("destructDisclaimer"), (int)ProgramState.midScreenX, y + 3);
            Graphics2D.DrawText(ProgramState.language.GetText("destructAbort"), x + 3, y + 17, 'o');
            // Shows the letters of the code typed so far: 1, 2 or 3 entered letters show "D", "D
            // E" or "D E A", and any other value shows none.
            switch (GameState.destructionCode) {
                case 1:
                    Graphics2D.DrawText("D", ProgramState.midScreenX - 2, y + 15);
                    break;
                case 2:
                    Graphics2D.DrawText("D E", ProgramState.midScreenX - 2, y + 15);
                    break;
                case 3:
                    Graphics2D.DrawText("D E A", ProgramState.midScreenX - 2, y + 15);
                    break;
                default:
                    break;
            }

            // The procedure text is shown only before the countdown starts, and the countdown text
            // at y+10 takes its place once it is positive.
            if (GameState.destructionCountdown <= 0) {
                Graphics2D.DrawText(ProgramState.language.GetText("destructProcedure1"), x + 3, y + 7);
                Graphics2D.DrawText(ProgramState.language.GetText("destructProcedure2"), x + 3, y + 9);
                // The number 30 is passed in as a parameter to the third procedure line.
                Graphics2D.DrawText(ProgramState.language.GetText("destructProcedure3", (byte)30), x + 3, y + 11);
            }

            if (GameState.destructionCountdown > 0) {
                Graphics2D.DrawCentreText("T - " + GameState.destructionCountdown, (int)ProgramState.midScreenX, y + 10);
            }
        }

        private void DrawActionStations(int x, int y) {
            Graphics2D.DrawText(ProgramState.language.GetText("actionStations"), x + 1, y + 1);
            // The target name defaults to the localised "nothing" text when the ship is not at an
            // entity.
            var targetName = ProgramState.language.GetText("nothing");
            var currentEntity = GameUtil.GetCurrentEntity();
            if (currentEntity != null) {
                targetName = currentEntity.name;
            }

            Graphics2D.DrawRightText(targetName, x + 58, y + 1);
            SdarsDrawUtil.DrawMenu(Sdars.BRIDGE_ACTIONS_MENU, x + 1, y + 19, false, false);

            // The shield, orbit and dampener lights are drawn only once Sdars.ticks has reached
            // the number of entries in the actions menu.
            if (Sdars.ticks >= Sdars.BRIDGE_ACTIONS_MENU.Length) {
                UiDrawUtil.DrawTrafficLight(GameState.shields, x + 1, y + 14);
                UiDrawUtil.DrawTrafficLight(GameState.parkingOrbit, x + 1, y + 15);
                UiDrawUtil.DrawTrafficLight(GameState.dampeners, x + 1, y + 16);
            }
            // A vertical rule at column x+42 divides the menu on the left from the status graphic
            // on the right.
            Graphics2D.DrawLine((short)15, x + 42, y + 2, x + 42, y + 18);

            if (GameState.shields) {
                SpaceDrawUtil.DrawFilledCircle(9, x+51, y+5, 4);
                SpaceDrawUtil.DrawFilledCircle(1, x+51, y+5, 3);


                Graphics2D.DrawCentreText(ProgramState.language.GetText("shieldsUp"), x + 51, y + 8);
            } else {
                Graphics2D.DrawCentreText(ProgramState.language.GetText("shieldsDown"), x + 51, y + 8);
            }

            // The arrow is drawn after the shield circles, so it stays visible on top of them.
            Graphics2D.DrawCharacter((short)15, '▲', x + 51, y + 5);
            if (GameState.parkingOrbit) {
                Graphics2D.DrawCharacter((short)15, '┘', x + 52, y + 5);
            }
            // The orbit mark sits right of the arrow, and the dampener symbol to its left shows
            // 'Θ' when dampeners are on and '≈' when off.
            Graphics2D.DrawCharacter((short)15, GameState.dampeners ? 'Θ' : '≈', x + 50, y + 5);

            Graphics2D.DrawCentreText(GameState.petroop + "/" + GameState.maxPetroop, x + 51, y + 11);
            Graphics2D.DrawCentreText(ProgramState.language.GetText("petroop"), x + 51, y + 13);
        }

        private void DrawLocalShips(int x, int y) {
            Graphics2D.DrawText(ProgramState.language.GetText("localShips"), x + 1, y + 1);
            Graphics2D.DrawText(ProgramState.language.GetText("availableShips"), x + 2, y + 2);
            Graphics2D.DrawRightText(ProgramState.language.GetText("selectShip"), x + 58, y + 2);
            Graphics2D.DrawBox(8, x + 1, y + 3, x + 49, y + 8);

            Graphics2D.DrawRoundedBox(8, x + 51, y + 3, x + 59, y + 7);

            // A missing or empty ship list shows only the "no ships" text, which also keeps the
            // indexing further down from running.
            if (GameState.transientSystemShips == null || GameState.transientSystemShips.Count <= 0) {
                Graphics2D.DrawText(ProgramState.language.GetText("noShips"), x + 3, y + 5);
            } else {
                var currentIndex = 0;
                var row = 0;
                // Shows a window of up to five ships around the selection: selection minus 2
                // clamped to 0, up to selection plus 2 but at least 4. Selection 0 shows indices 0
                // to 4; selection 7 shows 5 to 9.
                var minIndex = GameState.selectedShip - 2;
                var maxIndex = GameState.selectedShip + 2;
                if (minIndex < 0) {
                    minIndex = 0;
                }
                if (maxIndex < 4) {
                    maxIndex = 4;
                }
                foreach (var systemShip in GameState.transientSystemShips) {
                    // Run a max of 5 rows to avoid hyperscroll
                    if (currentIndex >= minIndex && currentIndex <= maxIndex) {
                        var currentLine = GameUtil.GetShipFullStatus(systemShip);
                        // Lines longer than 45 characters are cut to 43 and end with "...".
                        if (currentLine.Length > 45) {
                            currentLine = currentLine.Substring(0, 45 - 2) + "...";
                        }
                        var factionColour = GameUtil.GetFactionColour(systemShip.faction);
                        Graphics2D.DrawCharacter(factionColour, '▲', x + 2, y + 3 + row);
                        Graphics2D.DrawColouredText(currentLine, factionColour, x + 3, y + 3 + row);
                        if (currentIndex == GameState.selectedShip) {
                            Graphics2D.DrawCharacter((short)4, '→', x + 1, y + 3 + row);
                        }

                        row++;
                    }
                    currentIndex++;
                }

                // The selected ship is read by index from the list, and the rest of the panel
                // depends on it.
                var selectedShip = GameState.transientSystemShips[GameState.selectedShip];

                // While ship component 2 is set or the transmission static time still lies ahead,
                // the portrait swaps between frames 24 and 25 on flash frames instead of showing
                // the ship's species.
                if (GameState.shipComponents[2] 
                    || GameState.transmissionStaticUpdate > ProgramUtil.GetMillis()) {
                    ImageDrawUtil.DrawCharacterFrame(ProgramState.flash ? (byte)24 : (byte)25, x + 52, y + 3);
                } else {
                    ImageDrawUtil.DrawCharacterFrame(GameUtil.GetPotraitFrame(selectedShip.species), x + 52, y + 3);
                }
                // Ships of faction 4 get an orders list and fleet controls; every other faction
                // gets a chit display and a separate menu.
                if (selectedShip.faction == 4) {
                    Graphics2D.DrawText(ProgramState.language.GetText("orders"), x + 2, y + 9);
                    Graphics2D.DrawRightText(ProgramState.language.GetText("selectOrder"), x + 58, y + 9);
                    Graphics2D.DrawBox(8, x + 1, y + 10, x + 59, y + 15);

                    // The orders list uses the same five row window, centred on
                    // GameState.selectedOrder.
                    if (selectedShip.orders == null || selectedShip.orders.Count <= 0) {
                        Graphics2D.DrawText(ProgramState.language.GetText("noOrders"), x + 3, y + 12);
                    } else {
                        currentIndex = 0;
                        row = 0;

                        minIndex = GameState.selectedOrder - 2;
                        maxIndex = GameState.selectedOrder + 2;
                        if (minIndex < 0) {
                            minIndex = 0;
                        }
                        if (maxIndex < 4) {
                            maxIndex = 4;
                        }
                        foreach (var order in selectedShip.orders) {
                            // Run a max of 5 rows to avoid hyperscroll
                            if (currentIndex >= minIndex && currentIndex <= maxIndex) {
                                // Each order is read as indices: entry 0 picks the system, entry 1
                                // the entity in it, and entry 4 the action whose name is looked
                                // up.
                                var targetSystem = GameState.systems[order[0]];
                                var systemName = targetSystem.name;
                                var entityName = targetSystem.entities[order[1]].name;
                                var actionName = ProgramState.language.GetText(GameUtil.GetActionName(order[4]));
                                var currentLine = ProgramState.language.GetText("orderDescription", actionName, entityName, systemName);
                                // Order lines are cut at 55 characters to 53 plus "...".
                                if (currentLine.Length > 55) {
                                    currentLine = currentLine.Substring(0, 55 - 2) + "...";
                                }

                                // The order the ship is carrying out gets a spinner and colour 10,
                                // apart from the selection arrow drawn for the order the player
                                // has picked.
                                if (selectedShip.orderIndex == currentIndex) {
                                    UiDrawUtil.DrawSpinner(x + 2, y + 10 + row);
                                    Graphics2D.DrawColouredText(currentLine, 10, x + 3, y + 10 + row);
                                } else {
                                    Graphics2D.DrawText(currentLine, x + 3, y + 10 + row);
                                }

                                if (currentIndex == GameState.selectedOrder) {
                                    Graphics2D.DrawCharacter((short)4, '→', x + 1, y + 10 + row);
                                }
                                row++;
                            }
                            currentIndex++;
                        }
                    }

                    SdarsDrawUtil.DrawMenu(Sdars.BRIDGE_FLEET_MANAGEMENT_FRIEND_LEFT_MENU, x + 1, y + 19, false, false);
                    // As on the actions panel, each menu's light appears only once Sdars.ticks
                    // reaches that menu's entry count.
                    if (Sdars.ticks >= Sdars.BRIDGE_FLEET_MANAGEMENT_FRIEND_LEFT_MENU.Length) {
                        UiDrawUtil.DrawTrafficLight(selectedShip.warnings, x + 1, y + 18);
                    }
                    SdarsDrawUtil.DrawMenu(Sdars.BRIDGE_FLEET_MANAGEMENT_FRIEND_RIGHT_MENU, x + 58, y + 19, false, true);
                    if (Sdars.ticks >= Sdars.BRIDGE_FLEET_MANAGEMENT_FRIEND_RIGHT_MENU.Length) {
                        UiDrawUtil.DrawTrafficLight(selectedShip.active, x + 58, y + 18);
                    }
                } else {
                    Graphics2D.DrawColouredRightText(ProgramState.language.GetText("chits") + ": " + "¢" + GameState.chits, 4, x + 58, y + 1);
                    // The price line shows 9001 for faction 5 and 7500 for every other faction in
                    // this branch.
                    Graphics2D.DrawColouredRightText("¢" + (selectedShip.faction == 5 ? (short)9001 : (short)7500), 4, x + 58, y + 7);
                    SdarsDrawUtil.DrawMenu(Sdars.BRIDGE_FLEET_MANAGEMENT_NON_FRIEND_LEFT_MENU, x + 1, y + 19, false, false, true);
                }
            }
        }
        /// <summary>
        /// Chooses the bottom context menu with the same mapping as DrawUi: 1 and 2 have their own
        /// menus and any other value uses the stats menu.
        /// </summary>
        private void DrawContextControls(int x, int y) {
            switch (GameState.bridgeInterface) {
                default:
                    SdarsDrawUtil.DrawMenu(Sdars.BRIDGE_STATS_CONTEXT_MENU, x, y, false, false);
                    break;
                case 1:
                    SdarsDrawUtil.DrawMenu(Sdars.BRIDGE_ACTIONS_CONTEXT_MENU, x, y, false, false);
                    break;
                case 2:
                    SdarsDrawUtil.DrawMenu(Sdars.BRIDGE_LOCAL_SHIPS_CONTEXT_MENU, x, y, false, false);
                    break;
            }
        }
        private void DrawBridgeChatter() {
            // Empty chat slots are skipped without leaving a gap, so the next message moves up;
            // each message takes three rows starting at row 4.
            byte rowNumber = 0;
            foreach (var leftBridgeChat in GameState.leftBridgeChat) {
                if (leftBridgeChat != null) {
                    Graphics2D.DrawMultilineButton(leftBridgeChat, ProgramState.actionInterfaceColour, 1, 4 + rowNumber * 3, 1);
                    rowNumber++;
                }
            }

            rowNumber = 0;
            foreach (var rightBridgeChat in GameState.rightBridgeChat) {
                if (rightBridgeChat != null) {
                    // Right-side messages are right-aligned by their length, starting screenWidth
                    // - 4 - length columns in.
                    Graphics2D.DrawMultilineButton(rightBridgeChat, ProgramState.actionInterfaceColour, ProgramState.screenWidth - 4 - rightBridgeChat.Length, 4 + rowNumber * 3, 1);
                    rowNumber++;
                }
            }
        }

        private void DrawSearchDialog(int x, int y) {
            if (GameState.searchingForShip) {
                // The field is as wide as the prompt, or the typed text plus one if that is
                // longer, so the cursor always fits. A 20 character prompt and 25 typed characters
                // give 26, half 13, and a box from x-15 to x+15.
                var space = ProgramState.language.GetText("searchingShip").Length;
                if (ProgramState.typedString.Length + 1 > space) {
                    space = ProgramState.typedString.Length + 1;
                }
                var halfSpace = space / 2;

                Graphics2D.DrawRoundedBox(ProgramState.actionInterfaceColour, x - halfSpace - 2, y, x + halfSpace + 2, y + 4);
                Graphics2D.DrawText(ProgramState.language.GetText("searchingShip"), x - halfSpace, y + 1);
                Graphics2D.DrawBox(0, x - halfSpace, y + 2, x + halfSpace, y + 3);
                Graphics2D.DrawText(ProgramState.typedString, x - halfSpace, y + 2);
                if (ProgramState.flash) {
                    // The cursor sits just after the last typed character and shows only on flash
                    // frames, so it blinks.
                    Graphics2D.DrawCharacter((short)15, '▌', x + ProgramState.typedString.Length - halfSpace, y + 2);
                }
            }
        }
    }
}
