/*
 * Loads one named specifications assembly from a caller-given directory when the runtime cannot
 * resolve it by itself. The constructor subscribes the handler to the current AppDomain's
 * AssemblyResolve event, and Dispose removes it, so resolution help lasts exactly as long as the
 * object.
 */
using System;
using System.Reflection;
using System.IO;

class SpecificationsAssemblyResolver : IDisposable
{
    string _specificationsAssemblyPath;
    public SpecificationsAssemblyResolver(String specificationsAssemblyPath)
    {
        _specificationsAssemblyPath = specificationsAssemblyPath;
        AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolveEventHandler;
    }

    void InternalDispose()
    {
        AppDomain.CurrentDomain.AssemblyResolve -= AssemblyResolveEventHandler;
    }

    Assembly AssemblyResolveEventHandler(object sender, ResolveEventArgs args)
    {
        try
        {
            AssemblyName assemblyRequested = new AssemblyName(args.Name);
            if (String.Equals(assemblyRequested.Name, "NationalInstruments.Semiconductor.Specifications"))
            {
                Assembly retAsm = Assembly.LoadFrom(System.IO.Path.Combine(_specificationsAssemblyPath, "NationalInstruments.Semiconductor.Specifications" + ".dll"));

                // The loaded file is returned only when its full name equals the requested one; a
                // request carrying a partial name therefore gets null.
                if (retAsm.FullName == args.Name)
                {
                    return retAsm;
                }
            }
        }
        catch (Exception)
        {
        }
        // Any exception, such as a malformed name or a missing file, is swallowed and null lets
        // resolution fail normally.
        return null;
    }

    #region IDisposable Members

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            InternalDispose();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion
}
