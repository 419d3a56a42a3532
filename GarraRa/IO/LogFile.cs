/*
 * Appends timestamped lines to a text log in a given directory, using the first of the numbered
 * files that can be opened for appending. The constructor tries names ending in 0 to 99 and keeps
 * the first one that opens. Before each write, WriteLine compares the stream length with
 * MaxFileSize. When it is larger, CutLogFile closes the writer, copies the tail of the file into a
 * temporary file, puts that in place of the original and reopens it. Opening, cutting and writing
 * all lock on the instance itself.
 */
using System;
using System.Text;
using System.IO;

namespace GarraRa.IO
{
    public class LogFile : MyDisposable, ILog
    {
        string m_filename;
        StreamWriter m_file;

        /// <summary>
        /// With the default of long.MaxValue the file is never cut unless a smaller limit is set.
        /// </summary>
        long m_maxFileSize = long.MaxValue;

        public LogFile(string path, string filenameStart)
        {
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            string sfile = Path.Combine(path, filenameStart);

			// Example: path "logs" and filenameStart "app" give "logs\app0.txt", "logs\app1.txt"
			// and so on; if app0.txt exists but cannot be opened, app1.txt is tried next.
			for(int i = 0; i < 100; i++)
			{
				string name = sfile + i + ".txt";

				if (OpenFile(name))
				{
					m_filename = name;
					break;
				}

				// A failed open of a name that does not exist ends the search; Filename then stays
				// null and m_file null, so WriteLine writes nothing, which is also the result if
				// all 100 names fail.
				if (!File.Exists(name))
					break;
			}
        }

        /// <summary>
        /// The writer is closed whatever the value of disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this.CloseFile();
        }

        public string Filename
        {
            get { return m_filename; }
        }

        public object SyncRoot
        {
            get { return this; }
        }

        public long MaxFileSize
        {
            get { return m_maxFileSize; }
            set { m_maxFileSize = value; }
        }

        /// <summary>
        /// Any writer already open is closed first; on any exception the method returns false and
        /// leaves m_file null.
        /// </summary>
        bool OpenFile(string filename)
        {
            lock (this.SyncRoot)
            {
                CloseFile();

                try
                {
                    // Append mode keeps existing content and creates the file if it is missing.
                    m_file = new StreamWriter(filename, true);

                    return true;
                }
                catch (Exception e)
                {
                    return false;
                }
            }
        }

        void CloseFile()
        {
            if (m_file != null)
            {
                m_file.Dispose();
                m_file = null;
            }
        }

        void CutLogFile()
        {
            // logfile is assumed to be locked

            lock (this.SyncRoot)
            {
                CloseFile();

                string tmpfilename = m_filename + ".tmp";

                try
                {
                    using (FileStream tmpfile = new FileStream(tmpfilename, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        using (FileStream infile = new FileStream(m_filename, FileMode.OpenOrCreate, FileAccess.Read))
                        {
                            // Keeps about the last half of the limit. Example: MaxFileSize 1000
                            // and length 1200 give pos 700, so roughly the last 500 bytes survive;
                            // a file shorter than 500 bytes starts at 0.
                            long pos = infile.Length - m_maxFileSize / 2;
                            if (pos < 0)
                                pos = 0;

                            infile.Position = pos;

                            using (StreamReader sr = new StreamReader(infile, Encoding.UTF8))
                            {
                                // Drops the partial line at pos so the kept text starts on a line
                                // boundary; when pos is 0 this drops the whole first line.
                                sr.ReadLine(); // read until EOL

                                using (StreamWriter sw = new StreamWriter(tmpfile))
                                {
                                    string line = sr.ReadLine();
                                    while (line != null)
                                    {
                                        sw.WriteLine(line);
                                        line = sr.ReadLine();
                                    }
                                }
                            }
                        }

                        File.Delete(m_filename);
                        File.Move(tmpfilename, m_filename);
                    }
                }
                catch (Exception e)
                {
                    // The temporary file is removed after any failure, whether or not the original
                    // was already replaced.
                    if (File.Exists(tmpfilename))
                    {
                        try
                        {
                            File.Delete(tmpfilename);
                        }
                        catch
                        {
                        }
                    }

                    // just ignore error
                }

                // Reopens even after a failed cut; if this fails m_file stays null, which
                // WriteLine checks right after the cut.
                OpenFile(m_filename);
            }
        }
        #region ILog Members

        public void WriteLine(string s)
        {
            this.WriteLine(LogType.None, s);
        }

        public void WriteLine(LogType logType, string s)
        {
            lock (this.SyncRoot)
            {
                if (m_file != null)
                {
                    // The check runs before writing, so the file can exceed the limit by up to one
                    // line before it is cut.
                    if (m_file.BaseStream.Length > m_maxFileSize)
                    {
                        this.CutLogFile();

                        if(m_file == null)
                            return;
                    }

                    // Each line is the local time in the current culture's default format, a tab,
                    // then the text from LogItem.ToString.
                    m_file.Write(DateTime.Now.ToString());
                    m_file.Write("\t");
                    m_file.WriteLine(LogItem.ToString(logType, s));

                    // Flushing every line puts each entry on disk right away.
                    m_file.Flush();
                }
            }
        }

        #endregion
    }
}
