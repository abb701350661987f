using System;
using System.Diagnostics;
using System.IO;

namespace SyreZa
{
    /// <summary>
    /// Opens the program's help file, which lies in the program's folder.
    /// </summary>
    public class Help
    {
        public class Exception : System.Exception
        {
            public Exception(string message) : base(message) { }
        }

        private string _helpFile;

        public Help(string helpFile)
        {
            _helpFile = helpFile;
        }

        /// <summary>
        /// Opens the help file, at the topic when one is given; throws Help.Exception when it
        /// cannot.
        /// </summary>
        public void Show(int? topicId)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _helpFile);
            if (!File.Exists(path))
            {
                throw new Exception(path);
            }
            try
            {
                if (topicId == null)
                {
                    Process.Start(path);
                }
                else
                {
                    Process.Start("hh.exe", "-mapid " + topicId + " \"" + path + "\"");
                }
            }
            catch (System.Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
