// Network message, written in the style that protogen generates for protobuf-net.
namespace s2c
{
    [global::ProtoBuf.ProtoContract(Name = @"BoosterInfo")]
    public partial class BoosterInfo : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Keeps wire fields with undeclared numbers so a re-serialized copy still carries them;
        /// null until first needed.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Field 1 as a varint: booster_id 5 goes out as bytes 08 05, and a value of 0 is not
        /// written at all.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"booster_id")]
        public int booster_id { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"count")]
        public int count { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"last_update_time")]
        public long last_update_time { get; set; }
    }
}
