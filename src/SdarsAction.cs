namespace Game
{
    /// <summary>
    /// Another version's names for the Sdars button ids of the cosmos map's menus.
    /// </summary>
    static class SdarsAction
    {
        public const short SetDestination = Sdars.ACTION_FLAG;
        public const short CosmosEnterEntities = Sdars.ACTION_ZOOM_IN;
        public const short CosmosEnterPlanetWormhole = Sdars.ACTION_WORMHOLE;
        public const short StartPanningMap = Sdars.ACTION_PAN;
        public const short StopPanningMap = Sdars.ACTION_DONT_PAN;
        public const short CosmosPanningFindSystem = Sdars.ACTION_SEARCH;
    }
}
