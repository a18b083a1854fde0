/*
 * Plain holder of paths and options for one shortcut, with public mutable fields preset to empty
 * strings and false.
 */
using System;

namespace RallaLix.Model.utils
{
    public class ShortCutParam
    {
        public bool Register = false;
        public String PathObj = String.Empty;
        public String PathDir = String.Empty;
        public String PathLink = String.Empty;
        public String PathIcon = String.Empty;
        public String Desc = String.Empty;

        /// <summary>
        /// Leaves PathDir empty; only this constructor sets Register.
        /// </summary>
        public ShortCutParam(String PathObj, String PathLink, String PathIcon, String Desc, bool Register)
        {
            this.PathObj = PathObj;
            this.PathLink = PathLink;
            this.PathIcon = PathIcon;
            this.Desc = Desc;
            this.Register = Register;
        }

        /// <summary>
        /// Note the parameter order PathLink, PathDir, PathIcon; Register stays false here.
        /// </summary>
        public ShortCutParam(String PathObj, String PathLink, String PathDir, String PathIcon, String Desc)
        {
            this.PathObj = PathObj;
            this.PathLink = PathLink;
            this.PathIcon = PathIcon;
            this.Desc = Desc;
            this.PathDir = PathDir;
        }
    }
}
