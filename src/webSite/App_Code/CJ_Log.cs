/*
 * Holds one project log entry and tracks whether it is new or has unsaved edits: every property
 * setter sets IsChange, and the constructor used decides the starting flags. The static Add
 * overloads build a new entry from a type, a note, the current session user and the current time,
 * then pass it to CJ_LogOP.Add to be stored. UpdateRedundanceData refreshes the stored owner name
 * from the member looked up by OwnerID.
 */
using System;
using System.Web;
using JALSALIA;
using JALSALIA.Members;
namespace ZENRERIX
{
    //------------------------------------------------------------------
    // 项目日志 
    //------------------------------------------------------------------
    public class CJ_Log
    {
        /// <summary>
        /// Used for an existing entry: both flags start false, and the ID is written to the field
        /// directly, so loading it does not mark the entry changed.
        /// </summary>
        public CJ_Log(System.Decimal ID)
        {
            this.IsChange = false;
            this.IsNewData = false;
            this._ID = ID;
        }
        /// <summary>
        /// Used for an entry not yet stored: it starts as new and changed.
        /// </summary>
        public CJ_Log()
        {
            this.IsNewData = true;
            this.IsChange = true;
        }
        private System.Decimal _ID;
        public System.Decimal ID
        {
            get { return this._ID; }
            set { this._ID = value; this.IsChange = true; }
        }
        private System.String _Type;
        public System.String Type
        {
            get { return this._Type; }
            set { this._Type = value; this.IsChange = true; }
        }
        private System.String _OwnerName;
        public System.String OwnerName
        {
            get { return this._OwnerName; }
            set { this._OwnerName = value; this.IsChange = true; }
        }
        private System.String _ActionInfo;
        public System.String ActionInfo
        {
            get { return this._ActionInfo; }
            set { this._ActionInfo = value; this.IsChange = true; }
        }
        private System.DateTime _Date;
        public System.DateTime Date
        {
            get { return this._Date; }
            set { this._Date = value; this.IsChange = true; }
        }
        private System.Guid _OwnerID;
        public System.Guid OwnerID
        {
            get { return this._OwnerID; }
            set { this._OwnerID = value; this.IsChange = true; }
        }
        private Boolean _IsChange;
        public Boolean IsChange
        {
            get { return this._IsChange; }
            private set { this._IsChange = value; }
        }
        private Boolean _IsNewData;
        public Boolean IsNewData
        {
            get { return _IsNewData; }
            private set { _IsNewData = value; }
        }

        /// <summary>
        /// Looks the owner up by OwnerID. When a member is found, its Name is copied through the
        /// OwnerName setter, which also marks the entry changed. When none is found, OwnerName and
        /// IsChange stay as they were.
        /// </summary>
        public void UpdateRedundanceData()
        {
            MemberCommon m = Instance.GetMember(this.OwnerID);
            if (m != null)
            {
                this.OwnerName = m.Name;
            }
        }

        // Add
        public static void Add(LogType Type, String Note)
        {
            Add(Type.ToString(), Note);
        }
        /// <summary>
        /// Reads "OnLineUser" from the current HTTP session, so it needs an active request. When
        /// that entry is missing or of another type, the owner ID becomes Guid.Empty. The owner
        /// name is always an empty string and the time is the server's local DateTime.Now.
        /// </summary>
        public static void Add(String Type, String Note)
        {
            JALSALIA.OnLineUser _OnlineUser = HttpContext.Current.Session["OnLineUser"] as JALSALIA.OnLineUser;
            Add(Type, "", _OnlineUser == null ? Guid.Empty : _OnlineUser.ID, DateTime.Now, Note);
        }
        public static void Add(String Type, String MemName, Guid MemID, DateTime date, String Note)
        {
            // The initializer runs after the parameterless constructor, so the entry passed on is
            // flagged new and changed. Its ID is never set and stays 0.
            CJ_LogOP.Add(new CJ_Log()
            {
                ActionInfo = Note,
                Date= date,
                OwnerID= MemID ,
                OwnerName = MemName,
                Type = Type 
            });
        }

        public void UpdateRedundanceDataToTable()
        {
        }
    }
}
