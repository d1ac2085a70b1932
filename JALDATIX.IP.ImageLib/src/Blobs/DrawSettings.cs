using System;
using System.Drawing;

namespace JALDATIX.IP.ImageLib.Blobs
{
  /// <summary>
  /// Options for LabelImage.DrawBlobs; each flag switches one layer, drawn in this order: fills,
  /// chain-code boundary, brute-force boundary, axis-aligned boxes, rotated boxes.
  /// </summary>
  public class DrawSettings
  {
    /// <summary>
    /// flag do draw blobs
    /// </summary>
    public bool fillBlobs;

    /// <summary>
    /// blob(i)-> color; where i = index of blob
    /// </summary>
    public Func<int, int, Color> fillColors;

    /// <summary>
    /// flag draw axes-aligned-bounding-boxes 
    /// </summary>
    public bool drawAxesAlignedBoundingBoxes;

    /// <summary>
    /// color for axes-aligned-bounding-boxes
    /// </summary>
    public Color aabColor;

    /// <summary>
    /// flag draw boundary by chain-code
    /// </summary>
    public bool drawBoundaryChainCode;

    /// <summary>
    /// color for boundary chain-code
    /// </summary>
    public Color boundaryChainCodeColor;

    /// <summary>
    /// flag draw boundary by brute-force test
    /// </summary>
    public bool drawBoundaryBruteForce;

    /// <summary>
    /// color for boundary brute-force
    /// </summary>
    public Color boundaryBruteForceColor;

    /// <summary>
    /// flag draw min-bounding-boxes
    /// </summary>
    public bool drawMinBoundingBoxes;

    /// <summary>
    /// color for min-bounding-boxes
    /// </summary>
    public Color minBoundingBoxesColor;
  }
}
