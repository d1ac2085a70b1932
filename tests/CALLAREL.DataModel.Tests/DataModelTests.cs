/*
 * Unit tests cover the data model's interpretation ranges, measure points, settings equality and
 * binary serialization. The Range and Spots helpers build a skin-type range and a forehead spots
 * interpretation. Most tests reuse that interpretation as a placeholder when only the stored
 * values matter. The serialization tests round-trip objects through BinaryFormatter and a
 * MemoryStream, rewinding the stream before reading.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using CALLAREL.DataModel.Serializables.ROI;
using CALLAREL.DataModel.Serializables.Settings;
using Xunit;

namespace CALLAREL.DataModel.Tests
{
    public class DataModelTests
    {
        /// <summary>
        /// The helper wraps the three-argument constructor so that test data reads as minimum,
        /// maximum, identifier.
        /// </summary>
        private static InterpretationValueRange<SkinTypeInterpretationRange> Range(double min, double max, SkinTypeInterpretationRange id) =>
            new InterpretationValueRange<SkinTypeInterpretationRange>(min, max, id);

        /// <summary>
        /// SpotsDistinct, Forehead, SpotsFew and the Low ideal position are fixed here for every
        /// caller; only the ranges vary.
        /// </summary>
        private static MeasurementInterpretationRange Spots(params InterpretationValueRange[] ranges) =>
            new MeasurementInterpretationRange(ranges, SkinTypeInterpretation.SpotsDistinct, PhysicalMeasurePoint.Forehead, SkinTypeInterpretationRange.SpotsFew, IdealInterpretationPosition.Low);

        [Fact]
        public void InterpretationRange_PlacesAValueInItsRange()
        {
            var ranges = new[] { Range(0, 30, SkinTypeInterpretationRange.SpotsFew), Range(30, 60, SkinTypeInterpretationRange.SpotsMedium), Range(60, 100, SkinTypeInterpretationRange.SpotsPronounced) };
            var interpretation = Spots(ranges);

            // 30 is the boundary between the first two ranges. The assertions show that a range
            // includes its minimum but not its maximum, so 30 lands in SpotsMedium, while 29.9
            // still lies within the first range.
            interpretation.SetValue(30);

            Assert.Equal(SkinTypeInterpretationRange.SpotsMedium, interpretation.CurrentInterpretation);
            Assert.True(ranges[0].IsValueWithin(29.9));
            Assert.False(ranges[0].IsValueWithin(30));
            // A range given with its maximum at or below its minimum is one interval wide.
            Assert.Equal(11, Range(10, 5, SkinTypeInterpretationRange.SpotsFew).Maximum);
        }

        [Fact]
        public void InterpretationRange_PlacesAValueBelowTheFirstRangeAtTheStartOfTheScale()
        {
            var interpretation = Spots(Range(10, 30, SkinTypeInterpretationRange.SpotsFew), Range(30, 60, SkinTypeInterpretationRange.SpotsMedium), Range(60, 100, SkinTypeInterpretationRange.SpotsPronounced));

            // 5 lies below the first range's minimum of 10, and it is expected at position 0, the
            // start of the scale, instead of outside it.
            interpretation.SetValue(5);

            Assert.Equal(0, interpretation.GetUniformRelativePositionOfValueInRange());
        }

        [Fact]
        public void ContinuousMeasurePoint_WithoutALastValuesLimit_AveragesTheWholeList()
        {
            var point = new ContinuousValueMeasurePoint(SkinAnalysisType.Elasticity, Spots(Range(0, 100, SkinTypeInterpretationRange.SpotsFew)), PhysicalMeasurePoint.Forehead);

            // With no last-values limit set, the defining value is the mean of all three values:
            // (40 + 42 + 44) / 3 = 42, compared to six decimal places.
            point.AppendValues(new List<double> { 40, 42, 44 });

            Assert.Equal(42, point.DefiningValue.Value, 6);
        }

        [Fact]
        public void DualMeasurePoint_GivesTheSecondAverageToTheSecondRange()
        {
            var point = new DualValueMeasurePoint(SkinAnalysisType.Elasticity, Spots(Range(0, 100, SkinTypeInterpretationRange.SpotsFew)), Spots(Range(0, 100, SkinTypeInterpretationRange.SpotsFew)), PhysicalMeasurePoint.Forehead);

            // Each call appends one value to each series. The second series then holds 20 and 30,
            // and their mean, 25, is expected in the second range.
            point.AppendValue(10, 20);
            point.AppendValue(10, 30);

            Assert.Equal(25, point.SecondInterpretationRange.Value);
        }

        /// <summary> A range as versions before 2.0 stored it: plain names and a German identifier. </summary>
        [Serializable]
        private class LegacyRange : ISerializable
        {
            /// <summary>
            /// SetType makes the formatter record
            /// InterpretationValueRange&lt;SkinTypeInterpretationRange&gt; as the type.
            /// Deserializing this stream therefore builds the real range from these four entries,
            /// with the identifier stored as a string constant instead of an enum value.
            /// </summary>
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.SetType(typeof(InterpretationValueRange<SkinTypeInterpretationRange>));
                info.AddValue("Minimum", 20.0);
                info.AddValue("Maximum", 40.0);
                info.AddValue("ValueInterval", 1.0);
                info.AddValue("Identifier", SkinTypeStringLiterals.SkinTypeInterpretationRange.SebumOilyDE);
            }
        }

        [Fact]
        public void InterpretationRange_ReadsTheLegacyStoredForm()
        {
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, new LegacyRange());
                stream.Position = 0;

                // The cast works because SetType replaced LegacyRange with the range type in the
                // stream.
                var range = (InterpretationValueRange<SkinTypeInterpretationRange>)formatter.Deserialize(stream);

                // The string identifier must be mapped to the enum member SebumOily, and the
                // minimum and maximum are taken over unchanged.
                Assert.Equal(SkinTypeInterpretationRange.SebumOily, range.Identifier);
                Assert.Equal(20, range.Minimum);
                Assert.Equal(40, range.Maximum);
            }
        }

        [Fact]
        public void InterpretationRange_KeepsAnIdentifierOfAnotherEnumWhenStored()
        {
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                // A range keyed by CalibrationResult checks that an identifier of a different enum
                // type is kept through serialization, not just SkinTypeInterpretationRange.
                formatter.Serialize(stream, new InterpretationValueRange<CalibrationResult>(0, 10, CalibrationResult.Warning));
                stream.Position = 0;

                var range = (InterpretationValueRange<CalibrationResult>)formatter.Deserialize(stream);

                Assert.Equal(CalibrationResult.Warning, range.Identifier);
            }
        }

        [Fact]
        public void AnalysisSettings_DifferingInTheMagnificationFlagAreNotEqual()
        {
            // Two settings that differ only in UseVisiofaceMagnify must compare unequal, so Equals
            // has to take that flag into account.
            Assert.False(new AnalysisSettings().Equals(new AnalysisSettings { UseVisiofaceMagnify = true }));
        }

        [Fact]
        public void Takes_KeepTheirMeasurePointsAndValues()
        {
            // Image measure points write files, so the test works in its own temporary folder and
            // deletes it in finally, even when an assertion fails.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var probePoint = new SingleValueMeasurePoint(SkinAnalysisType.Moisture, Spots(Range(0, 100, SkinTypeInterpretationRange.SpotsFew)), PhysicalMeasurePoint.Forehead);
                var imagePoint = new SingleValueImageMeasurePoint(SkinAnalysisType.Pores, Spots(Range(0, 100, SkinTypeInterpretationRange.SpotsFew)), PhysicalMeasurePoint.Cheeks);
                // A single triangular ROI is built from three points, and the test later checks
                // that the point keeps exactly one.
                var visiofacePoint = new SingleValueVisiofaceMeasurePoint(SkinAnalysisType.Pores, Spots(Range(0, 100, SkinTypeInterpretationRange.SpotsFew)), PhysicalMeasurePoint.Forehead,
                    new List<ROIPolygon> { new ROIPolygon(new List<PointF> { new PointF(0, 0), new PointF(1, 0), new PointF(1, 1) }) });
                var probeTake = new MoistureAnalysisETake { MeasurePoints = new List<IMeasurePoint> { probePoint } };
                var imageTake = new PoresAnalysisETake { MeasurePoints = new List<IMeasurePoint> { imagePoint } };
                var visiofaceTake = new VFPoresAnalysisETake { MeasurePoints = new List<IMeasurePoint> { visiofacePoint } };

                // The values are appended after the points were put into the takes, and the
                // assertions read them back through the takes.
                probePoint.AppendValue(40);
                probePoint.AppendValue(50);
                using (var image = new Bitmap(8, 8, PixelFormat.Format24bppRgb))
                    imagePoint.AppendImagesAndValue(image, image, folder, 12);
                visiofacePoint.SetValue(3);

                // 40 and 50 were appended, so the expected defining value, 45, is their mean.
                Assert.Equal(45, probeTake.MeasurePoints.Single().DefiningValue);
                Assert.True(probeTake.AllMeasurePointsPopulated);
                var storedImage = (SingleValueImageMeasurePoint)imageTake.MeasurePoints.Single();
                Assert.Equal(12, storedImage.DefiningValue);
                // The raw image path must point at a file that really exists inside the temporary
                // folder.
                Assert.True(File.Exists(storedImage.ImageSets.Single().RawImagePath));
                Assert.Equal(3, visiofaceTake.MeasurePoints.Single().DefiningValue);
                Assert.Single(((SingleValueVisiofaceMeasurePoint)visiofaceTake.MeasurePoints.Single()).ROIs);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
