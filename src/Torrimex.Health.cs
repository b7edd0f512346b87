using System;
using System.Runtime.InteropServices;

namespace Torrimex.Health
{
	/// <summary>
	/// Interface to the Health module.
	/// </summary>
	public class Health
	{
		/// <summary>
		/// Name of the health module file
		/// </summary>
		public const string ModuleFileName = "health.dll";

		/// <summary>
		/// The native library is only loaded on the first call, so a missing file surfaces as
		/// DllNotFoundException here rather than at type load.
		/// </summary>
		[DllImport(Health.ModuleFileName)]
		public static extern bool Start();

		[DllImport(Health.ModuleFileName)]
		public static extern void Stop();

		[DllImport(Health.ModuleFileName)]
		public static extern void DataIn(byte[] data, int length);

		/// <summary>
		/// The data pointer is only valid during the callback; copy out length bytes before
		/// returning.
		/// </summary>
		public delegate void DataCallbackProc(IntPtr data, int length);

		[DllImport(Health.ModuleFileName)]
		public static extern void RegisterDataCallback(DataCallbackProc dataCallback);
	}
}
