using System;

namespace GarraRa
	{
	/// <summary>
	/// Base of disposable classes: raises BeforeDispose, then calls Dispose(bool).
	/// </summary>
	public abstract class MyDisposable : IMyDisposable
		{
		public event EventHandler BeforeDispose;

		public void Dispose()
			{
			EventHandler handler = BeforeDispose;
			if (handler != null)
				handler(this, EventArgs.Empty);

			Dispose(true);
			GC.SuppressFinalize(this);
			}

		protected virtual void Dispose(bool disposing)
			{
			}

		/// <summary>
		/// Disposes the object, when there is one, and sets the reference to null.
		/// </summary>
		public static void Dispose<T>(ref T obj)
			where T : class, IDisposable
			{
			if (obj != null)
				{
				obj.Dispose();
				obj = null;
				}
			}
		}
	}
