using UnityEngine;
using Xunit;

public class SmokeTests
{
    [Fact]
    public void HomeLoads()
    {
        World.Start();
        HomeScene home = World.OpenHome();
        Assert.Null(EngineHost.LastException);
        Assert.Equal(7, home.Tabs.mCategoryList.categoryList.Length);
        System.Console.WriteLine(string.Join("\n", EngineHost.Log));
    }
}
