using LeafClient.CalmeTrovc;

namespace LeafClient.ui.helpers
{
    /// <summary>
    /// The user (username) creates a network called name; the datastore gives it its id.
    /// </summary>
    public class LocalCreateNetworkNotification : NetworkNotification
    {
        private string nameField;

        public string name
        {
            get { return this.nameField; }
            set { this.nameField = value; }
        }
    }
}
