using System;

namespace RallaLix.Model
{
	/// <summary>
	/// Class shows what could directly be p2p shared. There are defined constants only for now... almost.
	/// </summary>
	public class TypeOfShare
	{
		// Defines what type is a share
		public const int File = 1;
		public const int Game = 2;
		public const int Video = 3;
		public const int RDC = 4;
		public const int p2pDownload = 5;
		
		public const int None = 0;

		// The names 003's share panel gives the same types.
		public const int FILEMGMT = File;
		public const int GAMING = Game;
		public const int VPN = Video;
		public const int VNC = RDC;

		/// <summary>
		///  !!! Don't TOUCH it !For now you must add new shared type here!!!!
		/// </summary>
		/// <returns>Number of shared types</returns>
		public static int ShareCount() 
		{
			// Createp2pDirs makes one list folder per type, numbered 1 to this count, so the
			// folders line up with File through RDC.
			return 4;
		}

		protected int currentType;

		public static implicit operator TypeOfShare(int value)
		{
			TypeOfShare tps = new TypeOfShare();
			// Only None through RDC are kept; any other number, p2pDownload included, leaves
			// currentType at 0, which is None.
			if(value <= TypeOfShare.RDC && value >= TypeOfShare.None)
				tps.currentType = value;
			return tps;
		}

		public static implicit operator TypeOfShare(string value)
		{
			TypeOfShare tps = new TypeOfShare();
			// Matching is trimmed and case-insensitive, so " Video " gives Video; unknown text
			// gives None, and a null string throws on Trim.
			switch (value.Trim().ToLower())
			{
				case "file": tps.currentType = File; break;
				case "game": tps.currentType = Game; break;
				case "video": tps.currentType = Video; break;
				case "rdc": tps.currentType = RDC; break;
				case "none": tps.currentType = None; break;
				default: tps.currentType = None; break;
			}
			return tps;
		}

		/// <summary>
		/// The equality operator for this class.
		/// </summary>
		/// <param name="st1">TypeOfShare #1</param>
		/// <param name="st2">TypeOfShare #2</param>
		/// <returns>True if the 2 TypeOfShares have the same type</returns>
		public static bool operator ==(TypeOfShare st1, TypeOfShare st2) 
		{
			// Two nulls are equal; a null and an instance are not.
			if ((object)st1 == null || (object)st2 == null)
			{
				return (object)st1 == (object)st2;
			}
			
			// Return true if the fields match:
			return st1.currentType == st2.currentType;
		}

		/// <summary>
		/// The inequality operator.
		/// </summary>
		/// <param name="st1">TypeOfShare #1</param>
		/// <param name="st2">TypeOfShare #2</param>
		/// <returns>True if the 2 TypeOfShares have different types</returns>
		public static bool operator !=(TypeOfShare st1, TypeOfShare st2) 
		{
			return !(st1 == st2);
		}

		public override string ToString()
		{
			// Yields the same words the string conversion accepts, so a type survives a round trip
			// through text.
			switch (currentType) 
			{
				case TypeOfShare.File: return "File";
				case TypeOfShare.Game: return "Game";
				case TypeOfShare.Video: return "Video";
				case TypeOfShare.RDC: return "RDC";
				default: return "None"; 
			}
		}
	}

	/// <summary>
	/// Describes the type of share
	/// </summary>
	public class ShareType : IDisposable
	{
		// The share type numbers that FileShare and RDCShare (016) take.
		public const int File = TypeOfShare.File;
		public const int RDC = TypeOfShare.RDC;

		private bool isPermissions_ = false;
		private TypeOfShare type_ = TypeOfShare.None;

		public ShareType(TypeOfShare shrType)
		{
			this.type_ = shrType;
		}

		public ShareType(string shrType, bool Permissions)
		{
			this.isPermissions_ = Permissions;
			// Goes through the implicit string conversion, so an unrecognised name becomes None.
			this.type_ = shrType;
		}

		#region Public properties
		public TypeOfShare TypeOfShare
		{
			get { return this.type_; }
			set { this.type_ = value; }
		}
		public bool IsPermissions
		{
			get { return this.isPermissions_; }
			set { this.isPermissions_ = value; }
		}
		#endregion

		#region IDisposable Members
		public void Dispose()
		{
		}
		#endregion
	}
}
