/*
 * A process-wide text log with a single instance. AddString formats a line and writes it to the
 * file at path, guarded by a static mutex. faleExist decides whether that file is recreated or
 * appended to. Initialize must run before Instance returns anything but null. Once a write finds
 * the file at 2,000,000 bytes or more, the next write starts a fresh file; ClearLogFile forces the
 * same.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Threading;
using NorvaLor;

namespace RallaLix.Model.utils
{
    public class LogFile
    {
        /// <summary>
        /// Static, so every caller in the process shares it. Every method waits up to 3000 ms for
        /// it.
        /// </summary>
        private static Mutex mut = new Mutex();
        
        private static LogFile instance = null;
        private FileStream fstr;
        private bool faleExist = false;
        private string path = String.Empty;

        protected LogFile(string logfile)
        {
            path = logfile;
        }

        public static void Initialize(string logfile)
        {
            // Later calls keep the first path and ignore their argument.
            if (instance == null)
            {
                instance = new LogFile(logfile);
            }
        }

        public static LogFile Instance
        {
            get { return instance; }
        }

        public bool AddString(string text, params string[] args)
        {
            try
            {
                mut.WaitOne(3000, false);
                bool status = true;

                StringBuilder sb = new StringBuilder();

                // false means this write truncates the file with FileMode.Create; true means it
                // appends.
                if (faleExist == false)
                {
                    try
                    {
                        fstr = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
                    }
                    catch (Exception)
                    {
                        status = false;
                    }
                }

                if (faleExist == true)
                {
                    try
                    {
                        fstr = new FileStream(path, FileMode.Append, FileAccess.Write);
                    }
                    catch (Exception)
                    {
                        status = false;
                    }
                }
                // Uses composite formatting: a placeholder index beyond the number of args throws,
                // and the outer catch then returns false.
                sb.Append(String.Format(text, args));
                // The size is read before this line is written, so the limit is checked against
                // the previous size.
                long length = fstr.Length;
                try
                {
                    using (StreamWriter sw = new StreamWriter(fstr))
                    {
                        sw.WriteLine(sb.ToString());
                    }
                    fstr.Close();
                }
                catch (Exception)
                {
                    status = false;
                }

                // Example: a file of 2,000,100 bytes still gets this line appended, and the
                // following AddString recreates it empty.
                if (length >= 2000000)
                {
                    faleExist = false;
                }
                else
                {
                    faleExist = true;
                }

                return status;
            }
            catch
            {
                return false;
            }
            finally
            {
                mut.ReleaseMutex();
            }
        }

        public ArrayList GetStringList()
        {
            mut.WaitOne(3000, false);
            ArrayList list = new ArrayList();

            string line = String.Empty;
            try
            {
                // When the file is marked for recreation, nothing is read and the list comes back
                // empty.
                if (faleExist == true)
                {
                    fstr = new FileStream(path, FileMode.Open, FileAccess.ReadWrite);

                    using (StreamReader sr = new StreamReader(fstr))
                    {
                        while ((line = sr.ReadLine()) != null)
                        {
                            list.Add(line);
                        }
                    }
                    fstr.Close();
                }
            }
            catch (Exception)
            {
                // On a read failure the caller gets an empty list, not a partial one.
                list.Clear();
            }
            
            mut.ReleaseMutex();
            return list;
        }

        public void ClearLogFile()
        {
            mut.WaitOne(3000, false);
            // Nothing is deleted here. The file is truncated on the next AddString, and
            // GetStringList returns nothing until then.
            faleExist = false;
            mut.ReleaseMutex();
        }

    }
}
