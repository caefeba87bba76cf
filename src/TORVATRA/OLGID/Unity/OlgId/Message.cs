/*
 * Defines the shapes of JSON replies from the native plugin. Every reply type except the OAuth
 * consumer carries a subjectId, which AndroidPlugin matches against its pending subjects.
 * ResultMessage and its OLG ID subclass report the outcome through resultKind, while the
 * OpenSocial and payment replies each use their own kind field.
 */
namespace TORVATRA.OLGID.Unity.OlgId {

    public class ResultMessage
    {
        public string subjectId;
        public ResultKind resultKind;

        public string errorCode;
        public string errorMessage;

        public ErrorTag internalErrorTag;
    }

    public class GetOlgIdResultMessage : ResultMessage
    {
        public string olgId;

        public int callbackStatusCode;
        public string callbackResponseBody;
    }

    public class OAuthConsumerMessage
    {
        public string token;
        public string tokenSecret;
        public string consumerKey;
        public string consumerSecret;
    }

    public class OpenSocialApiResultMessage
    {
        public string subjectId;
        public ResultKind kind;

        public int httpStatusCode;
        public string resultJson;
        public string errorResponseBody;
    }

    public class PaymentCallbackResult
    {
        public string subjectId;
        public PaymentDialogResult kind;
        public string paymentId;

        public PaymentDialogErrorKind errorKind;
    }
}
