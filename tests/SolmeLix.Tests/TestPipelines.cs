using System.Runtime.CompilerServices;
using System.Threading;
using SolmeLix.EvrelixDevices;
using SolmeLix.Pipelines;
using SolmeLix.Utils;
using Xunit;

// The sources' threads and the library's singletons (container, adapters, USB bridge) are shared:
// the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolmeLix.Tests
{
    /// <summary>
    /// Sets up a pipeline for a device as PipelineController.AddPipeline does once its licence
    /// check has passed: the pipeline is built for the device and registered in the container
    /// under the device name, where the data source and the consumer resolve it.
    /// </summary>
    internal static class TestPipelines
    {
        /// <summary>
        /// A run holds thread-pool threads blocked (the source's reader, the consumer on its queue); on a
        /// machine with few cores the pool adds threads slowly, so the tests start with enough of them.
        /// </summary>
        [ModuleInitializer]
        internal static void EnoughThreads() => ThreadPool.SetMinThreads(32, 32);

        internal static Pipeline Register(IEvrelixDevice dev)
        {
            var pipeline = new Pipeline(dev);
            PortableIoc.Instance.Register(x => pipeline, dev.Name);
            return pipeline;
        }
    }
}
