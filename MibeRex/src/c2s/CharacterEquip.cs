// Network message, written in the style that protogen generates for protobuf-net.
namespace c2s
{
    [global::ProtoBuf.ProtoContract(Name = @"CharacterEquip")]
    public partial class CharacterEquip : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Lazily allocated holder for undeclared fields, filled only through the method below.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// If the field is absent, the initializer's "" stays in place after a read, matching the
        /// DefaultValue that suppresses it on write.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"session_key")]
        [global::System.ComponentModel.DefaultValue("")]
        public string session_key { get; set; } = "";

        /// <summary>
        /// Each element is serialized as its own embedded message under key 0x12, so the count on
        /// the wire equals the list's Count.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"infos")]
        public global::System.Collections.Generic.List<CharacterEquipInfo> infos { get; } = new global::System.Collections.Generic.List<CharacterEquipInfo>();

        [global::ProtoBuf.ProtoContract(Name = @"CharacterEquipInfo")]
        public partial class CharacterEquipInfo : global::ProtoBuf.IExtensible
        {
            /// <summary>
            /// Each entry keeps its own unknown fields, independent of the enclosing
            /// CharacterEquip.
            /// </summary>
            private global::ProtoBuf.IExtension __pbn__extensionData;
            global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            }

            [global::ProtoBuf.ProtoMember(1, Name = @"char_id")]
            public int char_id { get; set; }

            /// <summary>
            /// 64-bit varint under key byte 0x10 (field 2, wire type 0); it can hold values beyond
            /// the int range that the other members allow.
            /// </summary>
            [global::ProtoBuf.ProtoMember(2, Name = @"equip_time")]
            public long equip_time { get; set; }
        }
    }
}
