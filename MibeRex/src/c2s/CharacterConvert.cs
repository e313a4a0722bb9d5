// Network message, written in the style that protogen generates for protobuf-net.
namespace c2s
{
    [global::ProtoBuf.ProtoContract(Name = @"CharacterConvert")]
    public partial class CharacterConvert : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Stores fields that are unknown to this class so that deserializing and then serializing
        /// again does not drop them.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Members are identified on the wire by their field numbers, not by the property or Name
        /// text, so renumbering breaks exchange with the other side while renaming does not.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"session_key")]
        [global::System.ComponentModel.DefaultValue("")]
        public string session_key { get; set; } = "";

        /// <summary>
        /// Repeated field 2: entries are appended as they are read, so deserializing into an
        /// instance that already has entries adds to them.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"infos")]
        public global::System.Collections.Generic.List<CharacterConvertInfo> infos { get; } = new global::System.Collections.Generic.List<CharacterConvertInfo>();

        [global::ProtoBuf.ProtoContract(Name = @"CharacterConvertInfo")]
        public partial class CharacterConvertInfo : global::ProtoBuf.IExtensible
        {
            /// <summary>
            /// The nested message has its own unknown-field store, separate from the outer
            /// message's store.
            /// </summary>
            private global::ProtoBuf.IExtension __pbn__extensionData;
            global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            }

            [global::ProtoBuf.ProtoMember(1, Name = @"char_id")]
            public int char_id { get; set; }

            [global::ProtoBuf.ProtoMember(2, Name = @"used_card")]
            public int used_card { get; set; }

            /// <summary>
            /// Plain int32 varint: values from 0 to 127 take one byte after the key, while a
            /// negative value such as -1 takes ten.
            /// </summary>
            [global::ProtoBuf.ProtoMember(3, Name = @"add_mileage")]
            public int add_mileage { get; set; }
        }
    }
}
