/*
 * Reads a command line of tasks separated by ';' and runs each one, mostly by launching the .NET
 * or system registration tools (RegAsm, gacutil, regsvr32) or by configuring a network adapter and
 * a firewall exception. ParsArgs turns the raw arguments into a map from task name to a list of
 * argument strings. Main then runs the groups in a fixed order: gacutil, regasm, regsvr32, then
 * adapter settings, firewall, and adapter type/status. The adapter and firewall tasks read
 * key=value switches through ParsParams into the shared defaultprms dictionary. Main fills that
 * dictionary with defaults before any task reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using RallaLix.Model.utils;
using System.Diagnostics;
using LeafRegasm.Properties;
using System.Windows.Forms;

namespace LeafRegasm
{
    /// <summary>
    /// Static-only class; its state is the two static fields below, filled during one run of Main.
    /// </summary>
    class Reg
    {
        /// <summary>
        /// Each name is the switch word that selects a task; Main looks groups up by index, so the
        /// order of this array must match those indexes.
        /// </summary>
        static String[] task_names = new string[] { "regasm", "gacutil", "regsvr32", "netadptreg", "fwexpreg", "netadptcfg" };
        /// <summary>
        /// Shared parameter store for the network and firewall tasks; ParsParams overwrites keys
        /// and never clears them, so a value given for one item stays in force for every later item
        /// and task.
        /// </summary>
        static Dictionary<string, string> defaultprms = new Dictionary<string, string>();
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            
            // Maps each task name to one argument string per ';'-separated segment that mentioned
            // it.
            Dictionary<string, List<string>> task_list = null;

            try
            {
                task_list = ParsArgs(args);
            }
            catch (Exception e)
            {
                // Any parse failure ends the run before any task executes.
                MessageBox.Show(e.Message);
                return;
            }


            // Defaults are set after parsing, so ParsParams can override them only when a task
            // runs.
            defaultprms["ip"]= "5.0.0.3";
            defaultprms["mask"]= "255.0.0.0";
            defaultprms["metric"]="9000";
            defaultprms["alias"] = Configuration.AppName;
            // Default firewall target is a file next to this executable, named by
            // Configuration.AppNameExt.
            defaultprms["path"] = Path.Combine(new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName, Configuration.AppNameExt);
            defaultprms["atype"]="1";
            defaultprms["mstatus"]="1";

            // Each task group has its own try block: an exception stops the remaining items of
            // that group only, and later groups still run.
            try
            {
                if (task_list.ContainsKey(task_names[1]))
                {
                    foreach (string item in task_list[task_names[1]])
                    {
                        GacUtil(item);
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);

            }

            try
            {
                // RegAsm runs after gacutil even though "regasm" is index 0.
                if (task_list.ContainsKey(task_names[0]))
                {
                    foreach (string item in task_list[task_names[0]])
                    {
                        RegAsm(item);
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);

            }

            try
            {
                if (task_list.ContainsKey(task_names[2]))
                {
                    foreach (string item in task_list[task_names[2]])
                    {
                        Regsvr32(item);
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);

            }


            //network adapter configuration

            try
            {
                if (task_list.ContainsKey(task_names[3]))
                {
                    foreach (string item in task_list[task_names[3]])
                    {
                        SetAdapterSettings(item);
                    }
                }
            }
            catch (Exception e)
            {
                // From here on, errors go to the console rather than a message box.
                Console.WriteLine(string.Format("{0}, Error: {1}", Settings.Default.NET_ADAPTER_ERROR, e.Message));
            }


            //firewall exceptions
            try
            {
                if (task_list.ContainsKey(task_names[4]))
                {
                    foreach (string item in task_list[task_names[4]])
                    {
                        SetFireWallExceptioin(item);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(string.Format("{0}, Error: {1}", Settings.Default.FIREWALL_ERROR, e.Message));
            }

            //adapter type and media status
            try
            {
                if (task_list.ContainsKey(task_names[5]))
                {
                    foreach (string item in task_list[task_names[5]])
                    {
                        SetAdapterCfg(item);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(string.Format("{0}, Error: {1}", Settings.Default.NET_ADAPTER_CFG_ERROR, e.Message));
            }
            
        }

        /// <summary>
        /// Rebuilds each ';'-separated segment so that free text between switches is wrapped in
        /// quotes. Example: args "/regasm", "a.dll", "/codebase;" join to "/regasm a.dll /codebase;
        /// " and yield the segment "/regasm \"a.dll\" /codebase", which is stored under "regasm" as
        /// "\"a.dll\" /codebase".
        /// </summary>
        static Dictionary<string, List<string>> ParsArgs(string[] args)
        {
            Regex argsRegex = new Regex(@"([/]\S*)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            Dictionary<string, List<string>> task_list = new Dictionary<string, List<string>>();
            try{
                StringBuilder sb = new StringBuilder();
                foreach (string item in args)
                {
                    sb.Append(item);
                    sb.Append(" ");
                }
                // Arguments are rejoined with spaces before splitting, so a ';' may sit inside or
                // at the end of any argument.
                args = sb.ToString().Split(';');
                foreach (string item in args)
                {
                    sb = new StringBuilder();
                    string str = item.Trim();
                    MatchCollection matchcoll = argsRegex.Matches(str);
                    if (matchcoll.Count > 0)
                    {
                        for (int i = 0; i < matchcoll.Count; i++)
                        {
                            Match m1 = matchcoll[i];
                            // For the last switch, m2 is the same match, which tells the next line
                            // to take the text up to the end of the segment.
                            Match m2 = matchcoll[(i + 1) < matchcoll.Count ? i + 1 : i];
                            if (m1.Success && m2.Success)
                            {
                                // Takes the text between this switch and the next one, or up to
                                // the end for the last switch.
                                string prmvalue = m1.Groups[0].Index != m2.Groups[0].Index ? str.Substring(m1.Groups[0].Index + m1.Groups[0].Length, m2.Groups[0].Index - (m1.Groups[0].Index + m1.Groups[0].Length)).Trim() : str.Substring(m1.Groups[0].Index + m1.Groups[0].Length, (str.Length - (m1.Groups[0].Index + m1.Groups[0].Length))).Trim();
                                if (prmvalue == string.Empty)
                                {
                                    // Text before the first switch is kept only when that switch
                                    // has no value after it: "a.dll /regasm" becomes "\"a.dll\"
                                    // /regasm". If the first switch does have a value, that
                                    // leading text is dropped.
                                    if ((i == 0) && (m1.Groups[0].Index > 0))
                                    {
                                        prmvalue = str.Substring(0, m1.Groups[0].Index).Trim();
                                        sb.Append('"');
                                        sb.Append(prmvalue);
                                        sb.Append('"');
                                        sb.Append(" ");
                                    }
                                    sb.Append(m1.Groups[0].Value);
                                    sb.Append(" ");
                                }
                                else
                                {
                                    sb.Append(m1.Groups[0].Value);
                                    sb.Append(" ");
                                    sb.Append('"');
                                    sb.Append(prmvalue);
                                    sb.Append('"');
                                    sb.Append(" ");
                                }
                            }
                        }
                    }
                    else if ((matchcoll.Count == 0) && (str.Trim().Length > 0))
                    {
                        // A segment with no switch at all is quoted whole; it is stored only if
                        // its text contains a task name.
                        sb.Append('"');
                        sb.Append(str.Trim());
                        sb.Append('"');
                    }

                    // Removes the trailing space; an empty segment (no arguments, or one after a
                    // final ';') and a quoted segment without a switch have none.
                    if (sb.Length > 0 && sb[sb.Length - 1] == ' ') sb.Length -= 1;

                    // Matching is by substring, so a segment is filed under every task name found
                    // anywhere in it, including inside a path. Only the "/name" form is removed
                    // from the stored string.
                    foreach (string name in task_names)
                    {
                        if (sb.ToString().IndexOf(name) != -1)
                        {

                            if (!task_list.ContainsKey(name))
                            {
                                List<string> lst = new List<string>();
                                lst.Add(sb.ToString().Replace(string.Format("/{0}", name), "").Trim());
                                task_list[name] = lst;
                            }
                            else
                            {
                                task_list[name].Add(sb.ToString().Replace(string.Format("/{0}", name), "").Trim());
                            }
                        }
                    }

                }
            }catch{
                // Any exception during parsing is replaced by this generic message, which Main
                // shows.
                throw new Exception("Incorrect input string format.");
            }


            return task_list;
        }

        /// <summary>
        /// Copies each /key=value pair into defaultprms, with the key lower-cased. A value stops at
        /// the next '/' or '='. Quotes are removed because ParsArgs quotes any text after a space.
        /// Example: "/path=C:\My \"Dir\x.exe\"" gives path = "C:\My Dir\x.exe".
        /// </summary>
        static void ParsParams(string param)
        {
            Regex prm_regex = new Regex(@"(?:[/]{1})([^/=]+)(?:[=]{1})([^/=]+)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            MatchCollection matchcoll = prm_regex.Matches(param);
            if (matchcoll.Count > 0)
            {
                for (int i = 0; i < matchcoll.Count; i++)
                {
                    Match m = matchcoll[i];
                    if (m.Success)
                    {
                        defaultprms[m.Groups[1].ToString().ToLower().Trim()] = m.Groups[2].ToString().Trim().Replace("\"", "");
                    }
                }
            }
        }

        /// <summary>
        /// Removes every switch token and all quotes and returns what is left, which the caller
        /// treats as the file name. With no switch present it returns an empty string even if a
        /// file name was given.
        /// </summary>
        static string GetFiles(string param)
        {
            Regex prm_regex = new Regex(@"([/]\S*)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            MatchCollection matchcoll = prm_regex.Matches(param);
            if (matchcoll.Count > 0)
            {
                for (int i = 0; i < matchcoll.Count; i++)
                {
                    param = param.Replace(matchcoll[i].Groups[0].Value, "");
                }
                return param.Trim().Replace("\"", "");
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Runs RegAsm from the current runtime's directory, passing the stored argument string. If
        /// an assembly of the same simple name can be loaded, the file name is first replaced by
        /// that assembly's location. Example: "\"a.dll\" /codebase" becomes "\"&lt;location of
        /// a&gt;\" /codebase".
        /// </summary>
        static void RegAsm(string param)
        {
            if (param == null || param == string.Empty) return;
            string path = Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "RegAsm.exe");
            Console.WriteLine(path);
            FileInfo fi = new FileInfo(path);
            if (!fi.Exists)
            {
                MessageBox.Show(String.Format("The {0} file was not found.", path));
                return;
            }
            string files = GetFiles(param);
            if (!StringUtils.IsEmpty(files))
            {
                FileInfo f_path = new FileInfo(files);
                // Looks the assembly up by the file name without its extension, not by path.
                Assembly assembly = Assembly.LoadWithPartialName(Path.GetFileNameWithoutExtension(f_path.Name));
                if (assembly != null)
                    param = param.Replace(files, assembly.Location);
            }

            ProcessStartInfo pn = new ProcessStartInfo(path, param);
            Console.WriteLine(pn.Arguments);
            // On OS major version 6 or higher the "runas" verb asks the shell to start the tool
            // elevated.
            if (Environment.OSVersion.Version.Major >= 6)
                pn.Verb = "runas";
            pn.WindowStyle = ProcessWindowStyle.Hidden;
            Process p = new Process();
            p.StartInfo = pn;
            p.Start();
            // Blocking here makes items run one after another, in command-line order.
            p.WaitForExit();
        }

        /// <summary>
        /// Same launch pattern as RegAsm, but the arguments are passed unchanged. If gacutil is not
        /// in the runtime directory, the copy next to this executable is used.
        /// </summary>
        static void GacUtil(string param)
        {
            if (param == null || param == string.Empty) return;
            string path = Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "gacutil.exe");
            
            Console.WriteLine(path);
            if(!File.Exists(path))
            {
                path = Path.Combine(new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName, "gacutil.exe");
                if(!File.Exists(path)){
                    MessageBox.Show(String.Format("The {0} file was not found.", path));
                    return;
                }
            }
            
            ProcessStartInfo pn = new ProcessStartInfo(path, param.ToString());
            Console.WriteLine(pn.Arguments);
            if (Environment.OSVersion.Version.Major >= 6)
                pn.Verb = "runas";
            pn.WindowStyle = ProcessWindowStyle.Hidden;
            Process p = new Process();
            p.StartInfo = pn;
            p.Start();
            p.WaitForExit();
        }

        /// <summary>
        /// Launches regsvr32 from the system folder with a visible window, so its own result dialog
        /// can appear.
        /// </summary>
        static void Regsvr32(string param)
        {
            if (param == null || param == string.Empty) return;
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "regsvr32.exe");
            Console.WriteLine(path);
            FileInfo fi = new FileInfo(path);
            if (!fi.Exists)
            {
                MessageBox.Show(String.Format("The {0} file was not found.", path));
                return;
            }
            ProcessStartInfo pn = new ProcessStartInfo(path, param.ToString());
            Console.WriteLine(pn.Arguments);
            if (Environment.OSVersion.Version.Major >= 6)
                pn.Verb = "runas";
            pn.WindowStyle = ProcessWindowStyle.Normal;
            pn.UseShellExecute = true;
            Process p = new Process();
            p.StartInfo = pn;
            p.Start();
            p.WaitForExit();
        }
        /// <summary>
        ///  Устанавливает параметры сетевого адаптера
        /// </summary>
        /// <param name="param"> /ip=5.0.0.2 /mask=255.0.0.0 /metric=100 </param>
        static void SetAdapterSettings(string param)
        {
            // Updates defaultprms first, so any switch left out keeps its earlier or default
            // value.
            ParsParams(param);
            Console.WriteLine(string.Format("Parameters: {0}.", param));
            // The adapter is chosen by the ADAPTER_ID application setting, not by the command
            // line.
            using (NetworkAdapterConfiguration nac = new NetworkAdapterConfiguration(Settings.Default.ADAPTER_ID.Trim()))
            {
                nac.SetIP(defaultprms["ip"], defaultprms["mask"]);
                // A non-numeric metric makes Convert throw; Main catches this and prints it with
                // NET_ADAPTER_ERROR.
                nac.SetMetric(Convert.ToInt32(defaultprms["metric"]));
                Console.WriteLine(Settings.Default.NET_ADAPTER_MESSAGE);
            }
            
            
        }
        /// <summary>
        ///  Устанавливает исключение в брандмауэре windows
        /// </summary>
        /// <param name="param">/alias=MyAppName /path=C:\FullPath\Myapp.exe</param>
        static void SetFireWallExceptioin(string param)
        {
            // Alias and path default to the application name and the file next to this executable.
            ParsParams(param);
            using (FwMgr fwMgr = new FwMgr(defaultprms["alias"].Trim(), defaultprms["path"].Trim()))
            {
                // A false result is reported to the console; only a thrown exception reaches
                // Main's handler.
                if (fwMgr.AddAppToExcepList())
                    Console.WriteLine(Settings.Default.FIREWALL_MESSAGE);
                else
                    Console.WriteLine(Settings.Default.FIREWALL_ERROR);
            }
        }
        /// <summary>
        /// Sets the adapter type and media status through NetCfg, from the "atype" and "mstatus"
        /// values, for the adapter named by ADAPTER_ID. Both values default to "1" and can be
        /// overridden with /atype= and /mstatus=.
        /// </summary>
        static void SetAdapterCfg(string param)
        {
            ParsParams(param);
            using (NetCfg cfg = new NetCfg())
            {
                if(cfg.SetAdapterTypeAndMediaStatus(Settings.Default.ADAPTER_ID.Trim(),defaultprms["atype"].Trim(), defaultprms["mstatus"].Trim()))
                    Console.WriteLine(Settings.Default.NET_ADAPTER_CFG_MESSAGE);
                else
                    Console.WriteLine(Settings.Default.NET_ADAPTER_CFG_ERROR);
            }
        }
    }
    

}
