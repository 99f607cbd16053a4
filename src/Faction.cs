namespace Game
{
	/// <summary>
	/// Ship factions (Ship.faction). 4 is the player's own fleet and 5 the pirates, the crayon
	/// thieves of Ship.StealCrayons.
	/// </summary>
	static class Faction
	{
		public const int NEUTRAL = 0;
		public const int CATTO = 1;
		public const int DOGGO = 2;
		public const int LINTORIAN = 3;
		public const int PIRATE = 5;
	}
}
