using System;
using SolmeLix.EvrelixDevices;
using SolmeLix.Exceptions;
using SolmeLix.Pipelines;
using Xunit;

namespace SolmeLix.Tests
{
    public class LicensingTests
    {
        [Fact]
        public void PlaceholderKeyAndLicenceAreRefused()
        {
            // The direct constructor and AddPipeline must both refuse this key and licence with
            // the same message.
            var ex = Assert.Throws<PipelineException>(() => new DeviceSourcePortable("<API_KEY>", "<API_LICENSE>"));
            Assert.Equal("Error, product not licensed.", ex.Message);

            var dev = new EvrelixSimDevice { Key = "<API_KEY>", License = "<API_LICENSE>" };
            ex = Assert.Throws<PipelineException>(() => PipelineController.Instance.AddPipeline(dev));
            Assert.Equal("Error, product not licensed.", ex.Message);
        }
    }
}
