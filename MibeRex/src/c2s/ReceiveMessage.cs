// Network message, written in the style that protogen generates for protobuf-net.
namespace c2s
{
    [global::ProtoBuf.ProtoContract(Name = @"ReceiveMessage")]
    public partial class ReceiveMessage : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// With no members declared, everything a peer sends for this message ends up in this
        /// extension store and is written back unchanged on re-serialization.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [global::ProtoBuf.ProtoContract(Name = @"ReceiveMessageInfo")]
        public partial class ReceiveMessageInfo : global::ProtoBuf.IExtensible
        {
            /// <summary>
            /// The nested type also declares no members, so an instance serializes to nothing
            /// beyond what its extension store holds.
            /// </summary>
            private global::ProtoBuf.IExtension __pbn__extensionData;
            global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            }
        }
    }
}
