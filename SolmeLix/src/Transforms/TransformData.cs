using System;
using System.Collections.Generic;

namespace SolmeLix.Transforms
{
    /// <summary>
    /// Holds one output channel's samples and matching lost-frame flags under that channel's Id;
    /// GetTransformFrames creates and fills one per collected channel.
    /// </summary>
    public class TransformData
    {
        public List<double> Data;
        public List<bool> IsLostData;

        public Guid Id { get; }

        public TransformData(Guid id)
        {
            Id = id;
            Data = new List<double>();
            IsLostData = new List<bool>();
        }

    }
}
