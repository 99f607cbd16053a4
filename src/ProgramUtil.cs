using System;
using System.Diagnostics;

namespace Game
{
	/// <summary>
	/// Helpers for the program as a whole: the clock, the message line and small value rules.
	/// </summary>
	static class ProgramUtil
	{
		private static readonly Stopwatch clock = Stopwatch.StartNew();

		/// <summary>
		/// Milliseconds since the program started. Every timer in the processors compares against
		/// this clock.
		/// </summary>
		public static long GetMillis()
		{
			return clock.ElapsedMilliseconds;
		}

		public static void SetMessage(string message)
		{
			ProgramState.message = message;
			ProgramState.messageIsWarning = false;
			ProgramState.messageTime = GetMillis();
		}

		public static void SetWarning(string warning)
		{
			ProgramState.message = warning;
			ProgramState.messageIsWarning = true;
			ProgramState.messageTime = GetMillis();
		}

		/// <summary>
		/// Autosave counts its interval from now.
		/// </summary>
		public static void ResetAutoSave()
		{
			ProgramState.lastAutosaveUpdate = GetMillis();
		}

		/// <summary>
		/// Opens a web link with the platform's own opener. Where there is none, such as a machine
		/// with no desktop, a warning says so.
		/// </summary>
		public static void OpenLink(string link)
		{
			try
			{
				if (OperatingSystem.IsWindows())
				{
					Process.Start(new ProcessStartInfo(link) { UseShellExecute = true });
				}
				else
				{
					// The opener's own output is caught, so it does not write over the screen.
					Process.Start(new ProcessStartInfo(OperatingSystem.IsMacOS() ? "open" : "xdg-open", link) { RedirectStandardOutput = true, RedirectStandardError = true });
				}
			}
			catch (Exception)
			{
				SetWarning(ProgramState.language.GetText("warnNoLink"));
			}
		}

		/// <summary>
		/// The save files write booleans both as true/false and as on/off.
		/// </summary>
		public static bool ParseBool(string value)
		{
			return value == "true" || value == "on";
		}

		/// <summary>
		/// Wraps an angle in degrees into 0..359.
		/// </summary>
		public static int WrapValue(int degrees)
		{
			degrees %= 360;
			return degrees < 0 ? degrees + 360 : degrees;
		}

		public static double WrapValue(double degrees)
		{
			degrees %= 360;
			return degrees < 0 ? degrees + 360 : degrees;
		}

		/// <summary>
		/// Wraps one of the eight directions (0 up, turning clockwise) into 0..7.
		/// </summary>
		public static byte WrapDirection(int direction)
		{
			return (byte)((direction % 8 + 8) % 8);
		}

		/// <summary>
		/// Whether two values are within half a unit of each other.
		/// </summary>
		public static bool IsSimilar(double a, double b)
		{
			return Math.Abs(a - b) < 0.5;
		}

		/// <summary>
		/// The direction of the point (x, z) from the origin in degrees (0..359), counted
		/// counter-clockwise from up (-z) as GetArrowDirection counts: 0 above, 90 left, 180 below,
		/// 270 right. Its Sin and Cos are the x and z of a pull from the point back to the origin.
		/// </summary>
		public static double ATanFull(double x, double z)
		{
			return WrapValue(Math.Atan2(-x, -z) * 180 / Math.PI);
		}
	}
}
