/*
 * Checks the english text lookup: placeholders left as they are without arguments, numbered ones
 * filled when arguments are given, and a missing key returned as itself.
 */
using Xunit;

namespace Game.Tests
{
	public class LanguageTests
	{
		private readonly Language english = new Language("english");

		[Fact]
		public void TextWithoutArgumentsComesBackUnchanged()
		{
			// The bar fills {amount}, {resource} and {reward} itself after this call.
			Assert.Equal("Bring me {amount} {resource}<br/>and I'll pay you ¢{reward}.", english.GetText("workSpeech0"));
		}

		[Fact]
		public void ArgumentsFillTheNumberedPlaceholders()
		{
			// The arguments go into the numbered placeholders in order; the tile name for id 2 is
			// itself a lookup.
			Assert.Equal("Collected Iron ore (x3)", english.GetText("pickedUp", english.GetTileName(2), 3));
			Assert.Equal("Page 2 of 4", english.GetText("page", 2, 4));
		}

		[Fact]
		public void MissingKeyShowsAsTheKey()
		{
			Assert.Equal("noSuchKey", english.GetText("noSuchKey", 1));
			// An unknown tile id comes back as tileName followed by the id.
			Assert.Equal("tileName999", english.GetTileName(999));
		}
	}
}
