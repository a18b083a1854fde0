/*
 * Adds an RDCSettings object to a contact and makes contacts ISerializable.
 */
namespace RallaLix.Model {

    using System.Runtime.Serialization;

    public interface IContact : IContactBase, ISerializable {
        IRDCSettings RDCSettings { get; set; }
    }
}
