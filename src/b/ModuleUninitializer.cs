/*
 * Runs registered EventHandler callbacks when the current AppDomain unloads or the process exits.
 * A static constructor creates the shared lock and the single instance, whose constructor hooks
 * one method to both events. AddHandler pushes callbacks and the unload method runs them, both
 * under the same lock. Constrained regions and delegate preparation let this teardown code run
 * without fresh compilation.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

namespace b
{
    class ModuleUninitializer : Stack
    {
        static object @lock;

        internal static ModuleUninitializer _ModuleUninitializer;

        #region Public/Private/Internal Methods

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool monitorTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                Monitor.Enter(@lock, ref monitorTaken);
                // Preparing the delegate up front lets it run later during unload without first
                // being compiled.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (monitorTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            @lock = new Object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        ModuleUninitializer()
        {
            EventHandler handler = SingletonDomainUnload;

            AppDomain.CurrentDomain.DomainUnload += handler;
            // If both events are raised, every registered handler runs once for each.
            AppDomain.CurrentDomain.ProcessExit += handler;
        }
        [SecurityCritical]
        [PrePrepareMethod]
        void SingletonDomainUnload(Object source, EventArgs arguments)
        {
            bool monitorTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                Monitor.Enter(@lock, ref monitorTaken);

                // Stack enumeration starts at the top, so the handler added last runs first;
                // nothing is popped.
                foreach (EventHandler handler in this)
                {
                    handler(source, arguments);
                }
            }
            finally
            {
                if (monitorTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        #endregion
    } // class ModuleUninitializer
} // namespace b
