/*
 * Maps the Basic_JobSchedulers table of the JALSALIAApplication database for LINQ to SQL.
 * DataClassesDataContext connects through JALSALIAApplicationConnectionString and exposes the
 * table. Each Basic_JobSchedulers object is one row. Its setters raise PropertyChanging before a
 * real value change and PropertyChanged after it, so the context can track edits for
 * SubmitChanges.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Basic_JobSchedulers
{
	[Database(Name="JALSALIAApplication")]
	public class DataClassesDataContext : DataContext
	{
		/// <summary>
		/// A single attribute mapping source is shared by every context instance instead of one
		/// being created per context.
		/// </summary>
		private static MappingSource mappingSource = new AttributeMappingSource();

		public DataClassesDataContext()
			: base(ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource)
		{
		}

		/// <summary>
		/// Queries built on this table run only when they are enumerated, not when the property is
		/// read.
		/// </summary>
		public Table<Basic_JobSchedulers> Basic_JobSchedulers
		{
			get
			{
				return this.GetTable<Basic_JobSchedulers>();
			}
		}
	}

	/// <summary>
	/// 定时作业
	/// </summary>
	[Table(Name="dbo.Basic_JobSchedulers")]
	public class Basic_JobSchedulers : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared args object with an empty property name is sent on every PropertyChanging. It
		/// tells listeners only that some property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private string _Code;

		private string _Name;

		private string _JobType;

		private string _JobParamater;

		private string _TriggerType;

		private string _TriggerParamater;

		private bool _Valid;

		private System.Nullable<System.DateTime> _PreviousFireTime;

		/// <summary>
		/// Code is the primary key, which LINQ to SQL uses to identify the row for updates and
		/// deletes.
		/// </summary>
		[Column(Storage="_Code", DbType="NVarChar(50) NOT NULL", IsPrimaryKey=true)]
		public string Code
		{
			get
			{
				return this._Code;
			}
			set
			{
				// The inequality check means assigning the current value raises no events and is
				// not recorded as an edit.
				if ((this._Code != value))
				{
					// Fired before the field is written, so change tracking can capture the
					// original values first.
					this.SendPropertyChanging();
					this._Code = value;
					this.SendPropertyChanged("Code");
				}
			}
		}

		[Column(Storage="_Name", DbType="NVarChar(100)")]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				if ((this._Name != value))
				{
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}

		[Column(Storage="_JobType", DbType="NVarChar(300)")]
		public string JobType
		{
			get
			{
				return this._JobType;
			}
			set
			{
				if ((this._JobType != value))
				{
					this.SendPropertyChanging();
					this._JobType = value;
					this.SendPropertyChanged("JobType");
				}
			}
		}

		[Column(Storage="_JobParamater", DbType="NVarChar(1000)")]
		public string JobParamater
		{
			get
			{
				return this._JobParamater;
			}
			set
			{
				if ((this._JobParamater != value))
				{
					this.SendPropertyChanging();
					this._JobParamater = value;
					this.SendPropertyChanged("JobParamater");
				}
			}
		}

		[Column(Storage="_TriggerType", DbType="NVarChar(300)")]
		public string TriggerType
		{
			get
			{
				return this._TriggerType;
			}
			set
			{
				if ((this._TriggerType != value))
				{
					this.SendPropertyChanging();
					this._TriggerType = value;
					this.SendPropertyChanged("TriggerType");
				}
			}
		}

		[Column(Storage="_TriggerParamater", DbType="NVarChar(1000)")]
		public string TriggerParamater
		{
			get
			{
				return this._TriggerParamater;
			}
			set
			{
				if ((this._TriggerParamater != value))
				{
					this.SendPropertyChanging();
					this._TriggerParamater = value;
					this.SendPropertyChanged("TriggerParamater");
				}
			}
		}

		[Column(Storage="_Valid", DbType="Bit NOT NULL")]
		public bool Valid
		{
			get
			{
				return this._Valid;
			}
			set
			{
				if ((this._Valid != value))
				{
					this.SendPropertyChanging();
					this._Valid = value;
					this.SendPropertyChanged("Valid");
				}
			}
		}

		/// <summary>
		/// The type is nullable because the column allows NULL. The lifted != in the setter treats
		/// null and a value as different.
		/// </summary>
		[Column(Storage="_PreviousFireTime", DbType="DateTime")]
		public System.Nullable<System.DateTime> PreviousFireTime
		{
			get
			{
				return this._PreviousFireTime;
			}
			set
			{
				if ((this._PreviousFireTime != value))
				{
					this.SendPropertyChanging();
					this._PreviousFireTime = value;
					this.SendPropertyChanged("PreviousFireTime");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// No event is raised when nobody has subscribed.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// Unlike SendPropertyChanging, this creates new args for each call, carrying the property
		/// name.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
