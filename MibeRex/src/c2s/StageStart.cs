// Network message, written in the style that protogen generates for protobuf-net.
namespace c2s
{
    [global::ProtoBuf.ProtoContract(Name = @"StageStart")]
    public partial class StageStart : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Null until protobuf-net needs it for fields this contract does not list.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Written under key 0x0A unless it equals "".
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"session_key")]
        [global::System.ComponentModel.DefaultValue("")]
        public string session_key { get; set; } = "";

        /// <summary>
        /// Each StageStartInfo is a length-delimited field 2, appended on read.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"infos")]
        public global::System.Collections.Generic.List<StageStartInfo> infos { get; } = new global::System.Collections.Generic.List<StageStartInfo>();

        [global::ProtoBuf.ProtoContract(Name = @"StageStartInfo")]
        public partial class StageStartInfo : global::ProtoBuf.IExtensible
        {
            /// <summary>
            /// Each start entry holds its own unknown fields.
            /// </summary>
            private global::ProtoBuf.IExtension __pbn__extensionData;
            global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            }

            /// <summary>
            /// Key 0x08; 0 is omitted.
            /// </summary>
            [global::ProtoBuf.ProtoMember(1, Name = @"stage_id")]
            public int stage_id { get; set; }

            /// <summary>
            /// Field 2, a long varint under key 0x10.
            /// </summary>
            [global::ProtoBuf.ProtoMember(2, Name = @"start_time")]
            public long start_time { get; set; }

            /// <summary>
            /// Written unpacked with one key per element because the member is not marked packed;
            /// reading adds to whatever the list already holds.
            /// </summary>
            [global::ProtoBuf.ProtoMember(3, Name = @"used_booster")]
            public global::System.Collections.Generic.List<int> used_booster { get; } = new global::System.Collections.Generic.List<int>();

            /// <summary>
            /// Field 4 varint, key 0x20; a value of 0 is not written.
            /// </summary>
            [global::ProtoBuf.ProtoMember(4, Name = @"play_gold")]
            public int play_gold { get; set; }
        }
    }
}
