/*
 * Holds the outcome of one HTTP call: status, reason, parsed value, raw failure body and any
 * caught exception. Two helpers give the value only when the call succeeded and the value is not
 * null.
 */
using System;
using System.Net;
using System.Net.Http;

namespace SLDWebBlazor.Client.Services
{
    public class RepositoryResponse<T> : IRepositoryResponse<T>
    {
        public T ReturnValue { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public bool IsSuccessStatusCode { get; set; }
        public string ReasonPhrase { get; set; }
        public bool HasValidationErrors { get; set; }
        /// <summary>
        /// Only code in this assembly can set this.
        /// </summary>
        public string FailureContent { get; internal set; }

        public Exception Exception { get; set; }

        public bool TryGetSuccessfulReturnValue(out T retval)
        {
            // retval is assigned even when the method returns false, so a failed string response
            // still exposes its body.
            retval = ReturnValue;
            if (IsSuccessStatusCode && ReturnValue != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public T GetSuccessfulReturnValueOrDefault()
        {
            if (IsSuccessStatusCode && ReturnValue != null)
            {
                return ReturnValue;
            }
            else
            {
                return default;
            }
        }
    }
}
