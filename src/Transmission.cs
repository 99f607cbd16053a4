/*
 * Holds a message with a seen flag, a frame, an optional system, entity and body position, and its
 * text; locations that are not given are -1. ToString and the string constructor round-trip it as
 * seven comma-separated fields. Commas and colons in the text are escaped as <comma/> and <colon/>
 * so the split still gives seven parts.
 */
using System;

namespace Game
{
	class Transmission
	{
		public bool seen;
		public byte frame;
		public int systemIndex;
		public int entityIndex;
		public int bodyX;
		public int bodyY;
		public int lineCount;
		public string text;

		public Transmission(string transmissionString)
		{
			string[] data = transmissionString.Split(",");
			// seen is true only for "true" in any letter case; a string with fewer than seven
			// fields throws IndexOutOfRangeException here.
			Initialise(data[0].ToLower().Equals("true"), Byte.Parse(data[1]), int.Parse(data[2]), int.Parse(data[3]), int.Parse(data[4]), int.Parse(data[5]), data[6]);
		}

		public Transmission(byte frame, string text)
		{
			Initialise(false, frame, -1, -1, -1, -1, text);
		}

		public Transmission(byte frame, int systemIndex, string text)
		{
			Initialise(false, frame, systemIndex, -1, -1, -1, text);
		}

		public Transmission(byte frame, int systemIndex, int entityIndex, string text)
		{
			Initialise(false, frame, systemIndex, entityIndex, -1, -1, text);
		}

		public Transmission(byte frame, int systemIndex, int entityIndex, int bodyX, int bodyZ, string text)
		{
			Initialise(false, frame, systemIndex, entityIndex, bodyX, bodyZ, text);
		}

		private void Initialise(bool seen, byte frame, int systemIndex, int entityIndex, int bodyX, int bodyZ, string text)
		{
			this.seen = seen;
			this.frame = frame;
			this.systemIndex = systemIndex;
			this.entityIndex = entityIndex;
			this.bodyX = bodyX;
			this.bodyY = bodyZ;
			// Escapes are undone on the stored text, e.g. "a<comma/>b" is kept as "a,b".
			this.text = text.Replace("<comma/>", ",").Replace("<colon/>", ":");
			// The count is taken from the unescaped text: the lines between "<br/>" separators,
			// never less than 1.
			lineCount = text.Split("<br/>").Length;
			if (lineCount < 1) { lineCount = 1; }
		}

		/// <summary>
		/// Writes seen as true or false and re-escapes the text, e.g. "Hi, you" becomes
		/// "Hi&lt;comma/&gt; you".
		/// </summary>
		public override string ToString()
		{
			return (seen ? "true" : "false") + "," + frame + "," + systemIndex + "," + entityIndex + "," + bodyX + "," + bodyY + "," + text.Replace(",", "<comma/>").Replace(":", "<colon/>");
		}
	}
}
