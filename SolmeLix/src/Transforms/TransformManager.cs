/*
 * Owns the list of transforms and runs them as a dependency graph. Each added transform gets a new
 * NodeId and a placeholder Tasks entry, and channels are bound through the Add/Remove channel
 * methods. GenerateTopology validates every node and links parents to children by shared channel
 * Ids. UpdateTransforms then runs one pass of all ProcessData calls, and GetTransformFrames
 * collects results from output channels that no transform consumes, laid out by the OutputConfig
 * given to SetOutputConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SolmeLix.Channels;
using SolmeLix.Configurations;
using SolmeLix.Contracts;
using SolmeLix.Exceptions;
using SolmeLix.Utils;
using Plugin.BLE.Abstractions;

namespace SolmeLix.Transforms
{
    internal sealed class TransformManager : ITransformManager
    {


        /// <summary>
        /// Set only when a GenerateTopology run completes; UpdateTransforms refuses to run until
        /// then.
        /// </summary>
        private bool mTopologyGenerated = false;
        private OutputConfig mOConfig = null;

        public void SetOutputConfig(OutputConfig config)
        {
            mOConfig = config;
        }

        public void AddTransform(Transform transform)
        {
            transform.ConnectTransformManager(this);
            transform.NodeId = Guid.NewGuid();
            Transforms.Add(transform);
            // Placeholder entry so Tasks has a key for every node; Process replaces it with the
            // real task.
            Tasks.Add(transform.NodeId, new Task(PlaceHolder));
        }

        public void RemoveTransform(Transform transform)
        {
            transform.DisconnectTransformManager();
            //find..
            var guid = transform.NodeId;
            // FindIndex gives -1 for a transform not in the list, and RemoveAt then throws after
            // the transform has already been disconnected.
            var pos = Transforms.FindIndex(x => x.NodeId == guid);
            Transforms.RemoveAt(pos);
            Tasks.Remove(guid);
        }

        private void PlaceHolder()
        {
            throw new TransformChainException(
                "the fact that this is called means the tasks dont have an update method assigned ");
        }

        public List<Transform> TransformList => Transforms;

        public void AddInputChannel(Transform transform, Channel channel)
        {
            transform.AddIChan(channel);

            ApiTrace.Message("Added Input channel with ID {0}", channel.Id);
        }

        public void RemoveInputChannel(Transform transform, Channel channel)
        {
            transform.RemoveIChan(channel);

            ApiTrace.Message("Removed Input channel with ID {0}", channel.Id);
        }

        public void AddOutputChannel(Transform transform, Channel channel)
        {
            transform.AddOChan(channel);

            ApiTrace.Message("Added Output channel with ID {0}", channel.Id);
        }

        public void RemoveOutputChannel(Transform transform, Channel channel)
        {
            transform.RemoveOChan(channel);
            ApiTrace.Message("Remove Output channel with ID {0}", channel.Id);
        }

        public void UpdateTransforms()
        {
            if (!mTopologyGenerated)
            {
                throw new TransformChainException("Error: Transform Module not initialized, use GenerateTopology()");
            }
            // Each root's StartNew and each child's continuation attach to this outer task, so the
            // Wait below returns only after every node has run. Process is called in list order,
            // so a parent must be listed before its children.
            var task = new Task(() =>
            {
                foreach (var transform in Transforms)
                {
                    transform.Process();
                }
            });

            Trace.Message("Running Topology Graph...");
            try
            {
                task.Start();
                // A failure inside any node arrives here wrapped in an AggregateException and is
                // rethrown after the trace message.
                task.Wait();
            }
            catch (Exception)
            {
                Trace.Message("Topology Wrong");
                throw;
            }

            Trace.Message("Topology Graph Complete...");
        }

        public void FlushTransforms()
        {
            foreach (var transform in Transforms)
            {
                transform.FlushChans();
            }
        }

        public void ResetTransforms()
        {
            if (Transforms == null) return;
            foreach (var transform in Transforms)
            {
                transform.Reset();
            }
        }

        public TransformData[] GetTransformFrames()
        {
            // SetOutputConfig must be called first. Array positions that no collected channel maps
            // to stay null.
            var result = new TransformData[mOConfig.NumChannels];

            foreach (var transform in Transforms)
            {
                foreach (var channel in transform.OutputChannels)
                {
                    // A bound channel feeds another transform's input, so only channels that end
                    // the graph are reported.
                    if (channel.IsBound)
                    {
                        continue;
                    }
                    // The array position comes from the OutputConfig mapping of the channel Id; a
                    // later channel mapped to the same position replaces an earlier one.
                    result[mOConfig.GetOutputChannel(channel.Id)] = new TransformData(channel.Id);
                    result[mOConfig.GetOutputChannel(channel.Id)].Data.AddRange(channel.Samples);
                    result[mOConfig.GetOutputChannel(channel.Id)].IsLostData.AddRange(channel.LostFrameFlag);
                }
            }
            return result;
        }

        public void GenerateTopology()
        {
            Trace.Message("Generating Transform Topology...");
            foreach (var transform in Transforms)
            {

                if (!transform.VerifyChanCounts())
                {
                    // An exception here keeps the links already made for earlier transforms and
                    // leaves the topology flag false.
                    throw new TransformChainException(
                        "Error, number of input or output channels does not match allocated channels, make sure number " +
                        "of input channels matches the number you speficy at transform creation");
                }

                if (!transform.VerifySampleRates())
                {
                    throw new TransformChainException(
                        "Error, sample-rate rules were not followed for specific transform(s)");
                }

                foreach (var parentTest in Transforms)
                {
                    if (transform.NodeId != parentTest.NodeId)
                    {
                        // Example: if A outputs channel c1 and B takes c1 as input, A gets B as a
                        // child and B gets A as a parent.
                        var isParent = transform.OutputChans.Keys.Intersect(parentTest.InputChans.Keys).Any();
                        if (!isParent) continue;

                        Trace.Message("Node {0} is a parent of Node {1}.", transform.NodeId, parentTest.NodeId);
                        Trace.Message("Node {0} is a child of Node {1}.", parentTest.NodeId, transform.NodeId);

                        transform.ChildNodes.Add(parentTest.NodeId);
                        parentTest.ParentNodes.Add(transform.NodeId);
                    }
                }
            }

            mTopologyGenerated = true;

        }
        internal Dictionary<Guid, Task> Tasks = new Dictionary<Guid, Task>();
        internal List<Transform> Transforms = new List<Transform>();
    }
}
