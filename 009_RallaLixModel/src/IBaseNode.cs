/*
 * Declares the surface shared by nodes: enabled flag, text, parent link and font color.
 */
namespace RallaLix.Model {

    using System.Drawing;

    public interface IBaseNode {
        bool EnabledNode { get; set; }
        string Text { get; set; }
        IBaseNode Parent { get; set; }
        Color FontColor { get; set; }
    }
}
