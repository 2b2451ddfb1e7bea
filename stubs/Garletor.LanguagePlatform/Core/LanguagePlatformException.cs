// Stand-in for the language platform's error reporting (Garletor.LanguagePlatform.Core): an error
// code and the exception that carries it.
using System;

namespace Garletor.LanguagePlatform.Core
{
    public enum ErrorCode
    {
        OK,
        ResourceNotFound,
        FieldValueTypeMismatch,
        EmptySourceSegment,
        EmptyTargetSegment,
        NoPermission
    }

    public class LanguagePlatformException : Exception
    {
        public LanguagePlatformException(ErrorCode errorCode)
            : this(errorCode, null)
        {
        }

        public LanguagePlatformException(ErrorCode errorCode, string data)
            : base(data == null ? errorCode.ToString() : errorCode + ": " + data)
        {
            ErrorCode = errorCode;
        }

        public ErrorCode ErrorCode { get; private set; }
    }
}
