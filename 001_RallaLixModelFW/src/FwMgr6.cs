namespace RallaLix.Model.FW
{
   public class FwMgr6 : utils.IFwMgr6, System.IDisposable
   {
      #region constructor
      public FwMgr6()
      { }
      #endregion

      #region destructor
      ~FwMgr6()
      {
         Dispose();
      }

      #endregion

      /// <summary>
      /// Reports success as a bool: any exception thrown while building or adding the rule becomes
      /// false, and true means the rule was added.
      /// </summary>
      public bool AddAppToExcepList(string name, string path)
      {
         try
         {
            this.AddAppToExcepListExt(name, path);
            return true;
         }
         catch {
            return false;
         }
      }
      /// <summary>
      /// Builds an allow rule for the executable at path and adds it to the firewall policy's rule
      /// collection.
      /// </summary>
      private void AddAppToExcepListExt(string name, string path) {
         NetFwTypeLib.INetFwRule firewallRule = null;
         NetFwTypeLib.INetFwPolicy2 firewallPolicy = null;
         try
         {
            // Both COM objects are created from ProgIDs at run time.
            firewallRule = (NetFwTypeLib.INetFwRule)System.Activator.CreateInstance(System.Type.GetTypeFromProgID("HNetCfg.FWRule"));
            firewallPolicy = (NetFwTypeLib.INetFwPolicy2)System.Activator.CreateInstance(System.Type.GetTypeFromProgID("HNetCfg.FwPolicy2"));
            firewallRule.Name = name;
            firewallRule.ApplicationName = path;
            firewallRule.Protocol = (int)NetFwTypeLib.NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_ANY; 
            // The group label is the same text as the rule name.
            firewallRule.Grouping = name;
            // int.MaxValue sets every profile bit, so the rule applies in all firewall profiles.
            firewallRule.Profiles = int.MaxValue;
            firewallRule.Action = NetFwTypeLib.NET_FW_ACTION_.NET_FW_ACTION_ALLOW;
            firewallRule.Enabled = true;
            firewallPolicy.Rules.Add(firewallRule);

         }
         finally
         {
            // Releases whichever COM objects were created, even when a later step threw.
            if (firewallRule != null)
               System.Runtime.InteropServices.Marshal.ReleaseComObject(firewallRule);
            if (firewallPolicy != null)
               System.Runtime.InteropServices.Marshal.ReleaseComObject(firewallPolicy);
         }

         
      }
      /// <summary>
      /// Holds nothing to release, so the finalizer's call does nothing.
      /// </summary>
      public void Dispose() {
         return;
      }

   }
}
