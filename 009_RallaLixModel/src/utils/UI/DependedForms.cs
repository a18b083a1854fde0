using System.Collections;

namespace Utils.controls.Helpers
{
    /// <summary>
    /// A window that lists itself in DependedFormContainer while it is open.
    /// </summary>
    public interface IDependedForm
    {
        void OnLoad();

        void OnClosed();
    }

    /// <summary>
    /// The open IDependedForm windows of the program.
    /// </summary>
    public class DependedFormContainer
    {
        private static DependedFormContainer instance = new DependedFormContainer();

        private ArrayList dependedFormsList = new ArrayList();

        public static DependedFormContainer Instance
        {
            get { return instance; }
        }

        public ArrayList DependedFormsList
        {
            get { return dependedFormsList; }
        }
    }
}
