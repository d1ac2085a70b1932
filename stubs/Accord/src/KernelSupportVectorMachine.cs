// Stand-in for Accord.NET: the binary kernel support vector machine.
using System;
using Accord.Statistics.Kernels;

namespace Accord.MachineLearning.VectorMachines
{
    /// <summary>
    /// Decision function f(x) = sum_i Weights[i] * k(SupportVectors[i], x) + Threshold, where each
    /// weight is alpha_i * y_i; the sign of f gives the class (+1 / -1). Untrained, f is 0.
    /// </summary>
    public class KernelSupportVectorMachine
    {
        public KernelSupportVectorMachine(IKernel kernel, int inputs)
        {
            if (inputs < 1)
                throw new ArgumentOutOfRangeException(nameof(inputs));
            Kernel = kernel ?? throw new ArgumentNullException(nameof(kernel));
            Inputs = inputs;
        }

        internal IKernel Kernel { get; }
        internal int Inputs { get; }
        internal double[][] SupportVectors { get; set; } = new double[0][];
        internal double[] Weights { get; set; } = new double[0];
        internal double Threshold { get; set; }

        /// <summary>Returns the decision value f(input).</summary>
        public double Compute(double[] input)
        {
            if (input.Length != Inputs)
                throw new ArgumentException("Expected " + Inputs + " inputs.", nameof(input));
            double sum = Threshold;
            for (int i = 0; i < SupportVectors.Length; i++)
                sum += Weights[i] * Kernel.Function(SupportVectors[i], input);
            return sum;
        }
    }
}
