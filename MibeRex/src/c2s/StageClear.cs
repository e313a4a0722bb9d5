// Network message, written in the style that protogen generates for protobuf-net.
namespace c2s
{
    [global::ProtoBuf.ProtoContract(Name = @"StageClear")]
    public partial class StageClear : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Allocated on first request so that unknown fields are kept across a round trip.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// An empty value is suppressed by the DefaultValue, and a read leaves the "" initializer
        /// untouched when the field is absent.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"session_key")]
        [global::System.ComponentModel.DefaultValue("")]
        public string session_key { get; set; } = "";

        /// <summary>
        /// Get-only list, added to during reading; the entries keep the order in which they
        /// appeared on the wire.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"infos")]
        public global::System.Collections.Generic.List<StageClearInfo> infos { get; } = new global::System.Collections.Generic.List<StageClearInfo>();

        [global::ProtoBuf.ProtoContract(Name = @"StageClearInfo")]
        public partial class StageClearInfo : global::ProtoBuf.IExtensible
        {
            /// <summary>
            /// Each clear entry stores its own unknown fields.
            /// </summary>
            private global::ProtoBuf.IExtension __pbn__extensionData;
            global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            }

            /// <summary>
            /// Key 0x08; a stage_id of 0 is not written.
            /// </summary>
            [global::ProtoBuf.ProtoMember(1, Name = @"stage_id")]
            public int stage_id { get; set; }

            [global::ProtoBuf.ProtoMember(2, Name = @"score")]
            public int score { get; set; }

            [global::ProtoBuf.ProtoMember(3, Name = @"star")]
            public int star { get; set; }

            [global::ProtoBuf.ProtoMember(4, Name = @"clear_time")]
            public long clear_time { get; set; }

            /// <summary>
            /// Not marked packed, so each int is written with its own key byte 0x28; three boosters
            /// produce three keys and three varints.
            /// </summary>
            [global::ProtoBuf.ProtoMember(5, Name = @"used_booster")]
            public global::System.Collections.Generic.List<int> used_booster { get; } = new global::System.Collections.Generic.List<int>();

            /// <summary>
            /// Each Reward is an embedded message under key 0x32 (field 6, wire type 2) carrying
            /// that Reward's own encoded bytes.
            /// </summary>
            [global::ProtoBuf.ProtoMember(6, Name = @"rewards")]
            public global::System.Collections.Generic.List<Reward> rewards { get; } = new global::System.Collections.Generic.List<Reward>();

            /// <summary>
            /// Field 7 varint, key 0x38; omitted at 0.
            /// </summary>
            [global::ProtoBuf.ProtoMember(7, Name = @"turn")]
            public int turn { get; set; }

            /// <summary>
            /// Field 8, key 0x40; field numbers up to 15 still fit in a single key byte.
            /// </summary>
            [global::ProtoBuf.ProtoMember(8, Name = @"mix_special")]
            public int mix_special { get; set; }
        }
    }
}
