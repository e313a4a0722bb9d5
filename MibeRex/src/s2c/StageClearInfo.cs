// Network message, written in the style that protogen generates for protobuf-net.
namespace s2c
{
    [global::ProtoBuf.ProtoContract(Name = @"StageClearInfo")]
    public partial class StageClearInfo : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Four varint fields with tags 08, 10, 18 and 20; stage_id 1, score 500, star 3 encodes as
        /// 08 01 10 F4 03 18 03, and play_count 0 is skipped.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"stage_id")]
        public int stage_id { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"score")]
        public int score { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"star")]
        public int star { get; set; }

        /// <summary>
        /// An absent play_count reads back as 0; this type is also the element type of Load.stages
        /// and FriendInfo.stage.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name = @"play_count")]
        public int play_count { get; set; }
    }
}
