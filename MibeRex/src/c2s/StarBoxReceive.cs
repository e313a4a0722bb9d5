// Network message, written in the style that protogen generates for protobuf-net.
namespace c2s
{
    [global::ProtoBuf.ProtoContract(Name = @"StarBoxReceive")]
    public partial class StarBoxReceive : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Lazily created store that keeps unknown fields through a round trip.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Key 0x0A; omitted when empty.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"session_key")]
        [global::System.ComponentModel.DefaultValue("")]
        public string session_key { get; set; } = "";

        /// <summary>
        /// Appended to during reading; an empty list contributes no bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"infos")]
        public global::System.Collections.Generic.List<StarBoxReceiveInfo> infos { get; } = new global::System.Collections.Generic.List<StarBoxReceiveInfo>();

        [global::ProtoBuf.ProtoContract(Name = @"StarBoxReceiveInfo")]
        public partial class StarBoxReceiveInfo : global::ProtoBuf.IExtensible
        {
            /// <summary>
            /// Unknown-field store for each entry.
            /// </summary>
            private global::ProtoBuf.IExtension __pbn__extensionData;
            global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            }

            /// <summary>
            /// Key 0x08; 0 is not sent.
            /// </summary>
            [global::ProtoBuf.ProtoMember(1, Name = @"starbox_id")]
            public int starbox_id { get; set; }

            /// <summary>
            /// Field 2, a 64-bit varint, zero omitted.
            /// </summary>
            [global::ProtoBuf.ProtoMember(2, Name = @"receive_time")]
            public long receive_time { get; set; }

            /// <summary>
            /// A single embedded Reward under key 0x1A; while it is null nothing is written, and a
            /// read leaves it null if field 3 is absent.
            /// </summary>
            [global::ProtoBuf.ProtoMember(3, Name = @"reward")]
            public Reward reward { get; set; }
        }
    }
}
