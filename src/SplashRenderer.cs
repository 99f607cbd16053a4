namespace Game {
    class SplashRenderer {
        public void Draw()
        {
            // Nothing is drawn unless the position lies strictly between 0 and screenWidth.
            if (ProgramState.creditsSplashPosition > 0 && ProgramState.creditsSplashPosition < ProgramState.screenWidth) {               
                // The logo shows only until the position passes centre: with midScreenX 40, it
                // draws at 40 but not at 41.
                if(ProgramState.creditsSplashPosition < ProgramState.midScreenX + 1)
                    DrawRdLogo();    
                
                if (ProgramState.creditsSplashPosition - 7 <= ProgramState.screenWidth)
                {
                    // The box spans 7 columns either side of the position and rows midScreenY-2 to
                    // midScreenY+2, framing both text lines.
                    Graphics2D.DrawRoundedBox(9, ProgramState.creditsSplashPosition - 7, ProgramState.midScreenY - 2, ProgramState.creditsSplashPosition + 7, ProgramState.midScreenY + 2);
                    Graphics2D.DrawCentreText(ProgramState.language.GetText("credits1"), (int)ProgramState.creditsSplashPosition, ProgramState.midScreenY - 1);
                    Graphics2D.DrawCentreText(ProgramState.language.GetText("credits2"), (int)ProgramState.creditsSplashPosition, (int)ProgramState.midScreenY);
                }
            }
        }

        /// <summary>
        /// Draws the 14-by-7 logo grid, indexed [row, column], centred on midScreenX.
        /// </summary>
        private void DrawRdLogo()
        {
            for(var xx = 0; xx < 14; xx++)
            {
                for(var yy = 0; yy < 7; yy++)
                {
                   if(Constant.RD_LOGO[yy, xx])
                        Graphics2D.DrawCharacter('█', ProgramState.midScreenX + xx - 7, ProgramState.midScreenY - 10 + yy - 3);
                }
            }
        }
    }
}
