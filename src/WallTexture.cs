namespace Game
{
    /// <summary>
    /// A texture for the faces of the 3D interiors. Transparent ones let the faces behind show.
    /// </summary>
    class WallTexture
    {
        public bool isTransparent;

        public WallTexture(bool isTransparent)
        {
            this.isTransparent = isTransparent;
        }
    }
}
