// Network message, written in the style that protogen generates for protobuf-net.
namespace c2s
{
    [global::ProtoBuf.ProtoContract(Name = @"BoosterBuy")]
    public partial class BoosterBuy : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Stores fields that this contract does not declare, so they are kept when a message is
        /// read and written again.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Field numbers, not names, identify fields on the wire, so changing one breaks
        /// compatibility with the other side. Because of the DefaultValue, an empty key is not
        /// written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"session_key")]
        [global::System.ComponentModel.DefaultValue("")]
        public string session_key { get; set; } = "";

        /// <summary>
        /// A get-only list: deserialisation appends to it, so callers add entries rather than
        /// assign a list. Each entry describes one booster purchase.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"infos")]
        public global::System.Collections.Generic.List<BoosterBuyInfo> infos { get; } = new global::System.Collections.Generic.List<BoosterBuyInfo>();

        [global::ProtoBuf.ProtoContract(Name = @"BoosterBuyInfo")]
        public partial class BoosterBuyInfo : global::ProtoBuf.IExtensible
        {
            private global::ProtoBuf.IExtension __pbn__extensionData;
            global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            }

            /// <summary>
            /// Field numbers 1 to 5 of the nested message are independent of those in the outer
            /// message.
            /// </summary>
            [global::ProtoBuf.ProtoMember(1, Name = @"booster_id")]
            public int booster_id { get; set; }

            [global::ProtoBuf.ProtoMember(2, Name = @"amount")]
            public int amount { get; set; }

            /// <summary>
            /// Sent as a 64-bit integer; unset values are 0, which protobuf-net leaves out of the
            /// message.
            /// </summary>
            [global::ProtoBuf.ProtoMember(3, Name = @"buy_time")]
            public long buy_time { get; set; }

            [global::ProtoBuf.ProtoMember(4, Name = @"price_type")]
            public int price_type { get; set; }

            [global::ProtoBuf.ProtoMember(5, Name = @"price_param")]
            public int price_param { get; set; }
        }
    }
}
