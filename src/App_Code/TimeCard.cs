/*
 * Maps the dbo.App_TimeCard table for LINQ to SQL. TimeCardDataContext opens the database and
 * exposes the table, and App_TimeCard is one row whose properties are bound to columns by
 * attributes. Each setter raises PropertyChanging before and PropertyChanged after storing a
 * changed value, which is how a DataContext tracking the entity learns of edits before
 * SubmitChanges writes them.
 */
using System.Data;
using System.Data.Linq.Mapping;
using System.Data.Linq;
using System;
using System.Configuration;
using System.ComponentModel;

namespace Applications.TimeCard
{
    #region DataClasses.cs
    [global::System.Data.Linq.Mapping.DatabaseAttribute(Name="JALSALIAApplication")]
	public class TimeCardDataContext : System.Data.Linq.DataContext
	{
		/// <summary>
		/// One attribute-based mapping source is shared by every context built through the
		/// constructors that do not take their own.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();

        /// <summary>
        /// Reads the JALSALIAApplicationConnectionString entry from configuration. If that entry is
        /// missing, the indexer returns null and reading ConnectionString throws
        /// NullReferenceException.
        /// </summary>
        public TimeCardDataContext()
            : base(ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource)
        {
        }

        public TimeCardDataContext(string connection)
            : base(connection, mappingSource)
        {
        }

        public TimeCardDataContext(System.Data.IDbConnection connection)
            : base(connection, mappingSource)
        {
        }

        public TimeCardDataContext(string connection, MappingSource mappingSource)
            : base(connection, mappingSource)
        {
        }

        public TimeCardDataContext(System.Data.IDbConnection connection, MappingSource mappingSource)
            : base(connection, mappingSource)
        {
        }

        /// <summary>
        /// Returns the context's table for App_TimeCard. Queries written against it are translated
        /// to SQL for dbo.App_TimeCard and run when enumerated.
        /// </summary>
        public System.Data.Linq.Table<App_TimeCard> App_TimeCard
		{
			get
			{
                return this.GetTable<App_TimeCard>();
			}
		}
	}

    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_TimeCard")]
	public class App_TimeCard : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The same argument with an empty property name is passed on every PropertyChanging, so
        /// that notice says some property will change but not which one.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _ID;
		
		private System.Guid _UserID;
		
		private System.Nullable<System.DateTime> _DDate;
		
		private System.Nullable<System.DateTime> _DUTime;
		
		private System.Nullable<System.DateTime> _DLtime;

        public App_TimeCard()
        {
        }

        /// <summary>
        /// ID is the primary key, which the context uses to match tracked objects to rows.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
        public System.Guid ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                // Assigning an equal Guid raises no events, so the entity is not marked as
                // changed.
                if ((this._ID != value))
                {
                    this.SendPropertyChanging();
                    this._ID = value;
                    this.SendPropertyChanged("ID");
                }
            }
        }
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserID", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid UserID
		{
			get
			{
				return this._UserID;
			}
			set
			{
				if ((this._UserID != value))
				{
					this.SendPropertyChanging();
					this._UserID = value;
					this.SendPropertyChanged("UserID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DDate", DbType="DateTime")]
		public System.Nullable<System.DateTime> DDate
		{
			get
			{
				return this._DDate;
			}
			set
			{
				// Nullable DateTime comparison treats two nulls as equal and null against a value
				// as different. Setting null over null raises nothing, while clearing a date
				// raises both events.
				if ((this._DDate != value))
				{
					this.SendPropertyChanging();
					this._DDate = value;
					this.SendPropertyChanged("DDate");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DUTime", DbType="DateTime")]
		public System.Nullable<System.DateTime> DUTime
		{
			get
			{
				return this._DUTime;
			}
			set
			{
				if ((this._DUTime != value))
				{
					this.SendPropertyChanging();
					this._DUTime = value;
					this.SendPropertyChanged("DUTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DLtime", DbType="DateTime")]
		public System.Nullable<System.DateTime> DLtime
		{
			get
			{
				return this._DLtime;
			}
			set
			{
				if ((this._DLtime != value))
				{
					this.SendPropertyChanging();
					this._DLtime = value;
					this.SendPropertyChanged("DLtime");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised before the field is overwritten, so a listener can still read the old value. With
		/// no subscribers nothing happens.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Raised after the new value is stored, with a fresh argument carrying the name passed by
		/// the setter.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	#endregion
}
