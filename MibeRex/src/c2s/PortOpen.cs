// Network message, written in the style that protogen generates for protobuf-net.
namespace c2s
{
    [global::ProtoBuf.ProtoContract(Name = @"PortOpen")]
    public partial class PortOpen : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Created on demand to preserve fields outside this contract across a round trip.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Not written when it equals "", and left as "" by a read that does not contain it.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"session_key")]
        [global::System.ComponentModel.DefaultValue("")]
        public string session_key { get; set; } = "";

        /// <summary>
        /// Entries arrive in wire order and are appended, so any entries already in the list come
        /// first.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"infos")]
        public global::System.Collections.Generic.List<PortOpenInfo> infos { get; } = new global::System.Collections.Generic.List<PortOpenInfo>();

        [global::ProtoBuf.ProtoContract(Name = @"PortOpenInfo")]
        public partial class PortOpenInfo : global::ProtoBuf.IExtensible
        {
            /// <summary>
            /// Each PortOpenInfo carries its own unknown-field store.
            /// </summary>
            private global::ProtoBuf.IExtension __pbn__extensionData;
            global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            }

            /// <summary>
            /// Field 1 varint, key 0x08; 0 is omitted.
            /// </summary>
            [global::ProtoBuf.ProtoMember(1, Name = @"port_id")]
            public int port_id { get; set; }

            /// <summary>
            /// Sent as a bare int with no enum mapping, so any int32 value passes through unchecked
            /// by the serializer.
            /// </summary>
            [global::ProtoBuf.ProtoMember(2, Name = @"price_type")]
            public int price_type { get; set; }

            /// <summary>
            /// Like price_type, an int32 varint; a negative value costs ten bytes on the wire.
            /// </summary>
            [global::ProtoBuf.ProtoMember(3, Name = @"price_param")]
            public int price_param { get; set; }

            /// <summary>
            /// Field 4, long varint with key 0x20; zero is omitted.
            /// </summary>
            [global::ProtoBuf.ProtoMember(4, Name = @"open_time")]
            public long open_time { get; set; }
        }
    }
}
