using System.Xml.Serialization;

namespace LeafClient.CalmeTrovc
{
  /// <summary>
  /// <para>A user as the datastore knows it: user id, names, e-mail and status (1 an address
  /// invited by e-mail, which has no account), and its address.</para>
  /// </summary>
  [System.Serializable]
  [SoapType(Namespace="urn:com.calmetro.websvc.ds.v2.notification")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  public class Contact {

    private string usernameField;

    private string fnameField;

    private string lnameField;

    private string emailField;

    private System.Nullable<int> userStatusField;

    private string ipField;

    private System.Nullable<int> networkStatusField;

    [SoapElement(IsNullable=true)]
    public string username {
      get {
        return this.usernameField;
      }
      set {
        this.usernameField = value;
      }
    }

    [SoapElement(IsNullable=true)]
    public string fname {
      get {
        return this.fnameField;
      }
      set {
        this.fnameField = value;
      }
    }

    [SoapElement(IsNullable=true)]
    public string lname {
      get {
        return this.lnameField;
      }
      set {
        this.lnameField = value;
      }
    }

    [SoapElement(IsNullable=true)]
    public string email {
      get {
        return this.emailField;
      }
      set {
        this.emailField = value;
      }
    }

    [SoapElement(IsNullable=true)]
    public System.Nullable<int> userStatus {
      get {
        return this.userStatusField;
      }
      set {
        this.userStatusField = value;
      }
    }

    /// <summary>
    /// <para>The address the user's client reported at its last login.</para>
    /// </summary>
    [SoapElement(IsNullable=true)]
    public string ip {
      get {
        return this.ipField;
      }
      set {
        this.ipField = value;
      }
    }

    /// <summary>
    /// <para>In a network's member list: 1 joined, 0 invited and not answered yet.</para>
    /// </summary>
    [SoapElement(IsNullable=true)]
    public System.Nullable<int> networkStatus {
      get {
        return this.networkStatusField;
      }
      set {
        this.networkStatusField = value;
      }
    }
  }
}
