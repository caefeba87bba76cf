/*
 * Defines the environment strings stored in Config and turns failed native replies into
 * exceptions. The ResultMessage overload of ExceptionFactory.Create rejects success, handles
 * Cancelled on its own, and then picks a subclass from internalErrorTag. The OpenSocial overload
 * picks its exception type from kind alone. Apart from their type, the subclasses add only the
 * maintenance message.
 */
using System;

namespace TORVATRA.OLGID.Unity.OlgId
{
    static class Environment
    {
        public static readonly string Production = "prod";
        public static readonly string Staging = "stg";
        public static readonly string Develop = "dev";
    }
        
    static class ExceptionFactory
    {
        public static OlgIdException Create(ResultMessage message)
        {
            // The two overloads treat success differently: this one throws, while the OpenSocial
            // overload returns the InvalidOperationException instead.
            if (message.resultKind == ResultKind.Succeeded)
            {
                throw new InvalidOperationException("message.resultKind must not be Succeeded");
            }

            // Cancelled is checked before internalErrorTag, so a cancelled reply always yields
            // OlgIdCancelledException, whatever tag it carries.
            if (message.resultKind == ResultKind.Cancelled)
            {
                return new OlgIdCancelledException(message);
            }

            switch (message.internalErrorTag)
            {
                case ErrorTag.AlreadyLoggedIn:
                    return new AlreadyLoggedInException(message);

                case ErrorTag.ProfileNotRegistered:
                    return new ProfileNotRegisteredException(message);

                case ErrorTag.RefreshTokenExpired:
                    return new RefreshTokenExpiredException(message);

                case ErrorTag.Maintenance:
                    return new PlatformMaintenanceException(message);

                // Any other tag falls back to the base OlgIdException, which receives the whole
                // message.
                default:
                    return new OlgIdException(message);
            }
        }

        public static Exception Create(OpenSocialApiResultMessage message)
        {
            if (message.kind == ResultKind.Succeeded)
            {
                return new InvalidOperationException("message.resultKind must not be Succeeded");
            }

            if (message.kind == ResultKind.Cancelled)
            {
                return new TORVATRA.OLGID.Unity.Android.Sdk.Api.OpenSocial.TorvatraOpenSocialCancelException();
            }

            if (message.kind == ResultKind.NetworkError)
            {
                return new TORVATRA.OLGID.Unity.Android.Sdk.Api.OpenSocial.TorvatraOpenSocialNetworkException();
            }

            if (message.kind == ResultKind.Uninitialize)
            {
                return new TORVATRA.OLGID.Unity.Android.Sdk.Api.OpenSocial.TorvatraOpenSocialUnInitializedException();
            }

            if (message.kind == ResultKind.Interrupt)
            {
                return new TORVATRA.OLGID.Unity.Android.Sdk.Api.OpenSocial.TorvatraOpenSocialInterruptedException();
            }

            // Any kind not tested above falls through to the general OpenSocial exception, which
            // receives the message.
            return new TORVATRA.OLGID.Unity.Android.Sdk.Api.OpenSocial.TorvatraOpenSocialException(message);
        }
    }

    class AlreadyLoggedInException : OlgIdException
    {
        internal AlreadyLoggedInException(ResultMessage message)
            : base(message)
        {
        }
    }

    class ProfileNotRegisteredException : OlgIdException
    {
        internal ProfileNotRegisteredException(ResultMessage message)
            : base(message)
        {
        }
    }

    class RefreshTokenExpiredException : OlgIdException
    {
        internal RefreshTokenExpiredException(ResultMessage message)
            : base(message)
        {
        }
    }

    class PlatformMaintenanceException : OlgIdException
    {
        internal PlatformMaintenanceException(ResultMessage message)
             : base(message)
        {
            // Copies errorMessage so callers can show the maintenance text without reading the
            // original message.
            this.MaintenanceMessage = message.errorMessage;
        }

        public string MaintenanceMessage { get; private set; }

    }
}
