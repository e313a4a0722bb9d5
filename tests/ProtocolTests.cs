/*
 * Checks that ProtocolManager gives each registered message type an id that maps back to that
 * type, and that a message written to a stream reads back by that id with its nested lists intact;
 * an unregistered type has no id.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

public class ProtocolTests
{
    [Fact]
    public void RegisteredMessagesGetDistinctIdsAndRoundTrip()
    {
        var manager = new ProtocolManager();
        uint id = manager.GetMessageID(typeof(c2s.StageClear));
        Assert.Equal(ProtocolManager.GenerateID("c2s.StageClear"), id);
        Assert.Equal(typeof(c2s.StageClear), manager.GetMessageType(id));
        // The two StageClear types share a class name in different namespaces, so distinct ids
        // show that the id depends on the qualified name.
        Assert.NotEqual(id, manager.GetMessageID(typeof(s2c.StageClear)));

        var packet = new c2s.StageClear { session_key = "key" };
        var info = new c2s.StageClear.StageClearInfo { stage_id = 7, score = 1234, star = 3, clear_time = 1700000000L, turn = 12, mix_special = 2 };
        info.used_booster.Add(4);
        info.used_booster.Add(9);
        info.rewards.Add(new c2s.Reward { type = 1, param1 = 100, param2 = 0 });
        packet.infos.Add(info);

        var stream = new MemoryStream();
        manager.Serialize(stream, packet);
        // Rewind the stream, or the read would start at the end of what was just written.
        stream.Position = 0;
        var back = (c2s.StageClear)manager.GetMessage(id, stream);

        Assert.Equal("key", back.session_key);
        var got = Assert.Single(back.infos);
        // Boxed values also compare by type, hence the long literal for clear_time.
        Assert.Equal(new object[] { 7, 1234, 3, 1700000000L, 12, 2 }, new object[] { got.stage_id, got.score, got.star, got.clear_time, got.turn, got.mix_special });
        Assert.Equal(new List<int> { 4, 9 }, got.used_booster);
        Assert.Equal(100, Assert.Single(got.rewards).param1);
    }

    [Fact]
    public void UnregisteredTypeHasNoId()
    {
        var manager = new ProtocolManager();
        Assert.Throws<KeyNotFoundException>(() => manager.GetMessageID(typeof(c2s.Reward)));
    }
}
