/*
 * Tests across application domains: CreateChild makes a ChildDomain in a fresh domain and unwraps
 * it to a proxy, so calls on it run in the child. A Recorder passed in from the test's domain
 * marshals by reference, so it gathers what the child's handlers do. One test checks the order in
 * which uninitialize handlers run when the child unloads. The other checks that the child shares
 * the default domain's manager as a proxy.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using b;
using garreno;
using Xunit;

namespace Program.Tests
{
    public class AppDomainTests
    {
        /// <summary>
        /// Lives in the test's domain, so handlers in a child domain record here through a proxy.
        /// </summary>
        public class Recorder : MarshalByRefObject
        {
            public readonly List<string> Calls = new List<string>();

            public void Record(string call)
            {
                Calls.Add(call);
            }
        }

        /// <summary>
        /// Created in a child domain, where it does the work the tests ask of that domain.
        /// </summary>
        public class ChildDomain : MarshalByRefObject
        {
            public void AddHandlers(Recorder recorder)
            {
                ModuleUninitializer._ModuleUninitializer.AddHandler((sender, e) => recorder.Record("first"));
                ModuleUninitializer._ModuleUninitializer.AddHandler((sender, e) => recorder.Record("second"));
            }

            public BraneZaAppDomainManager Share(BraneZaAppDomainManager existing)
            {
                BraneZaAppDomainManager.InitializeSingleton(existing);
                return BraneZaAppDomainManager.gManager;
            }

            public bool HoldsProxy()
            {
                return RemotingServices.IsTransparentProxy(BraneZaAppDomainManager.gManager);
            }
        }

        static ChildDomain CreateChild(out AppDomain domain)
        {
            // Passing the current SetupInformation gives the child the same base directory, so it
            // can load the test assembly and create the ChildDomain there.
            domain = AppDomain.CreateDomain("child", null, AppDomain.CurrentDomain.SetupInformation);
            return (ChildDomain)domain.CreateInstanceAndUnwrap(typeof(ChildDomain).Assembly.FullName, typeof(ChildDomain).FullName);
        }

        [Fact]
        public void UnloadRunsTheDomainsHandlersLastAddedFirst()
        {
            Recorder recorder = new Recorder();
            AppDomain domain;
            CreateChild(out domain).AddHandlers(recorder);

            AppDomain.Unload(domain);

            // The handler added second is expected to run first, and the one added first to run
            // last.
            Assert.Equal(new[] { "second", "first" }, recorder.Calls);
        }

        [Fact]
        public void ChildDomainHoldsAProxyToTheOneManager()
        {
            BraneZaAppDomainManager.InitializeSingleton(null);
            BraneZaAppDomainManager manager = BraneZaAppDomainManager.gManager;
            AppDomain domain;
            ChildDomain child = CreateChild(out domain);

            // Share returns the child's gManager, and a proxy that comes back into its object's
            // own domain resolves to the original object, so Assert.Same shows the child kept the
            // manager it was passed.
            Assert.Same(manager, child.Share(manager));
            Assert.True(child.HoldsProxy());
            // An initial lease time of zero means the lease never expires, so the child's proxy
            // stays valid however long that domain lives.
            Assert.Equal(TimeSpan.Zero, ((ILease)manager.InitializeLifetimeService()).InitialLeaseTime);
            AppDomain.Unload(domain);
        }
    }
}
