using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace RallaLix.Model.utils {
    /// <summary>
    /// The values must stay exactly 1 and 2, the GDI background mode numbers. This is not a Flags
    /// enum, and it has no zero member, so default(BackgroundMode) is neither mode.
    /// </summary>
    public enum BackgroundMode {
        /// <summary>
        /// Characters are written with the current background color for text and
        /// graphics. In bitmap and vector-stroked fonts, the current background
        /// color is the background color that was current when the font was
        /// created and selected into the device context. In outline, raster, and
        /// vector fonts, the current background color is simulated, but cannot be
        /// rendered without installing a custom font realizer. In TrueType, the
        /// background color is ignored. The current background color is set and
        /// returned by theSetBkColor and GetBkColor GDI functions.
        /// </summary>
        TRANSPARENT = 1,
        /// <summary>
        /// Characters are written with the current background color for text and
        /// graphics-with the exception of the US-ASCII backslash (92) and tilde
        /// (126) characters in Japan, South Korea, and Taiwan; the yen currency symbol
        /// and macron symbols in Japan; the won currency symbol and account symbol
        /// in South Korea; and the peso currency symbol and the International
        /// Standards Organization (ISO) overline symbol in Taiwan. GDI uses these
        /// different glyphs for these character code assignments depending on the
        /// operating system and the font context. To use any of these 16 special
        /// glyphs independently from the context in which they are being drawn, a
        /// TrueType font must be selected.
        /// </summary>
        OPAQUE = 2
    }
}
