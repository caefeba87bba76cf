using System;

namespace TORVATRA.OLGID.Unity.OlgId
{
    /// <summary>
    /// A failed answer of the native plugin (ExceptionFactory), carrying its errorMessage. The
    /// subclasses tell the cause by their type.
    /// </summary>
    public class OlgIdException : Exception
    {
        internal OlgIdException(ResultMessage message)
            : base(message.errorMessage)
        {
        }
    }

    /// <summary>
    /// The user cancelled the native dialog.
    /// </summary>
    public class OlgIdCancelledException : OlgIdException
    {
        internal OlgIdCancelledException(ResultMessage message)
            : base(message)
        {
        }
    }
}
