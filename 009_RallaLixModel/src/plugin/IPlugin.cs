/*
 * Minimal plugin contract: a read-only name and a Destroy teardown call.
 */
namespace RallaLix.Model.plugin {

    public interface IPlugin {

        string Name { get; }

        void Destroy();
    }
}
