using System.Xml.Serialization;

namespace LeafClient.CalmeTrovc
{
  /// <summary>
  /// <para>A network the user has joined, as the datastore lists it: id, name, owner and all its
  /// members (with their networkStatus).</para>
  /// </summary>
  [System.Serializable]
  [SoapType(Namespace="urn:com.calmetro.websvc.ds.v2.notification")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  public class Network {

    /// <summary>
    /// This is the value createNetwork returns and the network argument of the other calls. Check
    /// HasValue before passing it.
    /// </summary>
    private System.Nullable<long> idField;

    private string nameField;

    private string ownerField;

    private Contact[] membersField;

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
    public string name {
      get {
        return this.nameField;
      }
      set {
        this.nameField = value;
      }
    }

    [SoapElement(IsNullable=true)]
    public string owner {
      get {
        return this.ownerField;
      }
      set {
        this.ownerField = value;
      }
    }

    /// <summary>
    /// Read as null when the reply sends nil, so check it before iterating.
    /// </summary>
    [SoapElement(IsNullable=true)]
    public Contact[] members {
      get {
        return this.membersField;
      }
      set {
        this.membersField = value;
      }
    }
  }
}
