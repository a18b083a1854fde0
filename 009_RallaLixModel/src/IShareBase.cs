/*
 * Describes a share's type, alias, path, network id, access and availability flags and contacts;
 * Data is read-only and changes only through SetData.
 */
namespace RallaLix.Model {
    using System.Collections;
    
    public interface IShareBase {
        int ShareType { get; }
        string Alias { get; set; }
        string Path { get; set; }
        string NetId { get; set; }
        bool Access { get; set; }
        bool Available { get; set; }
        ICollection Contacts { get; }
        Hashtable ExtContacts { get; }
        string Data { get; }
        void SetData(string data);
    }
}
