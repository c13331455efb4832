/*
 * Choice of serialisation format: none, Protobuf, or Newtonsoft JSON, with None as zero.
 */
using System;

namespace Core.SceneConfigurator
{
    [Serializable]
    public enum SerializableType
    {
        None,
        Protobuf,
        Newtonsoft
    }
}
