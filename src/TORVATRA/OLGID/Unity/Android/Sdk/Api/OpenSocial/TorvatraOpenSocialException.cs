/*
 * Defines the exceptions for OpenSocial API failures. One copies the HTTP status and error body
 * from an OpenSocialApiResultMessage. The four parameterless ones carry no data and tell network,
 * cancel, uninitialized and interrupted outcomes apart only by their type.
 */
using System;

namespace TORVATRA.OLGID.Unity.Android.Sdk.Api.OpenSocial
{
    public class TorvatraOpenSocialException : System.Exception
    {
        /// <summary>
        /// No message is passed to the base Exception, so Message keeps its default text; the
        /// status and body can be read only through the two properties.
        /// </summary>
        public TorvatraOpenSocialException(TORVATRA.OLGID.Unity.OlgId.OpenSocialApiResultMessage message)
        {
            HttpStatus = message.httpStatusCode;
            ErrorResponseMessage = message.errorResponseBody;
        }

        public int HttpStatus { get; private set; }
        public string ErrorResponseMessage { get; private set; }
    }

    public class TorvatraOpenSocialNetworkException : System.Exception
    {
        public TorvatraOpenSocialNetworkException() : base()
        {
        }
    }

    public class TorvatraOpenSocialCancelException : System.Exception
    {
        public TorvatraOpenSocialCancelException() : base()
        {
        }
    }

    public class TorvatraOpenSocialUnInitializedException : System.Exception
    {
        public TorvatraOpenSocialUnInitializedException() : base()
        {
        }
    }

    public class TorvatraOpenSocialInterruptedException : System.Exception
    {
        public TorvatraOpenSocialInterruptedException() : base()
        {
        }
    }
}
