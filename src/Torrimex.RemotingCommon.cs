using System;
using System.Runtime.Serialization;

namespace Torrimex.RemotingCommon
{
    /// <summary>
    /// Its lease never runs out, so remote references to it stay valid.
    /// </summary>
    public class LiveForeverMarshalByRefObject : MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    /// <summary>
    /// An exception that a remote caller can deserialize without the original exception's type.
    /// </summary>
    [Serializable]
    public class SerializableException : Exception
    {
        public SerializableException(string message)
            : base(message)
        {
        }

        protected SerializableException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public static SerializableException ConvertException(Exception e)
        {
            return new SerializableException(e.Message);
        }
    }
}
