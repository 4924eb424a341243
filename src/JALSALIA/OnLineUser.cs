/*
 * Holds only the member id of a logged-in user, fixed when the object is constructed.
 */
using System;

namespace JALSALIA
{
    /// <summary>
    /// 在线用户(登录时存入 Session["OnLineUser"])
    /// </summary>
    public class OnLineUser
    {
        private Guid _ID;

        public OnLineUser(Guid id)
        {
            this._ID = id;
        }

        /// <summary>
        /// 用户的成员标识
        /// </summary>
        public Guid ID
        {
            get { return this._ID; }
        }
    }
}
