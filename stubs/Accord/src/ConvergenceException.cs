// Stand-in for Accord.NET: the exception thrown when an iterative method does not converge.
using System;

namespace Accord
{
    /// <summary>Thrown when an iterative algorithm stops at its iteration limit without converging.</summary>
    public class ConvergenceException : Exception
    {
        public ConvergenceException(string message) : base(message) { }
    }
}
