using System.Xml.Serialization;

namespace LeafClient.CalmeTrovc
{
  // The notification kinds LocalNotification.cs names, as the datastore delivers them
  // (CalmeTroervice.getNotifications): username is the user who acted, network the network's id,
  // member the user acted on.

  /// <summary>
  /// <para>The user is invited to the network name of owner, whose joined members are listed.</para>
  /// </summary>
  [System.Serializable]
  [SoapType(Namespace="urn:com.calmetro.websvc.ds.v2.notification")]
  public class InviteNetworkNotification : NetworkNotification {

    private string nameField;

    private string ownerField;

    private Contact[] membersField;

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

  /// <summary>
  /// <para>The member's status in the network changed (the invitation was accepted).</para>
  /// </summary>
  [System.Serializable]
  [SoapType(Namespace="urn:com.calmetro.websvc.ds.v2.notification")]
  public class UpdateMemberContactNotification : NetworkMemberNotification {

    private Contact contactField;

    [SoapElement(IsNullable=true)]
    public Contact contact {
      get {
        return this.contactField;
      }
      set {
        this.contactField = value;
      }
    }
  }

  [System.Serializable]
  [SoapType(Namespace="urn:com.calmetro.websvc.ds.v2.notification")]
  public class SignupNetworkMemberNotification : NetworkMemberNotification {
  }

  /// <summary>
  /// <para>The member declined the invitation.</para>
  /// </summary>
  [System.Serializable]
  [SoapType(Namespace="urn:com.calmetro.websvc.ds.v2.notification")]
  public class DeclineNetworkInviteNotification : NetworkMemberNotification {

    private Contact contactField;

    [SoapElement(IsNullable=true)]
    public Contact contact {
      get {
        return this.contactField;
      }
      set {
        this.contactField = value;
      }
    }
  }

  /// <summary>
  /// <para>The member (contact) is now in the network name of owner: invited or joined; to the
  /// member itself, the network it created.</para>
  /// </summary>
  [System.Serializable]
  [SoapType(Namespace="urn:com.calmetro.websvc.ds.v2.notification")]
  public class AddNetworkMemberNotification : NetworkMemberNotification {

    private string nameField;

    private string ownerField;

    private Contact contactField;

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

    [SoapElement(IsNullable=true)]
    public Contact contact {
      get {
        return this.contactField;
      }
      set {
        this.contactField = value;
      }
    }
  }
}
