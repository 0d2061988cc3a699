/*
 * Drains frames from a shared blocking queue and groups them by component. Once every allocated
 * component has delivered the next chunk, it hands the blocks to the pipeline's data source,
 * refreshes the transforms and raises SendData with the transform frames. The data source and
 * transform manager come from the Pipeline registered in PortableIoc under the consumer's id.
 * Collection time grows by each chunk's longest transform block divided by the data source's
 * maximum sample rate. Start returns that time once it passes the requested time, the sample rate
 * falls to zero, or the token is cancelled.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SolmeLix.Components;
using SolmeLix.DataSources;
using SolmeLix.Events;
using SolmeLix.Frames;
using SolmeLix.Pipelines;
using SolmeLix.Transforms;
using SolmeLix.Utils;

namespace SolmeLix
{

    internal class Consumer 
    {

        private DateTime StartDate;
        /// <summary>
        /// Seconds of data processed so far; it is only ever increased, so one Consumer measures
        /// one run.
        /// </summary>
        private double mCollectionTime;
        /// <summary>
        /// Frames per component in one chunk, and the step by which the cumulative target
        /// framesPerChunk rises after each flush.
        /// </summary>
        private const int mFrameThroughput = 2;
        private string mId;

        /// <summary>
        /// Starts as an empty handler so it can be invoked with no subscriber attached.
        /// </summary>
        public EventHandler<ComponentDataReadyEventArgs> SendData = (b,c) => { };
        internal Consumer(string id)
        {
            mId = id;
        }

        public double Start(BlockingCollection<FwFrame> consumerQueue, double time, DateTime dTime, CancellationTokenSource cts)
        {
            StartDate = dTime;
            var fileWriter = PortableIoc.Instance.Resolve<Pipeline>(mId).mFileThing;
            var transformManager = PortableIoc.Instance.Resolve<Pipeline>(mId).mTransformManager;
            var datasource = PortableIoc.Instance.Resolve<Pipeline>(mId).mDataSource;
            var list = transformManager;
            // Frames counted per component since the run began; counts are never reset and are
            // compared against the growing target.
            var incomingFrameNumbers = new Dictionary<Guid, int>();
            var dataBlockPerComponent = new Dictionary<Guid, List<FwFrame>>();
            var statusPerComponents = new Dictionary<Guid, SelectionState>();
            var framesPerChunk = mFrameThroughput; // we will process a block of this size ( from start up to collection time)
            // required because we want to fake dropped frames for syncronization 
            foreach (var comp in datasource.ComponentRegistry.Values.Where(x => x.State == SelectionState.Allocated))
            {
                incomingFrameNumbers.Add(comp.Id, 0);
                dataBlockPerComponent.Add(comp.Id, new List<FwFrame>());
                statusPerComponents.Add(comp.Id, comp.State);
            }
            try
            {
                // Blocks until a frame arrives; cancelling the token (by Stop, by the stop trigger
                // below, or by the timeout Pipeline sets on it) throws OperationCanceledException.
                foreach (var valuesN in consumerQueue.GetConsumingEnumerable(cts.Token))
                {
                    // Checked only when the next frame arrives, so the returned time can exceed
                    // the limit by up to one chunk.
                    if (mCollectionTime > time)
                    {
                        return mCollectionTime;
                    }
                    foreach (var k in statusPerComponents.ToList())
                    {
                        // A component gone from the registry counts as not allocated.
                        var state = datasource.GetComponent(k.Key)?.State ?? SelectionState.Invalid;
                        if (state != k.Value)
                        {
                            statusPerComponents[k.Key] = state;
                        }
                        if (statusPerComponents[k.Key] != SelectionState.Allocated)
                        {
                            // A component that is no longer allocated is pinned at the target so
                            // it never holds back the Min check below.
                            incomingFrameNumbers[k.Key] = framesPerChunk;
                        }
                    }
                    dataBlockPerComponent[valuesN.ComponentId].Add(valuesN);
                    // A flush happens only when every component's count has reached the cumulative
                    // target. Example: with target 2, component A at 2 and B at 1 wait; B's next
                    // frame brings it to 2, the chunk is processed, and the target becomes 4.
                    if (++incomingFrameNumbers[valuesN.ComponentId] >= framesPerChunk)
                    {
                        // flush and write out framesPerChunk applicable frames from available components
                        if (incomingFrameNumbers.Values.Min() >= framesPerChunk)
                        {
                            // So we collect for xx frames, check for disconnect sensor
                            foreach (var status in statusPerComponents.Where(status => !(status.Value == SelectionState.Allocated)))
                            {
                                for (var i = 0; i < mFrameThroughput; i++)
                                {
                                    // Pads a non-allocated component with frames flagged as
                                    // dropped so its block lines up with the others. For example,
                                    // if the count and target are both 4, the padding frames are
                                    // numbered 0 and -1.
                                    dataBlockPerComponent[status.Key].Add(new BtFrame(0, incomingFrameNumbers[status.Key] - framesPerChunk - i, status.Key, 0, null,null,0,true));
                                }
                            }
                            // Only frames in the first component's block are checked for the stop
                            // frame, and cancelling waits until this chunk has been processed and
                            // sent.
                            bool bStop = false;
                            //if a stop trigger has been received, set the flag, let datasource process data 
                            //and then cancel the collection
                            foreach (var fn in dataBlockPerComponent.Values.First())
                            {
                                TaltarexFrame frame = fn as TaltarexFrame;
                                if(TaltarexRfDataSource.AWAIT_STOP_TRIGGER && frame!= null && 
                                    frame.StopFrame == fn.FrameNumber && TaltarexRfDataSource.FOUND_STOP_TRIGGER)
                                {
                                    bStop = true;
                                }
                               
                            }
                            datasource.ProcessFrameData(dataBlockPerComponent, mFrameThroughput);
                            list.UpdateTransforms();
                            var transforms = list.GetTransformFrames();
                            SendData(this, new ComponentDataReadyEventArgs { Data = transforms });

                            // The longest transform output in this chunk sets how much time the
                            // chunk covers.
                            var maxDataBlock = 0;
                            foreach (var data in transforms)
                            {
                                if (data.Data.Count > maxDataBlock)
                                {
                                    maxDataBlock = data.Data.Count;
                                }
                            }
                            //in case that all sensors are disconnected
                            if (Math.Abs(datasource.MaxSampleRate) < 0.001)
                            {
                                ApiTrace.Message("All Sensor Disconnect. Stop Task Now.Collection time is :{0}",mCollectionTime );
                                return mCollectionTime;
                            }
                            // Example: 200 samples at a maximum sample rate of 2000 add 0.1 to the
                            // collection time.
                            mCollectionTime += (double)maxDataBlock / datasource.MaxSampleRate;
                            list.FlushTransforms();
                            // Raises the target because the per-component counts are never reset.
                            framesPerChunk += mFrameThroughput;
                            if (bStop)
                            {
                                cts.Cancel();
                            }
                        }
                    }
                }
            }
            catch (OperationCanceledException) {
                // Cancellation is a normal way to end; the time gathered so far is returned.
                ApiTrace.Message("OperationCanceldException in Consumer, task has been terminated either by outside or Timeout in Token ");
            }
            return mCollectionTime;
        }
    }
}
