/*
 * Checks how command-line arguments become a REST API configuration: a full set led by "-r" fills
 * the fields, while a short or differently led list yields null.
 */
using CALLAREL.Wpf.Helpers;
using Xunit;

namespace CALLAREL.Wpf.Tests
{
    public class ArgumentHelperTests
    {
        [Fact]
        public void RestArguments_LandInTheConfiguration()
        {
            // The flags map as follows: endpoint name to ApiName, standard URI base to RequestUrl,
            // version to ApiReference, statistics URI base to Password.Key, and the standard
            // access token to User.Value.
            var config = ArgumentHelper.AppArgumentsToRestApiConfig(new[]
            {
                "-r", "-endpointName", "Results", "-standardUriBase", "http://127.0.0.1:5000",
                "-standardAccessToken", "secret", "-statisticsUriBase", "stats", "-statisticsAccessToken", "pw",
                "-version", "v2"
            });

            Assert.Equal("Results", config.ApiName);
            Assert.Equal("http://127.0.0.1:5000", config.RequestUrl);
            Assert.Equal("v2", config.ApiReference);
            Assert.Equal("stats", config.Password.Key);
            // The tokens are kept encrypted, never as given.
            Assert.False(string.IsNullOrEmpty(config.User.Value));
            Assert.NotEqual("secret", config.User.Value);
            Assert.True(config.IsPopulated);
        }

        [Theory]
        [InlineData("-r")]
        [InlineData("-x", "-endpointName", "Results")]
        public void TooFewOrOtherArguments_GiveNoConfiguration(params string[] args)
        {
            // A lone "-r", or a list led by another flag, returns null rather than a partly filled
            // configuration.
            Assert.Null(ArgumentHelper.AppArgumentsToRestApiConfig(args));
        }
    }
}
