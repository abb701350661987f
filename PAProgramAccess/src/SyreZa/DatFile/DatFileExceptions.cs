using System;

namespace SyreZa.DatFile
{
    /// <summary>
    /// The DAT file to validate does not exist.
    /// </summary>
    public class DatFileNotFoundException : Exception
    {
        public DatFileNotFoundException(string message) : base(message) { }
    }

    /// <summary>
    /// The DAT file is not well-formed XML or does not match its schema.
    /// </summary>
    public class DatFileValidationFailedException : Exception
    {
        public DatFileValidationFailedException(string message) : base(message) { }
    }

    /// <summary>
    /// The schema file does not exist.
    /// </summary>
    public class XsdFileNotFoundException : Exception
    {
        public XsdFileNotFoundException(string message) : base(message) { }
    }

    /// <summary>
    /// The schema file is not well-formed XML.
    /// </summary>
    public class XsdFileInvalidException : Exception
    {
        public XsdFileInvalidException(string message) : base(message) { }
    }
}
