// Network message, written in the style that protogen generates for protobuf-net.
namespace c2s
{
    [global::ProtoBuf.ProtoContract(Name = @"StageFail")]
    public partial class StageFail : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Holder for wire fields this class does not declare, created lazily.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Omitted when empty; an absent field leaves the initializer's "".
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"session_key")]
        [global::System.ComponentModel.DefaultValue("")]
        public string session_key { get; set; } = "";

        /// <summary>
        /// Repeated field 2; reading appends entries and never clears the list first.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"infos")]
        public global::System.Collections.Generic.List<StageFailInfo> infos { get; } = new global::System.Collections.Generic.List<StageFailInfo>();

        [global::ProtoBuf.ProtoContract(Name = @"StageFailInfo")]
        public partial class StageFailInfo : global::ProtoBuf.IExtensible
        {
            /// <summary>
            /// Per-entry store for unknown fields.
            /// </summary>
            private global::ProtoBuf.IExtension __pbn__extensionData;
            global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            }

            /// <summary>
            /// Field 1 here, not field 4 as in the other entry types, so its key byte is 0x08; the
            /// value is a 64-bit varint, omitted when zero.
            /// </summary>
            [global::ProtoBuf.ProtoMember(1, Name = @"fail_time")]
            public long fail_time { get; set; }

            /// <summary>
            /// Passed through as a raw int32; 0 is not written.
            /// </summary>
            [global::ProtoBuf.ProtoMember(2, Name = @"reason")]
            public int reason { get; set; }

            [global::ProtoBuf.ProtoMember(3, Name = @"stage_id")]
            public int stage_id { get; set; }

            [global::ProtoBuf.ProtoMember(4, Name = @"turn")]
            public int turn { get; set; }

            /// <summary>
            /// Repeated int32 under field 5, written unpacked with one 0x28 key per element; an
            /// empty list emits nothing.
            /// </summary>
            [global::ProtoBuf.ProtoMember(5, Name = @"used_booster")]
            public global::System.Collections.Generic.List<int> used_booster { get; } = new global::System.Collections.Generic.List<int>();
        }
    }
}
