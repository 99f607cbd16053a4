/*
 * Wraps an array of cutscene slides, which is kept by reference and not copied.
 */
namespace Game
{
    class Cutscene
    {
        public CutsceneSlide[] slides;

        public Cutscene(CutsceneSlide[] slides)
        {
            this.slides = slides;
        }
    }
}
