/*
 * Feeds scripted commands to the player and checks its text output for a completed login and for
 * an empty-password refusal.
 */
using Xunit;

/// <summary>A1 boot and A2 login, from the player's start.</summary>
public class StartTests
{
    [Fact]
    public void BootExtractsResourcesThenLoginFillsTheHeader()
    {
        string o = PlayerRun.Run(PlayerRun.Login + "quit\n");
        Assert.Contains("[scene] main", o);
        Assert.Contains("MainCameraUM/jinBi: 5000", o);
        Assert.Contains("MainCameraUM/nickName: 魔谷勇者", o);
        Assert.Contains("MainCameraUM/vipText: VIP1", o);
        Assert.Contains("登錄完成", o);
    }

    [Fact]
    public void EmptyPasswordIsRefusedBeforeAnyRequest()
    {
        // Only the user name is typed, so the password stays empty when Login.LoginGo is called.
        string o = PlayerRun.Run("wait 60\ntype Window/login/uname tester\ncall Window/login Login.LoginGo\nquit\n");
        Assert.Contains("請輸入賬號密碼", o);
        Assert.DoesNotContain("xingLogin", o);
    }
}
