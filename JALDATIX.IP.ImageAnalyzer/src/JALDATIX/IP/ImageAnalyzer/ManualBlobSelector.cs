/*
 * Measures user-drawn blobs against one input picture. The constructor converts the bitmap once
 * and derives a shade-corrected gray image from its blue channel. BlobSelection then turns each
 * supplied curve into a contour and has a BlobMeasurer compute its shape metrics and sample
 * colours from both stored images. Both images live until Dispose releases them, so BlobSelection
 * has to be called before Dispose.
 */
namespace JALDATIX.IP.ImageAnalyzer
{
    using Emgu.CV;
    using Emgu.CV.Structure;
    using Emgu.CV.Util;
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// Blob判定用クラス
    /// </summary>
    public class ManualBlobSelector : IDisposable
    {
        /// <summary>
        /// 入力画像
        /// </summary>
        private Image<Bgr, byte> orgImage;

        /// <summary>
        /// 明度補正後のグレー画像
        /// </summary>
        private Image<Gray, byte> grayImage;

        /// <summary>
        /// Initializes a new instance of the ManualBlobSelector class
        /// Blob判定用クラスのコンストラクタ
        /// </summary>
        /// <param name="bmpInput">入力画像</param>
        public ManualBlobSelector(Bitmap bmpInput)
        {
            // GDIをEmguCVに変換
            this.orgImage = bmpInput.ToImage<Bgr, byte>();

            //  明度補正
            this.grayImage = Util.ShadeCorrection(this.orgImage, Common.ColorChannel.Blue, 100, 128, 2);
        }

        /// <summary>
        /// リソースの解放
        /// </summary>
        public void Dispose()
        {
            // The null-conditional calls, together with the nulling below, make a second Dispose
            // call do nothing.
            this.orgImage?.Dispose();
            this.grayImage?.Dispose();

            this.orgImage = null;
            this.grayImage = null;
        }

        /// <summary>
        /// リストを画像解析した結果をリストに格納して、返す
        /// </summary>
        /// <param name="curveList">曲線リスト</param>
        /// <param name="blobList">Blobリスト</param>
        public void BlobSelection(Point[][] curveList, out List<Blob> blobList)
        {
            blobList = new List<Blob>();

            // Each element of curveList becomes one contour, so an empty array gives zero
            // iterations and an empty blobList.
            VectorOfVectorOfPoint contours = new VectorOfVectorOfPoint(curveList);

            // カーブの数だけ、分析処理を行い、Blobリストに格納します。
            for (int cnt = 0; cnt < contours.Size; cnt++)
            {
                // BlobMeasurer型のblobAlzクラスを生成する。
                ImageMetrics.BlobMeasurer measurer = new ImageMetrics.BlobMeasurer(contours[cnt]);

                // 中心などを計算します。
                measurer.ComputeShapeMetrics();

                // Runs after ComputeShapeMetrics, in the same order for every contour, and reads
                // both images kept since construction.
                measurer.ExtractBlobColors(this.orgImage, this.grayImage);

                // ヒストリー値などを取得してリストに格納します。
                blobList.Add(measurer.GetCurrentBlob());
            }

            contours.Dispose();
        }
    }
}
