// Network message, written in the style that protogen generates for protobuf-net.
namespace c2s
{
    [global::ProtoBuf.ProtoContract(Name = @"CashBuy")]
    public partial class CashBuy : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            // Returns null when createIfMissing is false and no unknown fields arrived; otherwise
            // the store in the field above is created on first use.
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [global::ProtoBuf.ProtoMember(1, Name = @"session_key")]
        [global::System.ComponentModel.DefaultValue("")]
        public string session_key { get; set; } = "";

        /// <summary>
        /// Zero is protobuf-net's implicit default and is left off the wire, so a shop_id of 0 and
        /// a missing field read back the same.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"shop_id")]
        public int shop_id { get; set; }
    }
}
