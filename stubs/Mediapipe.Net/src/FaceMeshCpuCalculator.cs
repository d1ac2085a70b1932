// Stand-in for Mediapipe.Net (native face mesh): a face mesh calculator that never finds a face, so it raises no result.
using System;
using System.Collections.Generic;
using Mediapipe.Net.Framework.Format;
using Mediapipe.Net.Framework.Protobuf;

namespace Mediapipe.Net.Calculators
{
    public class FaceMeshCpuCalculator : IDisposable
    {
        private bool running;

        // Mediapipe's graph sends no packet when it finds no face; here it never finds one.
        public event EventHandler<List<NormalizedLandmarkList>> OnResult;

        public void Run() => running = true;

        public void Send(ImageFrame frame)
        {
            if (!running) throw new InvalidOperationException("The calculator is not running.");
        }

        public void Dispose() => running = false;
    }
}
