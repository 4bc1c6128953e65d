using Quavolia.Common.Network;
using Xunit;

public class JsonTests
{
    [Fact]
    public void PropertyBagRoundTripsThroughMiniJson()
    {
        var bag = new JSONPropertyBag();
        bag["name"] = "Ann \"A\"";
        bag["count"] = 3;
        bag["on"] = true;
        var text = MiniJSON.jsonEncode(bag);
        var back = (JSONPropertyBag)MiniJSON.jsonDecode(text);
        Assert.Equal("Ann \"A\"", back.GetValueAsString("name"));
        Assert.Equal(3, back.GetValueAsInt32("count"));
        Assert.True(back.GetValueAsBoolean("on"));
    }
}
