/*
 * Carries the outcome of an operation: either an error flag with a message and an optional code,
 * or a string value with no error.
 */
namespace SalonPortal
{
    public class Result
    {
        public Result()
        {
        }

        /// <summary>
        /// This constructor leaves Value null.
        /// </summary>
        public Result(bool isError, string errorMessage, int? errorCode)
        {
            this.IsError = isError;
            this.ErrorMessage = errorMessage;
            this.ErrorCode = errorCode;
            this.Value = null;
        }

        public Result(string value)
        {
            this.IsError = false;
            this.ErrorMessage = null;
            this.ErrorCode = null;
            this.Value = value;
        }

        public bool IsError { get; set; }

        public string ErrorMessage { get; set; }

        public int? ErrorCode { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// Ok is one shared static instance, built with no error, message, code or value.
        /// </summary>
        public static Result Ok = new Result(false, null, null);
    }
}
