/*
 * Holds one process-wide remotable manager that is either supplied by the caller or created here,
 * and forwards a native pointer to Module1.yg. The private constructor means new instances come
 * only through InitializeSingleton.
 */
using System;
using System.Security;
using System.Security.Principal;
using System.Security.Permissions;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Channels;

namespace garreno
{
    public class BraneZaAppDomainManager : MarshalByRefObject
    {
        public static BraneZaAppDomainManager gManager = null;

        [SecurityPermissionAttribute(SecurityAction.Demand, Flags = SecurityPermissionFlag.Infrastructure)]
        public override object InitializeLifetimeService()
        {
            // This ensures the object will live indefinitely once it has been hydrated across a .NET remoting channel.
            ILease lease = (ILease)base.InitializeLifetimeService();
            if (lease.CurrentState == LeaseState.Initial)
            {
                // Lease settings can be changed only while the lease is still Initial, so later
                // activations keep the lease as it is.
                lease.InitialLeaseTime = TimeSpan.Zero;
            }

            return lease;
        }

        public static void InitializeSingleton(BraneZaAppDomainManager existingBraneZaAppDomainManager)
        {
            // Each call overwrites gManager; passing null creates a fresh local instance.
            if (existingBraneZaAppDomainManager != null)
            {
                gManager = existingBraneZaAppDomainManager;
            }
            else
            {
                gManager = new BraneZaAppDomainManager();
            }
        }

        unsafe private Int32 MarhsalCallToDefaultAppDomain(IntPtr functionToCall)
        {
            // The raw address is reinterpreted as a NativeClassBlock pointer without any check.
            return Module1.yg((std.NativeClassBlock*) functionToCall.ToPointer());
        }

        private BraneZaAppDomainManager()
        {
        }
    }
}
