// Network message, written in the style that protogen generates for protobuf-net.
namespace c2s
{
    [global::ProtoBuf.ProtoContract(Name = @"Reward")]
    public partial class Reward : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Created only when unknown fields need a place to live.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Key 0x08, varint; left off when 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"type")]
        public int type { get; set; }

        /// <summary>
        /// Field 2, key 0x10, with the same zero omission.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"param1")]
        public int param1 { get; set; }

        /// <summary>
        /// The three ints are independent varints, so a Reward whose fields are all zero encodes to
        /// zero bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"param2")]
        public int param2 { get; set; }
    }
}
