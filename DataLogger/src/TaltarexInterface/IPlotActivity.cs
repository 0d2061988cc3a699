/*
 * Members a plotting activity exposes: its drawer state and the component manager, transform
 * manager and pipeline controller it holds.
 */
using SolmeLix.Contracts;
using SolmeLix.Pipelines;

namespace DataLogger.TaltarexInterface
{
    interface IPlotActivity
    {
        // Common

        bool IsDrawerOpenFlag { get; set; }
        ITaltarexBtManager ComponentManager { get; set; }
        ITransformManager TransformManager { get; set; }
        PipelineController PipelineController { get; set; }
    }
}
