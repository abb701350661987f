namespace SyreZa
{
    /// <summary>
    /// The event ids that the Logger writes, each with the message that heads its entry.
    /// </summary>
    public static class LoggerIds
    {
        public enum EventId
        {
            ErrorGeneral        = 1000,
            ErrorSyreZaGeneral  = 1001
        }

        public static string GetMessage(EventId id)
        {
            switch (id)
            {
                case EventId.ErrorGeneral:
                    return "A general error occurred.";
                case EventId.ErrorSyreZaGeneral:
                    return "A general error occurred in the shared library.";
                default:
                    return "Unknown event " + (int)id + ".";
            }
        }
    }
}
