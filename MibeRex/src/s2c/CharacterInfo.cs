// Network message, written in the style that protogen generates for protobuf-net.
namespace s2c
{
    [global::ProtoBuf.ProtoContract(Name = @"CharacterInfo")]
    public partial class CharacterInfo : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Fields 1 to 4 each fit a one-byte tag because their numbers are 15 or less; char_id 3
        /// with level 2 encodes as 08 03 18 02, with the zeros skipped.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"char_id")]
        public int char_id { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"num")]
        public int num { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"level")]
        public int level { get; set; }

        /// <summary>
        /// Any of these fields absent on the wire, such as an exp of 0, reads back as 0, so 0 and
        /// absent cannot be told apart.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name = @"exp")]
        public int exp { get; set; }
    }
}
