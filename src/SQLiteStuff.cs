/*
 * Keeps one user record (email, password, token, face id) in a local SQLite file and caches it in
 * a static property. Persistents loads the first stored row through SQLiteManager on first use,
 * inserting a blank row if the table is empty. Save writes the cached object back.
 */
using System;
using SQLite;

using Xamarin.Forms;
using System.Linq;
using System.IO;

namespace MeldeTia
{
	public class SQLiteManager : IDisposable
	{
		private SQLiteConnection connection;

		public SQLiteManager()
		{
			ISqliteServices ISQLITE = DependencyService.Get<ISqliteServices>();
			var path = Path.Combine(ISQLITE.DirectoryDB,"MeldeTia.db3");
			// The database file sits in the folder reported by the platform's ISqliteServices;
			// CreateTable adds the Sql_User table only if it is missing.
			connection = new SQLiteConnection(path, true);
			connection.CreateTable<Sql_User>();
		}
		public void InsertPersistents(Sql_User data)
		{
			try
			{
				connection.Insert(data);
			}
			catch(Exception)
			{
			}

		}
		public void UpdatePersistents(Sql_User data)
		{
			try
			{
				connection.Update(data);
			}
			catch (Exception)
			{
			}
		}
		public Sql_User SelPersistents()
		{
			return connection.Table<Sql_User>().FirstOrDefault();
		}

		public void Dispose()
		{
			connection.Dispose();
		}
	}

	public class Persistents
	{
		/// <summary>
		/// The login types: the salon's login is type 0.
		/// </summary>
		public enum Type_User
		{
			Peluquero = 0
		}

		static SQLiteManager sqlmgr = new SQLiteManager();
		private static Sql_User _values;
		/// <summary>
		/// Save updates the cached object by its ID, so the values getter must run first to load or
		/// insert the row.
		/// </summary>
		public static void Save()
		{
			sqlmgr.UpdatePersistents(_values);
		}

		public Persistents()
		{
			
		}
		public static Sql_User values
		{
			get
			{
				if (_values == null)
				{
					var sqlusr = sqlmgr.SelPersistents();
					if (sqlusr != null)
					{
						_values = sqlusr;
					}
					else
					{
						_values = new Sql_User();
						sqlmgr.InsertPersistents(_values);
					}
				}
				return _values;
			}
		}
	}

	public class Sql_User
	{
		[PrimaryKey, AutoIncrement]
		public int ID { get; set; }
		public string Email { get; set; }
		public string Password { get; set; }
		public string Token { get; set; }
		public string FaceId { get; set; }

		public Sql_User()
		{
			
		}
	}
}
