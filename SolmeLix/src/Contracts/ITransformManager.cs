/*
 * Keeps a list of transforms, adds or removes transforms, and attaches channels to a transform as
 * inputs or outputs.
 */
using System.Collections.Generic;
using SolmeLix.Channels;
using SolmeLix.Transforms;

namespace SolmeLix.Contracts
{
    public interface ITransformManager
    {
        void AddTransform(Transform transform);
        void RemoveTransform(Transform transform);
        void AddInputChannel(Transform t, Channel channel);
        void AddOutputChannel(Transform t, Channel channel);

        List<Transform> TransformList { get; }
    }
}
