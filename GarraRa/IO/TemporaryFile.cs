/*
 * Holds a file path and deletes that file on disposal if it still exists. The parameterless
 * constructor uses Path.GetTempFileName, which creates an empty file with a unique name, so that
 * file is removed later as well.
 */
namespace GarraRa.IO
	{
	public class TemporaryFile : MyDisposable
		{
		string m_filePath;

		public TemporaryFile(string filePath)
			{
			m_filePath = filePath;
			}

		public TemporaryFile()
			{
			m_filePath = System.IO.Path.GetTempFileName();
			}

		protected override void Dispose(bool disposing)
			{
			if (m_filePath != null && System.IO.File.Exists(m_filePath))
				System.IO.File.Delete(m_filePath);
			}




		public string FilePath
			{
			get
				{
				return m_filePath;
				}
			}
		}
	}
