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
using CALLAREL.DataModel.REST.Responses;
using CALLAREL.DataModel.Serializables;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using CALLAREL.DataModel.Serializables.ROI;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.DataModel.Serializables.Settings.Base;
using CALLAREL.Localization;
using JALDATIX.Standard.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CALLAREL.DataModel.Tests
{
    public class DataModelTests
    {
        [Theory]
        [InlineData(typeof(GeneralSettings))]
        [InlineData(typeof(ConcernSettings))]
        [InlineData(typeof(DeviceSettings))]
        [InlineData(typeof(LayoutSettings))]
        [InlineData(typeof(AnalysisSettings))]
        [InlineData(typeof(InterpretationSettings))]
        [InlineData(typeof(ProductSettings))]
        [InlineData(typeof(FirstStartSettings))]
        public void Settings_KeepTheirValuesThroughTheirJsonForm(Type type)
        {
            var settings = (ApplicationSettingsBase)Activator.CreateInstance(type);
            // Give every plain value a non-default value, as a user's change would.
            foreach (var property in type.GetProperties().Where(p => p.CanWrite && p.GetSetMethod() != null))
            {
                var t = property.PropertyType;
                object value = t == typeof(bool) ? true : t == typeof(int) ? 7 : t == typeof(uint) ? 7u : t == typeof(double) ? 1.5 : t == typeof(string) ? "text"
                    : t.IsEnum ? Enum.GetValues(t).Cast<object>().Last()
                    : t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : null;
                if (value != null)
                    property.SetValue(settings, value);
            }

            string json = JsonConvert.SerializeObject(settings);
            var restored = (ApplicationSettingsBase)JsonConvert.DeserializeObject(json, type);

            Assert.True(settings.Equals(restored));
            Assert.Equal(json, JsonConvert.SerializeObject(restored));
        }

        private static InterpretationValueRange<SkinTypeInterpretationRange> Range(double min, double max, SkinTypeInterpretationRange id) =>
            new InterpretationValueRange<SkinTypeInterpretationRange>(min, max, id);

        private static MeasurementInterpretationRange Spots(params InterpretationValueRange[] ranges) =>
            new MeasurementInterpretationRange(ranges, SkinTypeInterpretation.SpotsDistinct, PhysicalMeasurePoint.Forehead, SkinTypeInterpretationRange.SpotsFew, IdealInterpretationPosition.Low);

        [Fact]
        public void InterpretationRange_PlacesAValueInItsRange()
        {
            var ranges = new[] { Range(0, 30, SkinTypeInterpretationRange.SpotsFew), Range(30, 60, SkinTypeInterpretationRange.SpotsMedium), Range(60, 100, SkinTypeInterpretationRange.SpotsPronounced) };
            var interpretation = Spots(ranges);

            interpretation.SetValue(30);

            Assert.Equal(SkinTypeInterpretationRange.SpotsMedium, interpretation.CurrentInterpretation);
            Assert.True(ranges[0].IsValueWithin(29.9));
            Assert.False(ranges[0].IsValueWithin(30));
            // A range given with its maximum at or below its minimum is one interval wide.
            Assert.Equal(11, Range(10, 5, SkinTypeInterpretationRange.SpotsFew).Maximum);
        }

        /// <summary> A range as versions before 2.0 stored it: plain names and a German identifier. </summary>
        [Serializable]
        private class LegacyRange : ISerializable
        {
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

                var range = (InterpretationValueRange<SkinTypeInterpretationRange>)formatter.Deserialize(stream);

                Assert.Equal(SkinTypeInterpretationRange.SebumOily, range.Identifier);
                Assert.Equal(20, range.Minimum);
                Assert.Equal(40, range.Maximum);
            }
        }

        [Fact]
        public void Takes_KeepTheirMeasurePointsAndValues()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var probePoint = new SingleValueMeasurePoint(SkinAnalysisType.Moisture, Spots(Range(0, 100, SkinTypeInterpretationRange.SpotsFew)), PhysicalMeasurePoint.Forehead);
                var imagePoint = new SingleValueImageMeasurePoint(SkinAnalysisType.Pores, Spots(Range(0, 100, SkinTypeInterpretationRange.SpotsFew)), PhysicalMeasurePoint.Cheeks);
                var visiofacePoint = new SingleValueVisiofaceMeasurePoint(SkinAnalysisType.Pores, Spots(Range(0, 100, SkinTypeInterpretationRange.SpotsFew)), PhysicalMeasurePoint.Forehead,
                    new List<ROIPolygon> { new ROIPolygon(new List<PointF> { new PointF(0, 0), new PointF(1, 0), new PointF(1, 1) }) });
                var probeTake = new MoistureAnalysisETake { MeasurePoints = new List<IMeasurePoint> { probePoint } };
                var imageTake = new PoresAnalysisETake { MeasurePoints = new List<IMeasurePoint> { imagePoint } };
                var visiofaceTake = new VFPoresAnalysisETake { MeasurePoints = new List<IMeasurePoint> { visiofacePoint } };

                probePoint.AppendValue(40);
                probePoint.AppendValue(50);
                using (var image = new Bitmap(8, 8, PixelFormat.Format24bppRgb))
                    imagePoint.AppendImagesAndValue(image, image, folder, 12);
                visiofacePoint.SetValue(3);

                Assert.Equal(45, probeTake.MeasurePoints.Single().DefiningValue);
                Assert.True(probeTake.AllMeasurePointsPopulated);
                var storedImage = (SingleValueImageMeasurePoint)imageTake.MeasurePoints.Single();
                Assert.Equal(12, storedImage.DefiningValue);
                Assert.True(File.Exists(storedImage.ImageSets.Single().RawImagePath));
                Assert.Equal(3, visiofaceTake.MeasurePoints.Single().DefiningValue);
                Assert.Single(((SingleValueVisiofaceMeasurePoint)visiofaceTake.MeasurePoints.Single()).ROIs);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void DisplayNamesOfAnEnumComeFromUIText()
        {
            Assert.Equal(UIText.Label_Moisture, SkinTypeInterpretation.Moisture.GetDisplayAttributeStringFromEnum());
            Assert.Equal(UIText.Label_Forehead, PhysicalMeasurePoint.Forehead.GetDisplayAttributeStringFromEnum());
        }

        [Fact]
        public void RestContainer_HasTheJsonShapeTheRestClientSends_AndTheResponseIsRead()
        {
            var container = new RestContainer("id-1", PayloadType.ETakeList, "MoistureAnalysisETake", new[] { 1, 2 });
            container.SetApiReference("ref");
            container.SetJsonVersion("2");

            var json = JObject.Parse(JsonConvert.SerializeObject(container, Formatting.Indented));

            Assert.Equal("id-1", (string)json["Id"]);
            Assert.Equal("ETakeList", (string)json["PayloadType"]);
            Assert.Equal("MoistureAnalysisETake", (string)json["ObjectType"]);
            Assert.Equal("ref", (string)json["ApiReference"]);
            Assert.Equal("2", (string)json["JsonVersion"]);
            Assert.Equal(new[] { 1, 2 }, json["Payload"].ToObject<int[]>());

            var response = System.Text.Json.JsonSerializer.Deserialize<RestApiResponse>("{\"origin\":\"api\",\"status\":\"Success\",\"code\":200,\"messages\":[\"ok\"]}");
            Assert.Equal("Success", response?.Status);
            Assert.Equal(200, response.Code);
        }
    }
}
