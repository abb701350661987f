using System;
using System.Diagnostics;
using System.IO;

namespace SyreZa
{
    /// <summary>
    /// Opens the program's help file, which lies in the program's folder; a topic is the id of
    /// a section in it.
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
                Process.Start(new Uri(path).AbsoluteUri + (topicId == null ? "" : "#" + topicId));
            }
            catch (System.Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
