/*
 * Holds the outcome of an OpenSocial API call, which callers can read but not change outside the
 * class hierarchy. Three internal constructors build it: one for a received response, which works
 * out success from the status code, and two for failures with or without an HTTP status. Callers
 * check Succeed, then read Json on success or Kind and ErrorResponseBody on failure.
 */
using UnityEngine;

namespace TORVATRA.OLGID.Unity.Android.Sdk.Api.OpenSocial
{
    /// <summary>
    /// リレーションドメインAPIからのレスポンス
    /// </summary>
    public class TorvatraOpenSocialResponse
    {
        /// <summary>
        /// Kind falls back to NetworkError, the first member, when a constructor leaves it unset,
        /// as the success constructor does.
        /// </summary>
        public enum ErrorKind
        {
            NetworkError,
            HttpStatusError,
            UnInitializeError,
            InterruptError,
            Unknown
        }

        /// <summary>
        /// 成功
        /// </summary>
        internal TorvatraOpenSocialResponse(int httpStatus, string json)
        {
            // Integer division keeps only the hundreds digit: 200 and 204 give 2 and succeed,
            // while 304 gives 3 and 404 gives 4 and fail, leaving Kind at NetworkError.
            Succeed = httpStatus / 100 == 2;
            HttpStatus = httpStatus;
            Json = json;
        }

        /// <summary>
        /// 失敗
        /// </summary>
        internal TorvatraOpenSocialResponse(int httpStatus, ErrorKind kind, string errorResponseBody)
        {
            Succeed = false;
            HttpStatus = httpStatus;
            Kind = kind;
            ErrorResponseBody = errorResponseBody;
        }

        /// <summary>
        /// 失敗
        /// </summary>
        internal TorvatraOpenSocialResponse(ErrorKind kind)
        {
            // No status is given here, so HttpStatus stays 0 and ErrorResponseBody stays null.
            Succeed = false;
            Kind = kind;
        }

        /// <summary>
        /// 成功したかどうか
        /// trueの場合はJSONを解析したオブジェクトのアクセスすることができる
        /// falseの場合はissueを確認すること。
        /// </summary>
        public bool Succeed { get; protected set; }

        /// <summary>
        /// HTTPステータスコード
        /// 正常な状態で0となる
        /// </summary>
        public int HttpStatus { get; protected set; }

        /// <summary>
        /// JSONのObject
        /// </summary>
        public string Json { get; private set; }

        /// <summary>
        /// エラー種別
        /// </summary>
        public ErrorKind Kind { get; private set; }

        /// <summary>
        ///  レスポンスのエラー本文
        /// </summary>
        public string ErrorResponseBody { get; private set; }
    }
}
