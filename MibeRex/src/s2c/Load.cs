// Network message, written in the style that protogen generates for protobuf-net.
namespace s2c
{
    [global::ProtoBuf.ProtoContract(Name = @"Load")]
    public partial class Load : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Holds any field numbers outside 1 to 12 that arrive, so writing this instance again
        /// keeps them.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [global::ProtoBuf.ProtoMember(1, Name = @"err")]
        public int err { get; set; }

        /// <summary>
        /// Nested message, field 2 (tag 0x12); it is null when absent and skipped on write when
        /// null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"info")]
        public UserInfo info { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"info_last_modified_time")]
        public long info_last_modified_time { get; set; }

        /// <summary>
        /// Get-only list: the reader adds each field 4 entry to it, so merging a second payload
        /// into the same instance appends rather than replaces.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name = @"stages")]
        public global::System.Collections.Generic.List<StageClearInfo> stages { get; } = new global::System.Collections.Generic.List<StageClearInfo>();

        [global::ProtoBuf.ProtoMember(5, Name = @"stage_plays")]
        public global::System.Collections.Generic.List<StagePlayInfo> stage_plays { get; } = new global::System.Collections.Generic.List<StagePlayInfo>();

        /// <summary>
        /// Repeated messages cannot be packed, so each StarBoxInfo costs its own tag byte 0x32 plus
        /// a length.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, Name = @"starboxes")]
        public global::System.Collections.Generic.List<StarBoxInfo> starboxes { get; } = new global::System.Collections.Generic.List<StarBoxInfo>();

        [global::ProtoBuf.ProtoMember(7, Name = @"ports")]
        public global::System.Collections.Generic.List<PortInfo> ports { get; } = new global::System.Collections.Generic.List<PortInfo>();

        [global::ProtoBuf.ProtoMember(8, Name = @"stage_last_modified_time")]
        public long stage_last_modified_time { get; set; }

        [global::ProtoBuf.ProtoMember(9, Name = @"boosters")]
        public global::System.Collections.Generic.List<BoosterInfo> boosters { get; } = new global::System.Collections.Generic.List<BoosterInfo>();

        [global::ProtoBuf.ProtoMember(10, Name = @"boosters_last_modified_time")]
        public long boosters_last_modified_time { get; set; }

        /// <summary>
        /// Field 11, tag 0x5A; keeping numbers at 15 or less keeps every tag in this message to one
        /// byte.
        /// </summary>
        [global::ProtoBuf.ProtoMember(11, Name = @"characters")]
        public global::System.Collections.Generic.List<CharacterInfo> characters { get; } = new global::System.Collections.Generic.List<CharacterInfo>();

        /// <summary>
        /// Field 12 is the highest here; a new field must take a number not used above, since the
        /// wire carries numbers, not names.
        /// </summary>
        [global::ProtoBuf.ProtoMember(12, Name = @"characters_last_modified_time")]
        public long characters_last_modified_time { get; set; }
    }
}
