using System.Linq;
using UnityEngine;
using Xunit;

public class PlayLevelTests
{
    [Fact]
    public void DraggedPointsSentAtNeutralSphereCostItHp()
    {
        var device = Play.Load("level1");
        device.Wait(15);
        var player = Play.Find<Sphere>("player sphere");
        var neutral = Play.Find<Sphere>("neutral sphere");
        var corner = Play.Pixel(player.transform.position + new Vector3(-4, -4, 0));
        var across = Play.Pixel(player.transform.position + new Vector3(4, 4, 0));
        device.Drag(corner.x, corner.y, across.x, across.y);
        int selected = Selector.Instance.selectedPoints.Count;
        Assert.True(selected >= 10, "selected " + selected);

        var target = Play.Pixel(neutral.transform.position);
        device.Tap(target.x, target.y);
        device.Wait(5);

        Assert.Equal(30 - selected, neutral.Hp);
    }
}
