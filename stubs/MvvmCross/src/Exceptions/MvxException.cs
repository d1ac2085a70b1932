// Stand-in for MvvmCross (core): the framework's exception types.
using System;

namespace MvvmCross.Exceptions
{
    public class MvxException : Exception
    {
        public MvxException() { }
        public MvxException(string message) : base(message) { }
        public MvxException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>Thrown by the IoC container when a type cannot be resolved or constructed.</summary>
    public class MvxIoCResolveException : MvxException
    {
        public MvxIoCResolveException(string message) : base(message) { }
        public MvxIoCResolveException(string message, Exception innerException) : base(message, innerException) { }
    }
}
