/*
 * Device-specific exception type with the three usual constructors, each passing its arguments
 * straight to Exception.
 */
using Serilog;

namespace GARTALIN.Core
{
    [Serializable]
    internal class MZDeviceException : Exception
    {
        public MZDeviceException()
        {
        }

        public MZDeviceException(string? message) : base(message)
        {
        }

        public MZDeviceException(string? message, Exception? innerException) : base(message, innerException)
        {
        }
    }
}
