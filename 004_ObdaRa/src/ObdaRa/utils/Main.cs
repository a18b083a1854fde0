/*
 * Defines string-backed notification kinds and small containers for sending error details and
 * table field layouts to a client. NotificationType behaves like an enum: it holds one of its
 * string constants and is built from an int code or a name through implicit conversions, so
 * callers can assign either directly. ErrorContayner pairs such a kind with a message text.
 * NewTBList maps two table names to FieldContayner objects, each of which keeps parallel arrays of
 * field names and field types.
 */
using System;
using System.Runtime.Remoting;

namespace ObdaRa.Utils
{
	#region Classes

	#region Enums

    /// <summary>
    /// NotificationType show error type
    /// </summary>
    public class NotificationType
    {

        #region Types
       
        public const string Error = "Error";
        public const string LicError = "LicError";
        public const string ConError = "ConError";
        public const string Warning = "Warning";
        public const string Notify = "Notify";
        public const string LoggedOut = "LoggedOut";
        public const string LoggedIn = "LoggedIn";
        public const string Stopped = "Stopped";
        public const string Started = "Started";
        public const string None = "None";

        #endregion Types

        #region Operators

        /// <summary>
        /// Codes 0 to 8 each select one constant; ConError has no code here, and any other int
        /// leaves the instance at its default None.
        /// </summary>
        public static implicit operator NotificationType(int value)
        {
            NotificationType nType = new NotificationType();
            switch (value)
            {
                case 0: nType.currentType = None; break;
                case 1: nType.currentType = Error; break;
                case 2: nType.currentType = LicError; break;
                case 3: nType.currentType = Warning; break;
                case 4: nType.currentType = Notify; break;
                case 5: nType.currentType = LoggedOut; break;
                case 6: nType.currentType = LoggedIn; break;
                case 7: nType.currentType = Stopped; break;
                case 8: nType.currentType = Started; break;
            }
            return nType;
        }

        /// <summary>
        /// Matching ignores case and surrounding spaces, so " WARNING " yields Warning; unlisted
        /// text falls back to None. The value must not be null, because Trim is called on it
        /// directly.
        /// </summary>
        public static implicit operator NotificationType(string value)
        {
            NotificationType nType = new NotificationType();
            switch (value.Trim().ToLower())
            {
                case "error": nType.currentType = Error; break;
                case "licerror": nType.currentType = LicError; break;
                case "conerror": nType.currentType = ConError; break;
                case "warning": nType.currentType = Warning; break;
                case "notify": nType.currentType = Notify; break;
                case "loggedout": nType.currentType = LoggedOut; break;
                case "loggedin": nType.currentType = LoggedIn; break;
                case "stopped": nType.currentType = Stopped; break;
                case "started": nType.currentType = Started; break;
                case "none": nType.currentType = None; break;
                default: nType.currentType = None; break;
            }
            return nType;
        }

        /// <summary>
        /// Instances compare by their stored constant with ordinary case-sensitive string equality,
        /// so two separately converted values such as 3 and "warning" are equal.
        /// </summary>
        public static bool operator ==(NotificationType st1, NotificationType st2)
        {
            // Two nulls are equal; a null and an instance are not.
            if (object.ReferenceEquals(st1, null) || object.ReferenceEquals(st2, null))
            {
                return object.ReferenceEquals(st1, st2);
            }
            return (st1.currentType == st2.currentType);
        }

        public static bool operator !=(NotificationType st1, NotificationType st2)
        {
            return (!(st1 == st2));
        }

        #endregion Operators
     
        #region Properties
     
        /// <summary>
        /// Starts as "None", so a fresh instance, or one converted from an unmapped int, reports
        /// None.
        /// </summary>
        protected string currentType = "None";
     
        #endregion Properties

        #region Methods
     
        public override string ToString()
        {
            return this.currentType;
        }

        /// <summary>
        /// Returns the same number the int conversion takes for each kind; for example, Warning
        /// gives 3. ConError is not listed and falls to the default 0, the same as None.
        /// </summary>
        public override int GetHashCode()
        {

            switch (this.currentType)
            {
                case NotificationType.Error: return 1;
                case NotificationType.LicError: return 2;
                case NotificationType.Warning: return 3;
                case NotificationType.Notify: return 4;
                case NotificationType.LoggedOut: return 5;
                case NotificationType.LoggedIn: return 6;
                case NotificationType.Stopped: return 7;
                case NotificationType.Started: return 8;
                case NotificationType.None: return 0;
                default: return 0;
            }
        }
     
        #endregion Methods
        
	}

	#endregion Enums

	#region Implementations

	/// <summary>
	/// ErrorContayner class for send [error type] and [message] to client 
	/// </summary>
	public class ErrorContayner
	{
      
      #region Properties
      
      /// <summary>
      /// Both the initializer and the constructor below assign a string, so the value passes
      /// through NotificationType's string conversion.
      /// </summary>
      public NotificationType ErorType = string.Empty;
		public string Message = string.Empty;
      
      #endregion Properties
      
      #region Constructors and Destructors
      
      public ErrorContayner()
		{

		}
		/// <summary>
		/// errortype is matched by name as in the string conversion, and an unknown name becomes
		/// None.
		/// </summary>
		public ErrorContayner(string errortype, string message)
		{
			this.ErorType = errortype;
			this.Message = message;
		}
      
      #endregion Constructors and Destructors
      
	}

	/// <summary>
	/// NewTBList class for send all field names from NewTB to client 
	/// </summary>
	public class NewTBList
	{

      #region Const
		public const string NewTBName1 = "FBGames";
		public const string NewTBName2 = "FBNetworks";
      #endregion Const

      #region Fields

      /// <summary>
      /// Keys are the table-name constants and values are FieldContayner instances; entries are
      /// only added in the constructor.
      /// </summary>
      private System.Collections.Hashtable fields = new System.Collections.Hashtable();

      #endregion Fields

      #region Properties

      /// <summary>
      /// Read-only lookup by table name; a name that was never added returns null instead of
      /// throwing.
      /// </summary>
      public FieldContayner this[string idx]
      {
         get
         {
            return (FieldContayner)this.fields[idx];
         }
      }

      #endregion Properties

      #region Constructors and Destructors

      public NewTBList()
      {
         // Each entry gives names and types as parallel arrays of equal length, so position i of
         // one describes position i of the other.
         this.fields[NewTBList.NewTBName1] = new FieldContayner(new string[] { "User_ID", "Game_Name", "Description" }, new string[] { "CHAR", "CHAR", "MEMO" });
			this.fields[NewTBList.NewTBName2] = new FieldContayner(new string[] { "User_ID", "Network_ID" }, new string[] { "CHAR", "CHAR" });
      }

      #endregion Constructors and Destructors
		
	}

    /// <summary>
    /// FieldContayner class for help create NewTBList class
    /// </summary>
    public class FieldContayner
    {

      #region Fields

      /// <summary>
      /// fieldsName and fieldsType are stored as passed, with no copy, and are expected to have
      /// matching lengths.
      /// </summary>
      private string[] fieldsName;
      private string[] fieldsType;

      #endregion Fields
        
      #region Constructors and Destructors
      
      public FieldContayner(string[] fieldsName, string[] fieldsType)
        {
            this.fieldsName = fieldsName;
            this.fieldsType = fieldsType;
        }

      #endregion Constructors and Destructors

      #region Properties

      /// <summary>
      /// Counts only the names array, and gives 0 when it is null.
      /// </summary>
      public int Lenght
      {
         get
         {
            if (this.fieldsName != null) {
               return this.fieldsName.Length;
            }
            return 0;
         }
      }

      /// <summary>
      /// Reading builds a new two-element array {name, type} for position idx, so editing that
      /// result does not change the container.
      /// </summary>
      public string[] this[int idx]
      {
            get {
                return new string[] { this.fieldsName[idx], this.fieldsType[idx] };
            }
            // value[0] always replaces the name; the type is replaced only when a second element
            // is supplied, so {"X"} renames a field and keeps its type.
            set
            {
                this.fieldsName[idx] = value[0];
                if (value.Length > 1)
                    this.fieldsType[idx] = value[1];
            }
        }

      #endregion Properties

   }
	#endregion Implementations
	#endregion Classes
}
