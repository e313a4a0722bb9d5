// Network message, written in the style that protogen generates for protobuf-net.
namespace c2s
{
    [global::ProtoBuf.ProtoContract(Name = @"StageLog")]
    public partial class StageLog : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Keeps undeclared fields so that they are re-emitted on serialization.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Field 1, key 0x0A, skipped when empty.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"session_key")]
        [global::System.ComponentModel.DefaultValue("")]
        public string session_key { get; set; } = "";

        /// <summary>
        /// Carried as one string rather than a repeated field, so any structure inside it is up to
        /// the sender and receiver; key 0x12.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"in_game_booster")]
        [global::System.ComponentModel.DefaultValue("")]
        public string in_game_booster { get; set; } = "";

        /// <summary>
        /// Field 3, key 0x1A; an empty value is omitted like the other strings.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"ready_booster")]
        [global::System.ComponentModel.DefaultValue("")]
        public string ready_booster { get; set; } = "";

        /// <summary>
        /// false is the default and is not written; true goes out as key 0x20 followed by the byte
        /// 0x01.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name = @"is_cleared")]
        public bool is_cleared { get; set; }

        [global::ProtoBuf.ProtoMember(5, Name = @"retry")]
        public int retry { get; set; }

        [global::ProtoBuf.ProtoMember(6, Name = @"score")]
        public int score { get; set; }

        /// <summary>
        /// Field 7, key 0x3A (7 &lt;&lt; 3 | 2); an empty name is omitted.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7, Name = @"stage_internal_name")]
        [global::System.ComponentModel.DefaultValue("")]
        public string stage_internal_name { get; set; } = "";

        [global::ProtoBuf.ProtoMember(8, Name = @"star_number")]
        public int star_number { get; set; }

        [global::ProtoBuf.ProtoMember(9, Name = @"used_card")]
        public int used_card { get; set; }

        /// <summary>
        /// Field 10 uses key 0x50, which still fits in one byte since field numbers below 16 need
        /// only one key byte.
        /// </summary>
        [global::ProtoBuf.ProtoMember(10, Name = @"used_turn")]
        public int used_turn { get; set; }
    }
}
