/*
 * Looks up the executable Windows associates with a document type or URL scheme through the Shell
 * AssocQueryStringW call. GetUrlScheme sets that type from a URL before Get is called.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace RallaLix.Model.utils
{
	public class FileAssociation
	{
		[DllImport("Shlwapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern UInt32 AssocQueryStringW(AssocF flags, AssocStr str, String pszAssoc, String pszExtra, [Out] StringBuilder pszOut, [In, Out] ref UInt32 pcchOut);

		protected string docType = string.Empty;

		public FileAssociation()
		{}

		public FileAssociation(string doctype)
		{
			this.docType =  doctype;
		}
		
		public string Get()
		{
			uint pcchOut = 0;
			// The first call passes no buffer and learns the needed length in pcchOut; the second
			// call fills a buffer of that size.
			AssocQueryStringW(AssocF.Verify, AssocStr.Executable, this.docType, null, null, ref pcchOut);

			StringBuilder pszOut = new StringBuilder((int)pcchOut);
			AssocQueryStringW(AssocF.Verify, AssocStr.Executable, this.docType, null, pszOut, ref pcchOut);
			return pszOut.ToString();
		}

		public bool GetUrlScheme(string url)
		{
			try 
			{
                Uri uri = new Uri(url);
				this.docType = uri.Scheme;
				return true;
			}
			catch{}
			return false;
		}
	}
}
