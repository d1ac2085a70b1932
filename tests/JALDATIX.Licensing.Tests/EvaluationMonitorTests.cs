using System;
using System.Globalization;
using System.IO;
using Infralution.Licensing.WPF;
using JALDATIX.Licensing.Definitions;
using Xunit;

namespace JALDATIX.Licensing.Tests
{
    public class EvaluationMonitorTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public EvaluationMonitorTests()
        {
            Directory.CreateDirectory(folder);
            new AuthenticatedLicenseProvider("params", Path.Combine(folder, Constants.LicenseFileName));
        }

        public void Dispose() => Directory.Delete(folder, true);

        [Fact]
        public void FirstUse_StartsTheTrial()
        {
            var monitor = new RegistryEvaluationMonitor("secret");

            Assert.Equal(DateTime.Today, monitor.FirstUseDate);
            Assert.False(monitor.IsExpired(Constants.TrialDays));
        }

        [Fact]
        public void FirstUseElevenDaysAgo_HasExpired_EvenAfterAReset()
        {
            File.WriteAllText(Path.Combine(folder, "evaluation.dat"), DateTime.Today.AddDays(-11).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            new RegistryEvaluationMonitor("secret").Reset(false);

            var monitor = new RegistryEvaluationMonitor("secret");

            Assert.Equal(11, monitor.DaysInUse);
            Assert.True(monitor.IsExpired(Constants.TrialDays));
        }
    }
}
