// Network message, written in the style that protogen generates for protobuf-net.
namespace s2c
{
    [global::ProtoBuf.ProtoContract(Name = @"UserInfo")]
    public partial class UserInfo : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Keeps unknown field numbers for re-serializing.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// gold, essence and heart are long, so counts past the int range survive; 0 in any of them
        /// is left off the wire.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"gold")]
        public long gold { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"essence")]
        public long essence { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"heart")]
        public long heart { get; set; }

        [global::ProtoBuf.ProtoMember(4, Name = @"last_heart_update_time")]
        public long last_heart_update_time { get; set; }

        [global::ProtoBuf.ProtoMember(5, Name = @"last_treasure_open_time")]
        public long last_treasure_open_time { get; set; }

        /// <summary>
        /// card_mileage and equipped_card switch to int; field 6 uses tag 0x30 and field 7 uses tag
        /// 0x38.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, Name = @"card_mileage")]
        public int card_mileage { get; set; }

        [global::ProtoBuf.ProtoMember(7, Name = @"equipped_card")]
        public int equipped_card { get; set; }

        /// <summary>
        /// Length-delimited field 8 (tag 0x42); "" is both the default and the initial value, so an
        /// empty push_id is not sent and a missing one reads as "".
        /// </summary>
        [global::ProtoBuf.ProtoMember(8, Name = @"push_id")]
        [global::System.ComponentModel.DefaultValue("")]
        public string push_id { get; set; } = "";

        /// <summary>
        /// Field 9, tag 0x4A; the same empty-string rule applies as for push_id.
        /// </summary>
        [global::ProtoBuf.ProtoMember(9, Name = @"country_code")]
        [global::System.ComponentModel.DefaultValue("")]
        public string country_code { get; set; } = "";
    }
}
