// Network message, written in the style that protogen generates for protobuf-net.
namespace c2s
{
    [global::ProtoBuf.ProtoContract(Name = @"CharacterLevelUp")]
    public partial class CharacterLevelUp : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Kept null until protobuf-net needs somewhere to keep fields this contract does not list.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Field 1, length-delimited; an empty value is skipped on write because it equals the
        /// declared default.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"session_key")]
        [global::System.ComponentModel.DefaultValue("")]
        public string session_key { get; set; } = "";

        /// <summary>
        /// Appended to while reading, never replaced; an empty list adds no bytes to the message.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"infos")]
        public global::System.Collections.Generic.List<CharacterLevelUpInfo> infos { get; } = new global::System.Collections.Generic.List<CharacterLevelUpInfo>();

        [global::ProtoBuf.ProtoContract(Name = @"CharacterLevelUpInfo")]
        public partial class CharacterLevelUpInfo : global::ProtoBuf.IExtensible
        {
            /// <summary>
            /// Separate unknown-field store for each level-up entry.
            /// </summary>
            private global::ProtoBuf.IExtension __pbn__extensionData;
            global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            }

            [global::ProtoBuf.ProtoMember(1, Name = @"char_id")]
            public int char_id { get; set; }

            /// <summary>
            /// Written only when non-zero, under key byte 0x10.
            /// </summary>
            [global::ProtoBuf.ProtoMember(2, Name = @"new_level")]
            public int new_level { get; set; }

            /// <summary>
            /// Zero values are omitted, so a reader cannot tell a 0 from a field that was never
            /// sent.
            /// </summary>
            [global::ProtoBuf.ProtoMember(3, Name = @"used_gold")]
            public int used_gold { get; set; }

            /// <summary>
            /// Field 4, key byte 0x20; the same zero-omission rule applies as for used_gold.
            /// </summary>
            [global::ProtoBuf.ProtoMember(4, Name = @"used_card")]
            public int used_card { get; set; }

            /// <summary>
            /// Field 5 varint with key byte 0x28; because it is a long, it uses the full 64-bit
            /// range.
            /// </summary>
            [global::ProtoBuf.ProtoMember(5, Name = @"levelup_time")]
            public long levelup_time { get; set; }
        }
    }
}
