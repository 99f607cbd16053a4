using System;

namespace Game
{
	/// <summary>
	/// Names put together from parts: those of newly found things and of crew members.
	/// </summary>
	static class LanguageUtil
	{
		private static readonly Random random = new Random();

		/// <summary>
		/// A vessel name prefix and suffix. The parts hold no space, digit, α or ß, so the name can
		/// never equal one of the special names the story looks for ("Grog α", "Beep bop" …).
		/// </summary>
		public static string GenerateUnknownName()
		{
			return GenerationConstant.VESSEL_NAME_PREFIXES[random.Next(GenerationConstant.VESSEL_NAME_PREFIXES.Length)]
				+ GenerationConstant.VESSEL_NAME_SUFFIXES[random.Next(GenerationConstant.VESSEL_NAME_SUFFIXES.Length)];
		}

		/// <summary>
		/// A crew member is named by species and position (crew[i, 0] and crew[i, 1]), for example
		/// "Catto scientist".
		/// </summary>
		public static string GetCrewName(byte species, byte position)
		{
			return ProgramState.language.GetText("crewName", ProgramState.language.GetText("species" + species), ProgramState.language.GetText("crewPosition" + position));
		}
	}
}
