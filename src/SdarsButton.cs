/*
 * Describes a button by id, label, hotkey and whether its visibility depends on the actions
 * available.
 */
namespace Game
{
    public struct SdarsButton
    {
        public SdarsButton(int id)
        {
            Id = id;
            Label = "n/a";
            Key = ' ';
            Dynamic = false;
        }

        public SdarsButton(int id, string label, char key)
        {
            Id = id;
            Label = label;
            Key = key;
            Dynamic = false;
        }

        public SdarsButton(int id, string label, char key, bool dynamic)
        {
            Id = id;
            Label = label;
            Key = key;
            Dynamic = dynamic;
        }

        public int Id { get; }
        public string Label { get; }
        public char Key { get; }
        public bool Dynamic { get; }
        public override string ToString() => "SdarsConfig(" + Id + ": " + Label + " '" + Key + "' " + (Dynamic ? "dynamic" : "static") + ")";

        /// <summary>
        /// Id 0 is never visible. A dynamic button shows only while Sdars.availableActions[Id] is
        /// true, and a static button always shows.
        /// </summary>
        public static bool ButtonVisible(SdarsButton button)
        {
            return button.Id != 0 && ((button.Dynamic && Sdars.availableActions[button.Id]) || !button.Dynamic);
        }

        /// <summary>
        /// Width is the translated label's length plus 2, e.g. a 4-character text gives 6.
        /// </summary>
        public static int GetWidth(SdarsButton button)
        {
            return ProgramState.language.GetText(button.Label).Length + 2;
        }
    }
}
