// STAND-IN for the wrapper of the desktop notification service, which can't be had here. It
// gives a notification a new identity when the caller's is 0, so that later notifications with
// the same identity replace it, and writes each notification to the console.
using System;
using System.Threading;

namespace SyreZa
{
    public class CaslWrapper
    {
        private static readonly CaslWrapper instance_ = new CaslWrapper();
        private static int lastIdentity_ = 0;

        public static CaslWrapper instance()
        {
            return instance_;
        }

        public void SendDesktopNotification(ref uint identity, string title, string text, string iconFile, string appPath)
        {
            if (identity == 0)
            {
                identity = (uint)Interlocked.Increment(ref lastIdentity_);
            }
            Console.WriteLine("Desktop notification {0} from {1}: {2} [{3}]\n{4}", identity, appPath, title, iconFile, text);
        }
    }
}
