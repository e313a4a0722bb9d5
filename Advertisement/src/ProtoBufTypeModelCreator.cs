/*
 * Builds a protobuf-net type model that registers the client-to-server (c2s) and server-to-client
 * (s2c) message types, including several nested info types. It then compiles that model into a
 * standalone serializer assembly on disk. All registration has to happen before the single Compile
 * call, because the compiled assembly covers only the types the model knows at that moment.
 */
using ProtoBuf.Meta;
using System.IO;

public static class ProtoBufTypeModelCreator {
    /// <summary>
    /// className names the generated serializer type and fileName is the output assembly path. Each
    /// call starts from a new, empty model.
    /// </summary>
    public static void CreateTypeModelDLL(string className, string fileName) {
        
		// TypeModel.Create returns an independent model instead of RuntimeTypeModel.Default, so
		// these registrations stay out of the default model.
		RuntimeTypeModel runtime = ProtoBuf.Meta.TypeModel.Create();
		// Passing true applies default behaviour, so each type's members are configured from its
		// own attributes. A message left off this list has no serializer in the compiled output.
		runtime.Add(typeof(c2s.Reward), true);
		runtime.Add(typeof(c2s.VersionInfo), true);
		runtime.Add(typeof(c2s.Login), true);
		runtime.Add(typeof(c2s.RegisterPushId), true);
		runtime.Add(typeof(c2s.RegisterCountryCode), true);
		runtime.Add(typeof(c2s.SocialLogin), true);
		runtime.Add(typeof(c2s.Load), true);
		runtime.Add(typeof(c2s.LoadFriends), true);
		runtime.Add(typeof(c2s.StageLog), true);
		runtime.Add(typeof(c2s.StageStart), true);
		// Nested info types are registered explicitly beside the request type that contains them.
		runtime.Add(typeof(c2s.StageStart.StageStartInfo), true);
		runtime.Add(typeof(c2s.StageClear), true);
		runtime.Add(typeof(c2s.StageClear.StageClearInfo), true);
		runtime.Add(typeof(c2s.StageFail), true);
		runtime.Add(typeof(c2s.StageFail.StageFailInfo), true);
		runtime.Add(typeof(c2s.StageAllReset), true);
		runtime.Add(typeof(c2s.BoosterBuy), true);
		runtime.Add(typeof(c2s.BoosterBuy.BoosterBuyInfo), true);
		runtime.Add(typeof(c2s.BoosterUse), true);
		runtime.Add(typeof(c2s.BoosterUse.BoosterUseInfo), true);
		runtime.Add(typeof(c2s.StarBoxReceive), true);
		runtime.Add(typeof(c2s.StarBoxReceive.StarBoxReceiveInfo), true);
		runtime.Add(typeof(c2s.TreasureOpen), true);
		runtime.Add(typeof(c2s.TreasureOpen.TreasureOpenInfo), true);
		runtime.Add(typeof(c2s.CashBuy), true);
		runtime.Add(typeof(c2s.GoldBuy), true);
		runtime.Add(typeof(c2s.PortOpen), true);
		runtime.Add(typeof(c2s.PortOpen.PortOpenInfo), true);
		runtime.Add(typeof(c2s.ReceiveMessage), true);
		runtime.Add(typeof(c2s.ReceiveMessage.ReceiveMessageInfo), true);
		runtime.Add(typeof(c2s.CharacterEquip), true);
		runtime.Add(typeof(c2s.CharacterEquip.CharacterEquipInfo), true);
		runtime.Add(typeof(c2s.CharacterLevelUp), true);
		runtime.Add(typeof(c2s.CharacterLevelUp.CharacterLevelUpInfo), true);
		runtime.Add(typeof(c2s.CharacterConvert), true);
		runtime.Add(typeof(c2s.CharacterConvert.CharacterConvertInfo), true);
		// Responses reuse several request names, such as Reward and Login, but they are distinct
		// types in the s2c namespace and need their own entries.
		runtime.Add(typeof(s2c.SessionInfo), true);
		runtime.Add(typeof(s2c.UserInfo), true);
		runtime.Add(typeof(s2c.FriendInfo), true);
		runtime.Add(typeof(s2c.StageClearInfo), true);
		runtime.Add(typeof(s2c.StagePlayInfo), true);
		runtime.Add(typeof(s2c.BoosterInfo), true);
		runtime.Add(typeof(s2c.StarBoxInfo), true);
		runtime.Add(typeof(s2c.PortInfo), true);
		runtime.Add(typeof(s2c.CharacterInfo), true);
		runtime.Add(typeof(s2c.MessageInfo), true);
		runtime.Add(typeof(s2c.Reward), true);
		runtime.Add(typeof(s2c.VersionInfo), true);
		runtime.Add(typeof(s2c.Login), true);
		runtime.Add(typeof(s2c.RegisterPushId), true);
		runtime.Add(typeof(s2c.RegisterCountryCode), true);
		runtime.Add(typeof(s2c.SocialLogin), true);
		runtime.Add(typeof(s2c.Load), true);
		runtime.Add(typeof(s2c.LoadFriends), true);
		runtime.Add(typeof(s2c.StageStart), true);
		runtime.Add(typeof(s2c.StageClear), true);
		runtime.Add(typeof(s2c.StageFail), true);
		runtime.Add(typeof(s2c.StageAllReset), true);
		runtime.Add(typeof(s2c.BoosterBuy), true);
		runtime.Add(typeof(s2c.BoosterUse), true);
		runtime.Add(typeof(s2c.StarBoxReceive), true);
		runtime.Add(typeof(s2c.TreasureOpen), true);
		runtime.Add(typeof(s2c.CashBuy), true);
		runtime.Add(typeof(s2c.GoldBuy), true);
		runtime.Add(typeof(s2c.PortOpen), true);
		runtime.Add(typeof(s2c.ReceiveMessage), true);
		runtime.Add(typeof(s2c.CharacterEquip), true);
		runtime.Add(typeof(s2c.CharacterLevelUp), true);
		runtime.Add(typeof(s2c.CharacterConvert), true);
		// Compile writes the assembly to fileName, so every Add must come before this line.
		runtime.Compile(className, fileName);
    }
}
