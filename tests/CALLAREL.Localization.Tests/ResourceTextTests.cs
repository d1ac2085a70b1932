using System;
using System.Linq;
using System.Reflection;
using CALLAREL.Localization;
using Xunit;

namespace CALLAREL.Localization.Tests
{
    public class ResourceTextTests
    {
        [Theory]
        [InlineData(typeof(AnalysisInformation))]
        [InlineData(typeof(CalibrationText))]
        [InlineData(typeof(InterpretationText))]
        [InlineData(typeof(StatusMessages))]
        [InlineData(typeof(UIText))]
        [InlineData(typeof(Misc))]
        [InlineData(typeof(LB))]
        public void EveryTextOfTheClassIsFound(Type resourceClass)
        {
            var texts = resourceClass.GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Where(p => p.PropertyType == typeof(string))
                .ToDictionary(p => p.Name, p => (string)p.GetValue(null));

            Assert.NotEmpty(texts);
            Assert.All(texts, t => Assert.False(string.IsNullOrWhiteSpace(t.Value), t.Key));
        }
    }
}
