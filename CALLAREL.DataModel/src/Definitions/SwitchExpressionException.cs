namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Thrown when a switch expression matches none of its arms (net48 has no such type).
    /// </summary>
    internal sealed class SwitchExpressionException : InvalidOperationException
    {
        public SwitchExpressionException(object unmatchedValue)
            : base($"The switch expression matched no arm for the value '{unmatchedValue}'.")
        {
            UnmatchedValue = unmatchedValue;
        }

        public object UnmatchedValue { get; }
    }
}
