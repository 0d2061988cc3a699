using System;
using System.Collections.Generic;
using System.Linq;
using SolmeLix.Exceptions;
using SolmeLix.Utils;

namespace SolmeLix.Pipelines
{
    /// <summary>
    /// Brain in the pipeline - Responsible for the creation and pointing of pipelines.
    /// </summary>
    public sealed class PipelineController
    {
        #region singleton implementation

        /// <summary>
        /// Instance of the PipelineController Class.
        /// </summary>
        public static PipelineController Instance
        {
            get { return Lazy.Value; }
        }

        private PipelineController() { } // Singleton

        private static readonly Lazy<PipelineController> Lazy =
            new Lazy<PipelineController>(() => new PipelineController());

        #endregion

        /// <summary>
        /// Holds device names only. Each Pipeline is resolved from the container by that name.
        /// </summary>
        private readonly List<string> mPipelineIds = new List<string>();

        /// <summary>
        /// Return a list of pipelines managed by the controller
        /// </summary>
        public List<Pipeline> PipelineIds { get{
            // A new list is built on every read, so changing it has no effect on the controller.
            var tmp = new List<Pipeline>();
            foreach (var pws in mPipelineIds)
            {
                Pipeline ptmp= PortableIoc.Instance.Resolve<Pipeline>(pws);
                tmp.Add(ptmp);
            }
            return tmp;

        } }

        /// <summary>
        /// Add a new Pipeline to the PipelineController
        /// </summary>
        /// <param name="dev">Device to create from</param>
        public void AddPipeline(EvrelixDevices.IEvrelixDevice dev)
        {
            var tmp = new Pipeline(dev);
            // The licence is checked after construction, so a device without a licence still goes
            // through data source initialisation.
            if (!tmp.VerifyLicense())
            {
                throw new PipelineException("Error, product not licensed.");
            }
            // The device name is the key both here and in the container. Two devices with the same
            // name map to one registration.
            mPipelineIds.Add(dev.Name);
            PortableIoc.Instance.Register(x => tmp, dev.Name);
        }
    }
}
