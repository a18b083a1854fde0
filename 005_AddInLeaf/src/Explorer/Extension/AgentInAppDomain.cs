using System;

using NorvaLor;
using RallaLix.Model;
using RallaLix.Model.utils;

namespace AddIn.Leaf.Explorer.Extension
{
    /// <summary>
    /// Created by LeafColumnHandler.Share in a temporary domain, so that nothing it loads stays
    /// in Explorer. The share editor belongs to the running client, which publishes ILeafService
    /// over .NET Remoting at RemObj_URL: the agent asks it to open the editor on the folder,
    /// owned by the Explorer window. A failure (no client running) is logged as the service
    /// object logs one (LeafComService.RallaLixService.InitializeLeafInstance).
    /// </summary>
    public class AgentInAppDomain : MarshalByRefObject
    {
        public void RunFunctionInAppDomain(long hwnd, string path)
        {
            Configuration.Initialize(false);
            try
            {
                ILeafService service = (ILeafService)Activator.GetObject(
                                typeof(ILeafService),
                                ((LeafBaseRegistry)Configuration.Instance.LeafRegistry).RemObjectURL);
                service.ShowShareFolderDlg(hwnd, path);
            }
            catch (Exception ex)
            {
                Configuration.Instance.ToConsole("ShowShareFolderDlg threw exception - {0}", ex.Message);
            }
        }
    }
}
