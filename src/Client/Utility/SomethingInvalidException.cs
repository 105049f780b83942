/*
 * Exception that can carry an inner exception or an integer, exposed read-only as CustomData,
 * which stays 0 unless the integer constructor is used.
 */
using System;

namespace jSLCore.Client.Utility
{
    public class SomethingInvalidException : Exception
    {
        private readonly int _customData;

        public SomethingInvalidException(Exception innerException) : base(string.Empty, innerException)
        {
        }

        public SomethingInvalidException()
        {

        }

        public SomethingInvalidException(int customData)
        {
            _customData = customData;
        }

        public int CustomData { get { return _customData; } }
    }
}
