// Stand-in for Accord.NET: Platt's sequential minimal optimisation for training a kernel SVM.
using System;
using System.Collections.Generic;

namespace Accord.MachineLearning.VectorMachines.Learning
{
    /// <summary>
    /// Trains a <see cref="KernelSupportVectorMachine"/> on inputs labelled +1 / -1 with Platt's
    /// SMO: pairs of Lagrange multipliers are optimised analytically until every multiplier meets
    /// the KKT conditions within <see cref="Tolerance"/>. The box bound of sample i is
    /// Complexity * PositiveWeight for +1 samples and Complexity * NegativeWeight for -1 samples.
    /// </summary>
    public class SequentialMinimalOptimization
    {
        /// <summary>Outer passes (full or over the non-bound multipliers) allowed before giving up.</summary>
        private const int MaxPasses = 10000;
        /// <summary>Smallest relative change of a multiplier that counts as progress (Platt's eps).</summary>
        private const double Epsilon = 1e-3;

        private readonly KernelSupportVectorMachine machine;
        private readonly double[][] inputs;
        private readonly int[] outputs;
        private readonly Random random = new Random(0);
        private double[] alpha, errors, cost;
        private double bias;

        public SequentialMinimalOptimization(KernelSupportVectorMachine machine, double[][] inputs, int[] outputs)
        {
            this.machine = machine ?? throw new ArgumentNullException(nameof(machine));
            this.inputs = inputs ?? throw new ArgumentNullException(nameof(inputs));
            this.outputs = outputs ?? throw new ArgumentNullException(nameof(outputs));
            if (inputs.Length != outputs.Length)
                throw new ArgumentException("There must be one output per input.", nameof(outputs));
            foreach (double[] x in inputs)
                if (x.Length != machine.Inputs)
                    throw new ArgumentException("Every input must have " + machine.Inputs + " values.", nameof(inputs));
            foreach (int y in outputs)
                if (y != 1 && y != -1)
                    throw new ArgumentException("Outputs must be +1 or -1.", nameof(outputs));
        }

        /// <summary>The cost C of misclassification (upper bound of the multipliers).</summary>
        public double Complexity { get; set; } = 1;
        /// <summary>How far a multiplier may violate the KKT conditions at convergence.</summary>
        public double Tolerance { get; set; } = 1e-3;
        /// <summary>Factor on Complexity for the +1 samples.</summary>
        public double PositiveWeight { get; set; } = 1;
        /// <summary>Factor on Complexity for the -1 samples.</summary>
        public double NegativeWeight { get; set; } = 1;

        /// <summary>
        /// Trains the machine and returns the training error: the fraction of the training inputs
        /// whose decision value does not have the sign of their label. Throws
        /// <see cref="ConvergenceException"/> if the KKT conditions are still violated after
        /// <see cref="MaxPasses"/> passes.
        /// </summary>
        public double Run()
        {
            int n = inputs.Length;
            alpha = new double[n];
            errors = new double[n];
            cost = new double[n];
            bias = 0;
            for (int i = 0; i < n; i++)
            {
                errors[i] = -outputs[i];   // f(x_i) = 0 while all multipliers are 0
                cost[i] = Complexity * (outputs[i] > 0 ? PositiveWeight : NegativeWeight);
            }

            bool examineAll = true;
            int changed = 0, passes = 0;
            while (changed > 0 || examineAll)
            {
                if (++passes > MaxPasses)
                    throw new ConvergenceException("SMO did not converge within " + MaxPasses + " passes.");
                changed = 0;
                for (int i = 0; i < n; i++)
                    if (examineAll || IsNonBound(i))
                        changed += ExamineExample(i) ? 1 : 0;
                if (examineAll)
                    examineAll = false;
                else if (changed == 0)
                    examineAll = true;
            }

            // With a single class no pair can move, so every multiplier stays 0 and the threshold
            // alone must give that class.
            if (n > 0 && Array.TrueForAll(outputs, y => y == outputs[0]))
                bias = outputs[0];

            var vectors = new List<double[]>();
            var weights = new List<double>();
            for (int i = 0; i < n; i++)
            {
                if (alpha[i] > 0)
                {
                    vectors.Add(inputs[i]);
                    weights.Add(alpha[i] * outputs[i]);
                }
            }
            machine.SupportVectors = vectors.ToArray();
            machine.Weights = weights.ToArray();
            machine.Threshold = bias;

            int wrong = 0;
            for (int i = 0; i < n; i++)
                if (System.Math.Sign(machine.Compute(inputs[i])) != outputs[i])
                    wrong++;
            return n == 0 ? 0 : (double)wrong / n;
        }

        private bool IsNonBound(int i) => alpha[i] > 0 && alpha[i] < cost[i];

        /// <summary>If sample i2 violates the KKT conditions, looks for a partner to optimise it with.</summary>
        private bool ExamineExample(int i2)
        {
            double r2 = errors[i2] * outputs[i2];
            if (!((r2 < -Tolerance && alpha[i2] < cost[i2]) || (r2 > Tolerance && alpha[i2] > 0)))
                return false;

            // First choice: the non-bound partner with the largest step |E1 - E2|.
            int best = -1;
            double largest = -1;
            for (int i = 0; i < alpha.Length; i++)
            {
                if (!IsNonBound(i))
                    continue;
                double step = System.Math.Abs(errors[i] - errors[i2]);
                if (step > largest)
                {
                    largest = step;
                    best = i;
                }
            }
            if (best >= 0 && TakeStep(best, i2))
                return true;

            // Then every non-bound partner, then every partner, each from a random start.
            int n = alpha.Length, start = random.Next(n);
            for (int k = 0; k < n; k++)
            {
                int i1 = (start + k) % n;
                if (IsNonBound(i1) && TakeStep(i1, i2))
                    return true;
            }
            start = random.Next(n);
            for (int k = 0; k < n; k++)
                if (TakeStep((start + k) % n, i2))
                    return true;
            return false;
        }

        /// <summary>Jointly optimises multipliers i1 and i2; returns whether they moved.</summary>
        private bool TakeStep(int i1, int i2)
        {
            if (i1 == i2)
                return false;
            double a1Old = alpha[i1], a2Old = alpha[i2], c1 = cost[i1], c2 = cost[i2];
            int y1 = outputs[i1], y2 = outputs[i2], s = y1 * y2;
            double e1 = errors[i1], e2 = errors[i2];

            // The pair stays on the line y1 a1 + y2 a2 = const inside the box [0, c1] x [0, c2].
            double low, high;
            if (s < 0)
            {
                low = System.Math.Max(0, a2Old - a1Old);
                high = System.Math.Min(c2, c1 + a2Old - a1Old);
            }
            else
            {
                low = System.Math.Max(0, a1Old + a2Old - c1);
                high = System.Math.Min(c2, a1Old + a2Old);
            }
            if (low >= high)
                return false;

            Func<double[], double[], double> k = machine.Kernel.Function;
            double k11 = k(inputs[i1], inputs[i1]), k12 = k(inputs[i1], inputs[i2]), k22 = k(inputs[i2], inputs[i2]);
            double eta = k11 + k22 - 2 * k12;

            double a2;
            if (eta > 0)
            {
                a2 = a2Old + y2 * (e1 - e2) / eta;
                a2 = System.Math.Min(high, System.Math.Max(low, a2));
            }
            else
            {
                // Degenerate curvature: take the end of the segment with the lower objective.
                double f1 = y1 * (e1 - bias) - a1Old * k11 - s * a2Old * k12;
                double f2 = y2 * (e2 - bias) - s * a1Old * k12 - a2Old * k22;
                double objectiveLow = Objective(low, a1Old + s * (a2Old - low), f1, f2, k11, k12, k22, s);
                double objectiveHigh = Objective(high, a1Old + s * (a2Old - high), f1, f2, k11, k12, k22, s);
                if (objectiveLow < objectiveHigh - Epsilon)
                    a2 = low;
                else if (objectiveLow > objectiveHigh + Epsilon)
                    a2 = high;
                else
                    a2 = a2Old;
            }
            a2 = Snap(a2, c2);
            if (System.Math.Abs(a2 - a2Old) < Epsilon * (a2 + a2Old + Epsilon))
                return false;
            double a1 = Snap(a1Old + s * (a2Old - a2), c1);

            // New threshold: the one that zeroes the error of a non-bound multiplier, else the mean.
            double d1 = y1 * (a1 - a1Old), d2 = y2 * (a2 - a2Old);
            double b1 = bias - e1 - d1 * k11 - d2 * k12;
            double b2 = bias - e2 - d1 * k12 - d2 * k22;
            double newBias = a1 > 0 && a1 < c1 ? b1 : a2 > 0 && a2 < c2 ? b2 : (b1 + b2) / 2;

            for (int j = 0; j < errors.Length; j++)
                errors[j] += d1 * k(inputs[i1], inputs[j]) + d2 * k(inputs[i2], inputs[j]) + newBias - bias;
            alpha[i1] = a1;
            alpha[i2] = a2;
            bias = newBias;
            return true;
        }

        /// <summary>The dual objective (to minimise) along the pair's line, up to a constant.</summary>
        private static double Objective(double a2, double a1, double f1, double f2, double k11, double k12, double k22, int s)
            => a1 * f1 + a2 * f2 + 0.5 * a1 * a1 * k11 + 0.5 * a2 * a2 * k22 + s * a2 * a1 * k12;

        /// <summary>Removes rounding noise at the box edges so bound multipliers are exactly 0 or c.</summary>
        private static double Snap(double a, double c)
        {
            double margin = 1e-12 * c;
            return a < margin ? 0 : a > c - margin ? c : a;
        }
    }
}
