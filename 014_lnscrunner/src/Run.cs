/*
 * Opens a link file's target through the RallaLix service. Main rebuilds the path from its
 * arguments, reads the file, decrypts its owner field into a credential and password, and passes
 * them with the target to OpenURL.
 */
#region using

using System;
using System.Text;
using System.IO;
using System.Windows.Forms;

using RallaLix.Model.utils;
using LeafComService;

#endregion

namespace lnscrunner
{
	#region Main

	public class Run
	{
		#region statics

		static Run()
		{
			// enabled XP bootup
            Application.EnableVisualStyles();
		}
        
        [STAThread]
        static void Main(string[] args)
        {
            Configuration.Initialize(false);

			StringBuilder sb = new StringBuilder();
			{
				foreach (string arg in args)
				{
					sb.Append(arg);
					sb.Append(" ");
				}
				
				// Arguments are rejoined with single spaces, so a path split at its spaces, such
				// as "My" and "a.lnk", becomes "My a.lnk"; Trim drops the trailing space.
				string path = sb.ToString().Trim();
				
				if (File.Exists(path))
				{
					string cred = string.Empty;
					string pswd = string.Empty;
					string uid = string.Empty;
					string file = string.Empty;

                    try
                    {
                    using (LinkCreater lc = new LinkCreater(path))
                    {
                        lc.Read();

                        string txt = ObdaRa.Utils.Crypt.Decrypt_Symmetric(lc.Owner, Configuration.CryptPswd);

                        // Text before the first colon becomes the credential and the next piece
                        // the password; with no colon the password stays empty.
                        string[] toks = txt.Split(':');

                        if (toks.Length > 0)
						{
							cred = toks[0];
                        }
						
						if (toks.Length > 1)
                        {
                            pswd = toks[1];
                        }

                        uid = lc.UserId;
                        file = lc.Target;
                    }

                        // Runs after the reader is disposed, using the values copied out of it.
                        RallaLixService svc = new RallaLixService();
                        svc.OpenURL(0, file, cred, pswd);
                    }
                    catch (Exception ex)
                    {
                        Configuration.Instance.ToConsole(ex.Message);
                    }
				}
            }
		}

		#endregion
	}

	#endregion
}
