/*
 * Creates and deletes Windows shortcut files. The constructor stores the target, the shortcut name
 * with the lnk extension appended, an icon file and an optional description. CreateShortcut then
 * builds a shell link COM object from those values and saves it. The static Remove deletes an
 * existing shortcut by path.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace RallaLix.Model.utils
{
    public class LeafShortcut : IDisposable
    {
        #region constant and variables

        private string source = string.Empty;
        private string shortcutName = string.Empty;
        private string iconname = string.Empty;
        private string description = string.Empty;
        private const string extension = "lnk";

        #endregion constant and variables

        #region constructor and destructor
        public LeafShortcut(string source, string shortcutName, string iconname)
        {
            if (StringUtils.IsEmpty(source)) throw new ArgumentNullException("source");
            if (StringUtils.IsEmpty(shortcutName)) throw new ArgumentNullException("shortcutName");
            this.source = source;
            // The extension is appended without checking the name, so Tools becomes Tools.lnk.
            this.shortcutName = string.Format("{0}.{1}", shortcutName, extension);
            this.iconname = iconname;
        }

        public LeafShortcut(string source, string shortcutName, string iconname, string description)
            : this(source, shortcutName, iconname)
        {
            this.description = description;
        }

        ~LeafShortcut()
        {
            Dispose();
        }

        #endregion constructor and destructor

        #region public method

        public void Dispose()
        {
        }

        /// <summary>
        /// Creates the shortcut.
        /// </summary>
        /// <param name="iconNumber">The icon number.</param>
        public void CreateShortcut(uint iconNumber)
        {
            try
            {
                // With no description given, the shortcut comment falls back to the target, e.g.
                // Location: C:\app.exe.
                if (StringUtils.IsEmpty(description)) description = string.Format("Location: {0}", source);

                IShellLink link = (IShellLink)new ShellLink();

                // set the data recieved by the constructor
                link.SetPath(source);
                link.SetDescription(description);
                // The index selects which icon inside iconname is shown; the uint is cast to the
                // int the interface expects.
                link.SetIconLocation(iconname, (int)iconNumber);

                // save it
                IPersistFile file = (IPersistFile)link;

                // Writes the lnk file to shortcutName; true makes that file the object's current
                // file.
                file.Save(shortcutName, true);

                Marshal.GetLastWin32Error();
            }
            catch (Exception ex)
            {
                // Any COM or IO failure is only logged, so callers get no exception or result that
                // tells success from failure.
                Configuration.Instance.ToConsole("when creating shortcut: {0}", ex.Message);
            }
        }
    
        /// <summary>
        /// Removes the specified shortcut.
        /// </summary>
        /// <param name="path">The path.</param>
        public static void Remove(string path)
        {
            if (StringUtils.IsEmpty(path)) throw new ArgumentNullException("path");
            // Compares the last three characters with lnk, without the dot: C:\x\Tools becomes
            // C:\x\Tools.lnk, while C:\x\Tools.lnk stays as is.
            if (!path.Substring(path.Length - 3, 3).Equals(extension)) path = string.Format("{0}.{1}", path, extension);

            // A missing file is ignored rather than reported.
            if (System.IO.File.Exists(path)) System.IO.File.Delete(path);
        }

        #endregion public method
    }
}
