using System.Xml.Serialization;

namespace LeafClient.CalmeTrovc
{
  /// <summary>
  /// <para>A user as the datastore knows it: user id, names, e-mail and status.</para>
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
  }
}
