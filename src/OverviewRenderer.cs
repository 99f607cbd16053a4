/*
 * Chooses one of three zoomable map views from GameState.zoom and overlays the exterior menu and
 * transmissions when ProgramState.showUi is set; the three view renderers are created once in the
 * constructor and reused on every Draw.
 */
namespace Game
{
    class OverviewRenderer
    {
        private CosmosRenderer cosmosRenderer;
        private SystemRenderer systemRenderer;
        private BodyRenderer bodyRenderer;

        public OverviewRenderer()
        {
            cosmosRenderer = new CosmosRenderer();
            systemRenderer = new SystemRenderer();
            bodyRenderer = new BodyRenderer();
        }

        public void Draw()
        {
            this.DrawZoomableViews();
            if(ProgramState.showUi)
            {
                this.DrawUi();
            }
        }

        private void DrawZoomableViews()
        {
            // Each band rescales zoom for its renderer: zoom 250 falls in the system band and is
            // passed as 2.5, while zoom 1000 goes to the body view as 2.0.
            if (GameState.zoom <= 10)
            {
                this.cosmosRenderer.Draw((float)(GameState.zoom / 1f));
            }
            else if(GameState.zoom <= 400)
            {
                this.systemRenderer.Draw((float)(GameState.zoom / 100f));
            }
            else if (GameState.inEntity > -1)
            {
                this.bodyRenderer.Draw((float)(GameState.zoom / 500f));
            }
            else
            {
                // Above 400 with no entity to show, the zoom value is reported in an error button
                // instead of a view.
                Graphics2D.DrawButton(ProgramState.language.GetText("errorInvalidZoom", GameState.zoom), 4, 1, 2);
            }
        }

        private void DrawUi()
        {
            SdarsDrawUtil.DrawMenu(Sdars.EXTERIOR_GENERAL_MENU, ProgramState.screenWidth - 1, ProgramState.screenHeight, false, true, false);
            UiDrawUtil.DrawTransmissions((int)(ProgramState.midScreenX - 13), -1);
        }
    }
}
