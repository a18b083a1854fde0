/*
 * Loads from a named file, saves without arguments, and exposes FileName.
 */
namespace RallaLix.Model {
    public interface IRDCSettings {
        void Save();
        void Load(string fileName);
        string FileName { set; get; }
    }
}
