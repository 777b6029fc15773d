/*
 * Checks that Parse turns the number of a defined StrobePosition into that member and gives Init
 * for an undefined number or null, but throws FormatException on text. It also checks that
 * getValuesWithoutInit lists the AlarmLevel members other than Init in a fixed order.
 */
using System;
using TORRIVAN;
using Xunit;
using static TORRIVAN.ConnectBoxSettings;

public class ConnectBoxSettingsTests
{
    [Fact]
    public void ParseGivesTheDefinedMemberElseInitAndThrowsOnText()
    {
        Assert.Equal(StrobePosition.Bottom, ConnectBoxSettings.Parse<StrobePosition>("1"));
        Assert.Equal(StrobePosition.Init, ConnectBoxSettings.Parse<StrobePosition>("2"));
        Assert.Equal(StrobePosition.Init, ConnectBoxSettings.Parse<StrobePosition>(null));
        Assert.Throws<FormatException>(() => ConnectBoxSettings.Parse<StrobePosition>("Top"));
    }

    [Fact]
    public void GetValuesWithoutInitGivesTheValuesInOrder()
    {
        Assert.Equal(new[] { AlarmLevel.LowLevel, AlarmLevel.ImportantAlarm, AlarmLevel.UrgentAlarm }, getValuesWithoutInit<AlarmLevel>());
    }
}
