/*
 * Wraps the Windows network configuration COM objects. It looks up a network adapter by its bind
 * name and writes two values into an adapter's parameter registry key. The constructor creates and
 * initializes INetCfg and asks it for the class object of network devices. The other methods use
 * that class object, and Dispose releases both objects. COM objects obtained along the way are
 * released with Marshal.ReleaseComObject, followed by GC.Collect.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace RallaLix.Model.utils
{
    public class NetCfg 
        :IDisposable
    {
        /// <summary>
        /// Both stay null from the first setup step in InitializeCom that fails.
        /// </summary>
        protected INetCfg netCfg;
        protected INetCfgClass netCfgClass;

        public NetCfg()
        {
            InitializeCom();
        }

        ~NetCfg()
        {
            Dispose();
        }

        public AdapterInfo GetAdapterInfo(string guid)
        {
            IEnumNetCfgComponent m_enumComponent = null;
            try
            {
                // Without a class object, for example after a failed setup or after Dispose, the
                // result is null.
                if (netCfgClass != null)
                {
                    if (!Win32ErrorHelper.VerifyResult(netCfgClass.EnumComponents(out m_enumComponent)))
                    {
                        return null;
                    }

                    m_enumComponent.Reset();
                    INetCfgComponent m_netCfgComponent = null;

                    // Overwritten by Next as an out argument; this starting value is never read.
                    int pceltFetched = 1024;
                    if (!Win32ErrorHelper.VerifyResult(m_enumComponent.Next(1, out m_netCfgComponent, out pceltFetched)))
                    {
                        return null;
                    }

                    // One AdapterInfo is reused for every component, and each bind name is written
                    // into it. After the loop it holds the last name fetched.
                    AdapterInfo info = new AdapterInfo();
                    bool notFound = true;
                    do
                    {
                        m_netCfgComponent.GetBindName(out info.BindName);
                        // String.Equals is ordinal and case-sensitive, so the guid argument must
                        // match the bind name's exact form.
                        if (info.BindName.Equals(guid))
                        {
                            m_netCfgComponent.GetDisplayName(out info.Name);
                            m_netCfgComponent.GetId(out info.ServiceName);
                            m_netCfgComponent.GetPnpDevNodeId(out info.PnPId);
                            notFound = false;
                        }
                        
                        if (m_netCfgComponent != null)
                        {
                            Marshal.ReleaseComObject(m_netCfgComponent);
                            m_netCfgComponent = null;
                        }
                        
                        // The loop ends on a match, or when Next fails to verify, for example when
                        // the enumeration runs out.
                        if (!notFound || !Win32ErrorHelper.VerifyResult(m_enumComponent.Next(1, out m_netCfgComponent, out pceltFetched)))
                        {
                            notFound = false;
                        }
                        else
                        {
                            notFound = true;
                        }
                        GC.Collect();
                    }
                    while (notFound);

                    // Checking the bind name again tells a match apart from running out of
                    // components.
                    return info.BindName.Equals(guid) ? info : null;

                }
            }
            catch
            {
            }
            finally
            {
                // Exceptions from the COM calls are swallowed and end in null. The enumerator is
                // released either way.
                if (m_enumComponent != null)
                {
                    Marshal.ReleaseComObject(m_enumComponent);
                    m_enumComponent = null;
                }
                GC.Collect();
            }
            return null;
        }

        public bool SetAdapterTypeAndMediaStatus(string service, string type, string mStatus)
        {
            INetCfgComponent m_netCfgComponent = null;

            try
            {
                // service is matched against component ids, the value GetAdapterInfo returns as
                // ServiceName.
                if (!Win32ErrorHelper.VerifyResult(netCfgClass.FindComponent(service, out m_netCfgComponent)))
                {
                    return false;
                }

                // Both values are DWORDs: the number the string gives is stored, not its characters.
                int status = Convert.ToInt32(mStatus), deviceType = Convert.ToInt32(type);
                IntPtr retVal;
                // Opens the component's parameter key. The handle is closed with RegCloseKey after
                // both writes.
                if (!Win32ErrorHelper.VerifyResult(m_netCfgComponent.OpenParamKey(out retVal)))
                {
                    return false;
                }

                // Written as a 4-byte REG_DWORD, with the int passed by reference.
                if (!Win32ErrorHelper.VerifyResult(Win32API.RegSetValueEx(retVal,
                    "MediaStatus",
                    0,
                    RegistryValueKind.DWord,
                    ref status,
                    sizeof(int))
                    ))
                {
                    return false;
                }

                if (!Win32ErrorHelper.VerifyResult(Win32API.RegSetValueEx(retVal,
                    "*NdisDeviceType",
                    0,
                    RegistryValueKind.DWord,
                    ref deviceType,
                    sizeof(int)))
                    )
                {
                    return false;
                }

                if (!Win32ErrorHelper.VerifyResult(Win32API.RegCloseKey(retVal)))
                {
                    return false;
                }
            }
            finally
            {
                // Exceptions are not caught here; they reach the caller after the component is
                // released.
                if (m_netCfgComponent != null)
                {
                    Marshal.ReleaseComObject(m_netCfgComponent);
                    m_netCfgComponent = null;
                }
                GC.Collect();
            }

            return true;
        }
        
        protected void InitializeCom()
        {
            // Context 1 is CLSCTX_INPROC_SERVER. A failure at any step returns quietly and leaves
            // the later fields null.
            if (!Win32ErrorHelper.VerifyResult(Win32API.CoCreateInstance(
                ref INetCfg_Guid.CLSID_CNetCfg,
                null,
                1,
                ref INetCfg_Guid.IID_INetCfg,
                out netCfg)))
            {
                return;
            }
            
            if (!Win32ErrorHelper.VerifyResult(netCfg.Initialize(IntPtr.Zero)))
            {
                return;
            }

            if (!Win32ErrorHelper.VerifyResult(netCfg.QueryNetCfgClass(
                ref INetCfg_Guid.IID_DevClassNet,
                ref INetCfg_Guid.IID_INetCfgClass,
                out netCfgClass)))
            {
                return;
            }
        }

        public void Dispose()
        {
            if (netCfgClass != null)
            {
                Marshal.ReleaseComObject(netCfgClass);
                netCfgClass = null;
            }
            if (netCfg != null)
            {
                // Uninitialize runs before the release, pairing with the Initialize call made in
                // InitializeCom.
                netCfg.Uninitialize();
                Marshal.ReleaseComObject(netCfg);
                netCfg = null;
            }
            GC.Collect();
        }
    }
}
