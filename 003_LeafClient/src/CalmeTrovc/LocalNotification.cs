using System.Xml.Serialization;

namespace LeafClient.CalmeTrovc
{
  /// <summary>
  /// <para>The base notification class.</para>
  /// </summary>
  [System.Serializable]
  [SoapInclude(typeof(LeafClient.CalmeTrovc.DeleteNetworkMemberNotification))]
  [SoapInclude(typeof(LeafClient.CalmeTrovc.InviteNetworkNotification))]
  [SoapInclude(typeof(LeafClient.CalmeTrovc.DeleteNetworkNotification))]
  [SoapType(Namespace="urn:com.calmetro.websvc.ds.v2.notification")]
  [SoapInclude(typeof(LeafClient.CalmeTrovc.NetworkMemberNotification))]
  [SoapInclude(typeof(LeafClient.CalmeTrovc.UpdateMemberContactNotification))]
  [SoapInclude(typeof(LeafClient.CalmeTrovc.SignupNetworkMemberNotification))]  
  [SoapInclude(typeof(LeafClient.CalmeTrovc.NetworkNotification))]
  [SoapInclude(typeof(LeafClient.CalmeTrovc.DeclineNetworkInviteNotification))]
  [SoapInclude(typeof(LeafClient.CalmeTrovc.AddNetworkMemberNotification))]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4927")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  public abstract class Notification {
    
    private System.Nullable<long> idField;
    
    private System.Nullable<int> typeField;
    
    private string usernameField;
    
    [SoapElement(IsNullable=true)]
    public System.Nullable<long> id {
      get {
        return this.idField;
      }
      set {
        this.idField = value;
      }
    }
    
    [SoapElement(IsNullable=true)]
    public System.Nullable<int> type {
      get {
        return this.typeField;
      }
      set {
        this.typeField = value;
      }
    }
    
    [SoapElement(IsNullable=true)]
    public string username {
      get {
        return this.usernameField;
      }
      set {
        this.usernameField = value;
      }
    }
  }
  
  /// <summary>
  /// <para>A notification class that represents a network related notification.</para>
  /// </summary>
  [System.Serializable]
  [SoapInclude(typeof(LeafClient.CalmeTrovc.SignupNetworkMemberNotification))]
  [SoapInclude(typeof(LeafClient.CalmeTrovc.DeleteNetworkMemberNotification))]
  [SoapInclude(typeof(LeafClient.CalmeTrovc.DeclineNetworkInviteNotification))]
  [SoapInclude(typeof(LeafClient.CalmeTrovc.AddNetworkMemberNotification))]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4927")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [SoapType(Namespace="urn:com.calmetro.websvc.ds.v2.notification")]
  [SoapInclude(typeof(LeafClient.CalmeTrovc.NetworkMemberNotification))]
  [SoapInclude(typeof(LeafClient.CalmeTrovc.DeleteNetworkNotification))]
  [SoapInclude(typeof(LeafClient.CalmeTrovc.UpdateMemberContactNotification))]
  [SoapInclude(typeof(LeafClient.CalmeTrovc.InviteNetworkNotification))]
  public abstract class NetworkNotification : Notification {
    
    private System.Nullable<long> networkField;
    
    [SoapElement(IsNullable=true)]
    public System.Nullable<long> network {
      get {
        return this.networkField;
      }
      set {
        this.networkField = value;
      }
    }
  }
  
  /// <summary>
  /// <para>A notification class that represents the deletion of a network.</para>
  /// </summary>
  [System.Serializable]
  [SoapType(Namespace="urn:com.calmetro.websvc.ds.v2.notification")]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4927")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  public class DeleteNetworkNotification : NetworkNotification {
    
  }
  
  /// <summary>
  /// <para>A notification class that represents a network member related notification.</para>
  /// </summary>
  [System.Serializable]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4927")]
  [SoapType(Namespace="urn:com.calmetro.websvc.ds.v2.notification")]
  [SoapInclude(typeof(LeafClient.CalmeTrovc.SignupNetworkMemberNotification))]
  [SoapInclude(typeof(LeafClient.CalmeTrovc.DeleteNetworkMemberNotification))]
  [SoapInclude(typeof(LeafClient.CalmeTrovc.DeclineNetworkInviteNotification))]
  [SoapInclude(typeof(LeafClient.CalmeTrovc.AddNetworkMemberNotification))]
  [SoapInclude(typeof(LeafClient.CalmeTrovc.UpdateMemberContactNotification))]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  public abstract class NetworkMemberNotification : NetworkNotification {
    private string memberField;
    
    [SoapElement(IsNullable=true)]
    public string member {
      get {
        return this.memberField;
      }
      set {
        this.memberField = value;
      }
    }
    
  }
  
  /// <summary>
  /// <para>A notification class that represents the deletion of a network member.</para>
  /// </summary>
  [System.Serializable]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4927")]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [SoapType(Namespace="urn:com.calmetro.websvc.ds.v2.notification")]
  public class DeleteNetworkMemberNotification : NetworkMemberNotification {
    
  }  
}
