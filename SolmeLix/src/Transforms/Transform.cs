/*
 * Abstract node of a processing graph: subclasses supply VerifySampleRates and ProcessData. This
 * base class holds the node's input and output channels, keyed by channel Id, plus the Guids of
 * its parent and child nodes. TransformManager assigns NodeId, connects itself, and fills
 * ParentNodes and ChildNodes from shared channel Ids. Process then schedules ProcessData as a task
 * in the manager's Tasks dictionary, chained after the parents' tasks. Channels are shared
 * objects, so one transform's output channel can be another's input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SolmeLix.Channels;
using SolmeLix.Contracts;
using SolmeLix.Exceptions;
using SolmeLix.Utils;

namespace SolmeLix.Transforms
{
    public abstract class Transform : ITransform
    {

        /// <summary>
        /// The channel counts given at construction; VerifyChanCounts compares the attached
        /// channels against them.
        /// </summary>
        private readonly int mNumInputChans;
        private readonly int mNumOutputChans;

        internal Guid NodeId;
        private TransformManager mTransformManager;

        public abstract bool VerifySampleRates();
        public abstract void ProcessData();

        /// <summary>
        /// Each access copies the dictionary values into a new list. Index i follows the
        /// dictionary's enumeration order, which subclasses rely on to pair input i with output i.
        /// </summary>
        public List<Channel> InputChannels => InputChans.Values.ToList();
        public List<Channel> OutputChannels => OutputChans.Values.ToList();

        internal void AddIChan(Channel ch)
        {
            // IsBound is set before the duplicate check, so a rejected duplicate still leaves the
            // channel marked bound; TransformManager.GetTransformFrames skips bound channels.
            ch.IsBound = true;
            if (InputChans.ContainsKey(ch.Id))
            {
                throw new TransformChainException(
                    "Error, cannot add the same input channel twice");
            }
            InputChans.Add(ch.Id, ch);
        }

        internal void RemoveIChan(Channel ch)
        {
            // IsBound is cleared even when the channel was not in this node, before the exception
            // below is thrown.
            ch.IsBound = false;
            if (InputChans.ContainsKey(ch.Id))
                InputChans.Remove(ch.Id);
            else
            {
                throw new ChannelBindingException("Error, Cannot remove an unbound input channel");
            }
        }

        internal void AddOChan(Channel ch)
        {
            if (OutputChans.ContainsKey(ch.Id))
            {
                throw new TransformChainException("Error, cannot add the same output channel twice");
            }
            OutputChans.Add(ch.Id, ch);
        }

        internal void RemoveOChan(Channel ch)
        {
            if (OutputChans.ContainsKey(ch.Id))
                OutputChans.Remove(ch.Id);
            else
            {
                throw new ChannelBindingException("Error, Cannot remove an unbound output channel");
            }
        }

        internal void FlushChans()
        {
            foreach (var ch in InputChans)
            {
                ch.Value.Samples.Clear();
                ch.Value.LostFrameFlag.Clear();
            }

            foreach (var ch in OutputChans)
            {
                ch.Value.Samples.Clear();
                ch.Value.LostFrameFlag.Clear();
            }
        }

        internal void Reset()
        {
            InputChans.Clear();
            OutputChans.Clear();
        }

        internal Dictionary<Guid, Channel> InputChans = new Dictionary<Guid, Channel>();
        internal Dictionary<Guid, Channel> OutputChans = new Dictionary<Guid, Channel>();

        internal List<Guid> ParentNodes = new List<Guid>();
        internal List<Guid> ChildNodes = new List<Guid>();

        protected Transform(int inputChans, int outputChans)
        {
            mNumInputChans = inputChans;
            mNumOutputChans = outputChans;
        }

        internal void ConnectTransformManager(TransformManager tm)
        {
            mTransformManager = tm;
        }

        internal void DisconnectTransformManager()
        {
            mTransformManager = null;
        }

        private void PlaceHolder()
        {
            throw new TransformChainException(
                "the fact that this is called means the tasks dont have an update method assigned ");
        }

        internal NodeType GetNodeType()
        {
            // This check runs first, so a node with neither parents nor children counts as LEAF,
            // not ROOT.
            if (ChildNodes.Count == 0)
                return NodeType.LEAF;
            if (ParentNodes.Count == 0)
                return NodeType.ROOT;
            return NodeType.PARENT;
        }

        internal bool VerifyChanCounts()
        {
            // Example: a transform built with (3, 3) passes only once exactly three input and
            // three output channels are attached.
            return (InputChans.Count == mNumInputChans) && (OutputChannels.Count == mNumOutputChans);
        }

        internal void Process()
        {
            // ParentNodes is only filled by TransformManager.GenerateTopology; before that runs,
            // every node is processed as a root.
            if (ParentNodes.Count == 0)
            {
                ProcessRoot();
            }
            else
            {
                ProcessChild();
            }
        }

        private void ProcessChild()
        {

            // The parents' entries in Tasks are read at this moment, so each parent's Process must
            // run first. Otherwise the continuation waits on the entry AddTransform stored instead
            // of the parent's running task.
            mTransformManager.Tasks[NodeId] = Task.Factory.ContinueWhenAll(GetParentTasks(ParentNodes).ToArray(),
                tasks =>
                {
                    UpdateChild();
                },
                TaskContinuationOptions.AttachedToParent);
        }

        private void ProcessRoot()
        {
            // The root uses the same attachment as child nodes but starts at once, with nothing to
            // wait for.
            mTransformManager.Tasks[NodeId] = Task.Factory.StartNew(UpdateNode, TaskCreationOptions.AttachedToParent);
        }

        private void UpdateChild()
        {
            ProcessData();
        }

        private void UpdateNode()
        {
            ProcessData();
        }

        private List<Task> GetParentTasks(List<Guid> idxs)
        {
            return idxs.Select(t => mTransformManager.Tasks[t]).ToList();
        }
    }
}
