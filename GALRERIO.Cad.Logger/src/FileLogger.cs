using System;
using System.Text;
using System.IO;

namespace GALRERIO.Cad.Logger
{
    /// <summary>
    /// Can be used to create a Log-File.
    /// </summary>
    public class FileLogger
    {
        #region Fields (2) 

        /// <summary>
        /// Holds timestamped lines not yet written to the file. It is replaced with a new, empty
        /// buffer only after a write succeeds.
        /// </summary>
        private StringBuilder _stringBuider;

        #endregion Fields 

        #region Constructors (3) 

        /// <summary>
        /// Initializes an Instance of Log.
        /// The target file is deleted first if <paramref name="delete"/> is true.
        /// </summary>
        /// <param name="filename"></param>
        public FileLogger(string filename, bool delete)
        {
            this.LineCount = 0;
            this.FileName = filename;
            if (delete)
            {
                DeleteLogFile(this.FileName);
            }
            this._stringBuider = new StringBuilder();
            // The constructor writes "Started" and flushes at once, so the file exists (or is
            // appended to) as soon as the instance is built.
            this.Started();
        }

        /// <summary>
        /// Initializes an Instance of Log.
        /// The target file is deleted when creating this instance.
        /// </summary>
        /// <param name="filename"></param>
        public FileLogger(string filename) : this(filename, true)
        {

        }

        /// <summary>
        /// The finalizer writes whatever lines are still buffered.
        /// </summary>
        ~FileLogger()
        {
            this.FlushLog();
        }

        #endregion Constructors 

        #region Properties (5) 

        public bool HasText
        {
            get
            {
                return this._stringBuider != null && this._stringBuider.Length > 0;
            }
        }

        public string Text
        {
            get
            {
                return _stringBuider.ToString();
            }
        }

        public int LineCount { get; private set; }
        public string FileName { get; private set; }

        #endregion Properties 

        #region Methods (6) 

        // Public Methods (5) 

        public void Started()
        {
            this.AppendLineAndFlush("Started");
        }

        public void Stopped()
        {
            this.AppendLineAndFlush("Stopped");
        }

        public void AppendLine(string line)
        {
            // Lines are written in batches. With the limit of 20, the 21st buffered line triggers
            // the write. Null or empty lines are never counted and never trigger a write.
            if (this.AddLine(line) && this.LineCount > 20)
            {
                this.FlushLog();
            }
        }

        public void AppendLineAndFlush(string line)
        {
            if (this.AddLine(line))
            {
                this.FlushLog();
            }
        }

        /// <summary>
        /// Writes the Content to the File.
        /// 
        /// Pleas use only one Instance of FileLogger per Log-File!
        /// 
        /// Beware that  you have to call FlushLog before killing the instance,
        /// as multiple FileLogger refering to the same log file will 
        /// mess up things!
        /// 
        /// </summary>
        public void FlushLog()
        {
            // Nothing is written when no lines are pending.
            if (this.LineCount > 0)
            {
                bool success = false;
                try
                {
                    File.AppendAllText(this.FileName, _stringBuider.ToString());
                    success = true;
                }
                catch (Exception)
                {

                }
                // Any write exception is swallowed. The buffer and LineCount are then kept, so the
                // same lines are retried on the next flush.
                if (success)
                {
                    this._stringBuider = new StringBuilder();
                    this.LineCount = 0;
                }
            }
        }

        // Private Methods (2) 

        /// <summary>
        /// Deletes a File, if it exists.
        /// </summary>
        /// <param name="filename"></param>
        private static void DeleteLogFile(string filename)
        {
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }
        }

        /// <summary>
        /// Walks the InnerException chain, outermost exception first. A null StackTrace adds no
        /// line, because AddLine skips null or empty text.
        /// </summary>
        private void _LogException(Exception e)
        {
            this.AppendLine(e.Message);
            this.AppendLine(e.StackTrace);

            if (e.InnerException != null)
            {
                _LogException(e.InnerException);
            }
        }

        public void LogException(string m, Exception e)
        {
            this.AppendLine(m);
            _LogException(e);
            this.AppendLineAndFlush("");
        }

        private bool AddLine(string line)
        {
            // Returns false for null or empty text so that callers skip the flush.
            if (String.IsNullOrEmpty(line)) { return false; }
            // The timestamp uses DateTime.Now in the current culture's default format.
            this._stringBuider.AppendLine(DateTime.Now.ToString() + " " + line);
            this.LineCount += 1;
            return true;
        }

        #endregion Methods 


    }
}
