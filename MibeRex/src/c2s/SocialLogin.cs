// Network message, written in the style that protogen generates for protobuf-net.
namespace c2s
{
    [global::ProtoBuf.ProtoContract(Name = @"SocialLogin")]
    public partial class SocialLogin : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Lazily created holder for fields that this contract does not name.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Field 1, length-delimited, key 0x0A; omitted when "".
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"new_username")]
        [global::System.ComponentModel.DefaultValue("")]
        public string new_username { get; set; } = "";

        /// <summary>
        /// Field 2, key 0x12; an empty string is not written, so a reader sees "" whether it was
        /// sent empty or not at all.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"old_username")]
        [global::System.ComponentModel.DefaultValue("")]
        public string old_username { get; set; } = "";
    }
}
