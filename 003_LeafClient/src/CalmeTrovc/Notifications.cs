using System.Xml.Serialization;

namespace LeafClient.CalmeTrovc
{
  // The notification kinds LocalNotification.cs names; they carry no fields of their own yet.

  [System.Serializable]
  [SoapType(Namespace="urn:com.calmetro.websvc.ds.v2.notification")]
  public class InviteNetworkNotification : NetworkNotification {
  }

  [System.Serializable]
  [SoapType(Namespace="urn:com.calmetro.websvc.ds.v2.notification")]
  public class UpdateMemberContactNotification : NetworkMemberNotification {
  }

  [System.Serializable]
  [SoapType(Namespace="urn:com.calmetro.websvc.ds.v2.notification")]
  public class SignupNetworkMemberNotification : NetworkMemberNotification {
  }

  [System.Serializable]
  [SoapType(Namespace="urn:com.calmetro.websvc.ds.v2.notification")]
  public class DeclineNetworkInviteNotification : NetworkMemberNotification {
  }

  [System.Serializable]
  [SoapType(Namespace="urn:com.calmetro.websvc.ds.v2.notification")]
  public class AddNetworkMemberNotification : NetworkMemberNotification {
  }
}
