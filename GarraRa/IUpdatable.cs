namespace GarraRa
	{
	/// <summary>
	/// Provides the ability to start and end an "update" operation. Inheritors are free as to what this actually means.
	/// </summary>
	public interface IUpdatable
		{
		/// <summary>
		/// Begins an "update" via implementing inheritor. Inheritor defines precisely what this means.
		/// </summary>
		void BeginUpdate();
		/// <summary>
		/// Ends an "update" via implementing inheritor. Inheritor defines precisely what this means.
		/// </summary>
		void EndUpdate();
		}
	}
