namespace AddIn.Leaf.ColumnProvader
{
    public partial class LeafColumnHandler
    {
        /// <summary>
        /// The product name: the name of the handler's registry keys and of its menu item.
        /// </summary>
        private static string AppName
        {
            get { return RallaLix.Model.utils.Configuration.AppName; }
        }
    }
}
