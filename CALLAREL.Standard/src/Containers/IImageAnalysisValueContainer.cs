/*
 * Contract for a disposable container that holds an analysis result image.
 */
using System;
using System.Drawing;

namespace CALLAREL.Standard.Containers
{
    public interface IImageAnalysisValueContainer : IDisposable
    {
        Bitmap ResultImage { get; }
    }
}
