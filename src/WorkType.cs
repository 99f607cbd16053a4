/*
 * Immutable description of a job: resource and quantity, species, reward, faction and speech.
 */
namespace Game
{
    public readonly struct WorkType
    {
        public WorkType(byte resource, short quantity, byte species, short reward, byte faction, string speech)
        {
            Resource = resource;
            Quantity = quantity;
            Species = species;
            Reward = reward;
            Faction = faction;
            Speech = speech;
        }

        public byte Resource { get; }
        public short Quantity { get; }
        public byte Species { get; }
        public short Reward { get; }
        public byte Faction { get; }
        public string Speech { get; }

        /// <summary>
        /// For resource 4, quantity 10 and reward 50, the text contains "4 (x10)" and "¢50".
        /// </summary>
        public override string ToString()
        {
            return "WorkType(" + Resource + " (x" + Quantity + "), " + Species + ", ¢" + Reward + ", " + Faction + ", " + Speech + ")";
        }
    }
}
