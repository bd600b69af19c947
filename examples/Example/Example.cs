using System;
using System.Runtime.Remoting;
using garreno;

/// <summary>
/// Creates the manager in the default domain, hands it to a second domain, and shows that the
/// second domain holds a proxy to that one manager.
/// </summary>
static class Example
{
    static void Main()
    {
        BraneZaAppDomainManager.InitializeSingleton(null);
        Report();

        AppDomain second = AppDomain.CreateDomain("Second");
        second.SetData("manager", BraneZaAppDomainManager.gManager);
        second.DoCallBack(JoinManager);
        AppDomain.Unload(second);
    }

    static void JoinManager()
    {
        BraneZaAppDomainManager.InitializeSingleton((BraneZaAppDomainManager)AppDomain.CurrentDomain.GetData("manager"));
        Report();
    }

    static void Report()
    {
        Console.WriteLine("{0}: manager is a proxy: {1}", AppDomain.CurrentDomain.FriendlyName,
            RemotingServices.IsTransparentProxy(BraneZaAppDomainManager.gManager));
    }
}
