/*
 * Records a sign's text and its location by system index, entity index, x and z. Serialise and the
 * string constructor round-trip it as comma-separated text. Commas in the text are swapped for ☺
 * so that the split still yields five fields.
 */
using System;

namespace Game
{
	class Sign
	{
		public int systemIndex;
		public int entityIndex;
		public int x;
		public int z;
		public string text;

		public Sign(string text, int systemIndex, int entityIndex, int x, int z)
		{
			this.text = text;
			this.systemIndex = systemIndex;
			this.entityIndex = entityIndex;
			this.x = x;
			this.z = z;
		}

		public Sign(string serialisedSign)
		{
			string[] data = serialisedSign.Split(',');

			// A string with too few fields leaves the remaining fields at their defaults.
			try
			{
				text = data[0].Replace('☺', ',');
				systemIndex = int.Parse(data[1]);
				entityIndex = int.Parse(data[2]);
				x = int.Parse(data[3]);
				z = int.Parse(data[4]);
			}
			catch (IndexOutOfRangeException) { }
		}

		public string Serialise()
		{
			return "sign:" + text.Replace(',', '☺') + "," + systemIndex + "," + entityIndex + "," + x + "," + z;
		}
	}
}
