using System;
using System.IO;
using Game;

namespace Game.Tests
{
	/// <summary>
	/// Points the saves and the config at a fresh temporary folder for each test, so that no test
	/// touches a player's files, and removes it afterwards.
	/// </summary>
	public abstract class TempSaveFolder : IDisposable
	{
		protected readonly string folder = Path.Combine(Path.GetTempPath(), "space-game-test-" + Guid.NewGuid());

		protected TempSaveFolder()
		{
			ProgramState.saveFolder = folder;
		}

		public void Dispose()
		{
			if (Directory.Exists(folder)) { Directory.Delete(folder, true); }
		}
	}
}
