// Network message, written in the style that protogen generates for protobuf-net.
namespace c2s
{
    [global::ProtoBuf.ProtoContract(Name = @"BoosterUse")]
    public partial class BoosterUse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Holds any fields read from the wire whose numbers this class does not declare, so they
        /// are written out again when the object is re-serialized; it stays null until protobuf-net
        /// asks for it.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Written as key byte 0x0A, then a length varint, then the UTF-8 bytes, so "abc" costs 5
        /// bytes; an empty string matches the DefaultValue and is not written at all.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"session_key")]
        [global::System.ComponentModel.DefaultValue("")]
        public string session_key { get; set; } = "";

        /// <summary>
        /// Get-only and created up front, so reading appends entries to this list; each entry goes
        /// out as a separate length-delimited field 2, in list order, and an empty list writes
        /// nothing.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"infos")]
        public global::System.Collections.Generic.List<BoosterUseInfo> infos { get; } = new global::System.Collections.Generic.List<BoosterUseInfo>();

        [global::ProtoBuf.ProtoContract(Name = @"BoosterUseInfo")]
        public partial class BoosterUseInfo : global::ProtoBuf.IExtensible
        {
            private global::ProtoBuf.IExtension __pbn__extensionData;
            global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            }

            [global::ProtoBuf.ProtoMember(1, Name = @"booster_id")]
            public int booster_id { get; set; }

            [global::ProtoBuf.ProtoMember(2, Name = @"amount")]
            public int amount { get; set; }

            /// <summary>
            /// Varint-encoded with zero omitted; a value of 1,000,000 needs 3 bytes because it lies
            /// between 2^14 and 2^21.
            /// </summary>
            [global::ProtoBuf.ProtoMember(3, Name = @"use_time")]
            public long use_time { get; set; }
        }
    }
}
