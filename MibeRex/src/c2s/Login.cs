// Network message, written in the style that protogen generates for protobuf-net.
namespace c2s
{
    [global::ProtoBuf.ProtoContract(Name = @"Login")]
    public partial class Login : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Keeps undeclared fields so that re-serializing a received Login reproduces them.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Field 1 uses key 0x0A; an empty username equals the DefaultValue and is omitted.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"username")]
        [global::System.ComponentModel.DefaultValue("")]
        public string username { get; set; } = "";

        /// <summary>
        /// Key byte 0x12, then a length and the UTF-8 bytes; an empty value is left off in the same
        /// way as username.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"password")]
        [global::System.ComponentModel.DefaultValue("")]
        public string password { get; set; } = "";
    }
}
