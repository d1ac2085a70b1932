/*
 * Trains a kernel support vector machine on labeled blobs and then labels other blobs with it. A
 * selector supplied by the caller turns each Blob into a numeric feature vector for both steps, so
 * Learn must run before Classify and both must see vectors of the same length. Training targets
 * come from each Blob's Label, and classification writes its results back into that same property.
 */
using System;
using System.Collections.Generic;
using AForge;
using Accord.Statistics.Kernels;
using Accord.MachineLearning.VectorMachines;
using Accord.MachineLearning.VectorMachines.Learning;
using Accord.Math;

namespace ImageAnalyzer
{
    public class Classifier
    {
        private KernelSupportVectorMachine svm;
        private Func<Blob, double[]> selector;

        public Classifier(Func<Blob, double[]> selector)
        {
            this.selector = selector;
        }

        /// <summary>
        /// The vector length comes from applying the selector to a freshly constructed Blob with
        /// default values, so the selector must not fail on null or empty properties and must
        /// return the same length for every blob. Returns the value from the optimization run, or
        /// -1 when it does not converge.
        /// </summary>
        public double Learn(List<Blob> blobList)
        {
            // Get the input vector dimensions
            int inputVectorLength = selector(new Blob()).Length;

            double[][] input = CreateInputArray(blobList);
            int[] output = CreateOutputArray(blobList);

            // Now we will create the Support Vector Machine for this kernel.
            DoubleRange range;
            // The Gaussian kernel's sigma is estimated from the training vectors themselves, so
            // retraining on a different list can change the kernel width.
            IKernel kernel = new Gaussian(Gaussian.Estimate(input, input.Length, out range).Sigma);
            svm = new KernelSupportVectorMachine(kernel, inputVectorLength);

            // Finally we can create our learning algorithm
            var smo = new SequentialMinimalOptimization(svm, input, output)
            {
                Complexity = 1,          // Complexity (cost) parameter C.
                Tolerance = 0.001,       // Convergence Tolerance.
                PositiveWeight = 1,      // Positive Class Weight.
                NegativeWeight = 1       // Negative Class Weight.
            };

            // .. and thus start the learning algorithm:
            try
            {
                return smo.Run();
            }
            catch(Accord.ConvergenceException)
            {
                // svm has already been assigned when this fires, so a later Classify call runs
                // with the unconverged machine instead of throwing.
                return -1;
            }
        }

        public int[] Classify(List<Blob> blobList)
        {
            if (svm == null)
                throw new Exception("SVM not trained");

            int count = blobList.Count;

            double[][] inputs = CreateInputArray(blobList);
            int[] output = new int[count];

            for (int i = 0; i < count; i++)
            {
                // Sign maps the decision value to 1, -1 or 0. A value of exactly 0 gives Unknown
                // on the blob and a 0 in the returned array.
                int lbl = Math.Sign(svm.Compute(inputs[i]));
                if (lbl == 1)
                {
                    blobList[i].Label = Classification.Positive;
                }
                else if (lbl == -1)
                {
                    blobList[i].Label = Classification.Negative;
                }
                else
                {
                    blobList[i].Label = Classification.Unknown;
                }

                output[i] = lbl;
            }

            return output;
        }

        private double[][] CreateInputArray(List<Blob> blobList)
        {
            int count = blobList.Count;
            double[][] input = new double[count][];
            for (int i = 0; i < count; ++i)
            {
                var item = blobList[i];
                input[i] = selector(item);
            }

            return input;
        }

        /// <summary>
        /// Every blob must be labeled Positive (+1) or Negative (-1). Any other label throws on the
        /// first such blob, so a training list has to be fully labeled.
        /// </summary>
        public static int[] CreateOutputArray(List<Blob> list)
        {
            // calc output: should be -1 or +1
            int count = list.Count;
            int[] output = new int[count];

            for (int i = 0; i < count; ++i)
            {
                Blob b = list[i];

                if (b.Label == Classification.Positive)
                {
                    output[i] = 1;
                }
                else if (b.Label == Classification.Negative)
                {
                    output[i] = -1;
                }
                else
                {
                    throw new ArgumentException("unclassified");
                }
            }

            return output;
        }
    }
}
