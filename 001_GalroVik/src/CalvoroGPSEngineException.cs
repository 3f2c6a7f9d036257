using System;

namespace GalroVik
{
    public class CalvoroGPSEngineException : Exception
    {
        public CalvoroGPSEngineException(string message) : base(message) { }

        /// <summary>
        /// Keeps the failing call's exception as InnerException for callers.
        /// </summary>
        public CalvoroGPSEngineException(string message, Exception exception) : base(message, exception) { }
    }
}
