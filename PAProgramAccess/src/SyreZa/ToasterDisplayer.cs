using System.Collections.Generic;
using System.Linq;

namespace SyreZa
{
    /// <summary>
    /// Shows lines of text as one desktop notification, which replaces the one shown before.
    /// </summary>
    public class ToasterDisplayer
    {
        public interface IToasterLogic
        {
            void SendDesktopNotification(ref uint identity, string title, string text, string iconFile);
            string Image { get; }
            bool ShouldDisplay();
        }

        private string _title;
        private IToasterLogic _logic;
        private uint _maxMessages;
        /// <summary>
        /// Given to every notification, so that each one replaces the last.
        /// </summary>
        private uint _identity = 0;

        public ToasterDisplayer(string title, IToasterLogic logic, uint maxMessages)
        {
            _title = title;
            _logic = logic;
            _maxMessages = maxMessages;
        }

        /// <summary>
        /// Empty lines are left out; nothing is sent when no line is left or the logic says not
        /// to display.
        /// </summary>
        public void DisplayMessages(List<string> messages)
        {
            List<string> lines = messages.Where(message => !string.IsNullOrEmpty(message)).Take((int)_maxMessages).ToList();
            if (lines.Count == 0 || !_logic.ShouldDisplay())
            {
                return;
            }
            _logic.SendDesktopNotification(ref _identity, _title, string.Join("\r\n", lines), _logic.Image);
        }
    }
}
