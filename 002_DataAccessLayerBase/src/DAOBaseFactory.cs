using System;

namespace DataAccessLayerBase
{
	/// <summary>
	/// Creates data access objects from a type name "Namespace.Type, Assembly". A derived factory
	/// (e.g. Midetec.eCDal.Factory) registers itself as Instance when it is constructed and creates
	/// the types of its own assembly in getLocalInstance; all other types are loaded by name.
	/// </summary>
	public class DAOBaseFactory
	{
		private static readonly object lockObj = new object();
		private static DAOBaseFactory instance = null;

		/// <summary>
		/// The last constructed factory becomes the current one.
		/// </summary>
		protected DAOBaseFactory()
		{
			lock (lockObj)
			{
				instance = this;
			}
		}

		/// <summary>
		/// The registered factory; without one a plain base factory is created, which loads every
		/// type by its assembly-qualified name.
		/// </summary>
		public static DAOBaseFactory Instance
		{
			get
			{
				lock (lockObj)
				{
					if (instance == null)
						new DAOBaseFactory();
					return instance;
				}
			}
		}

		/// <summary>
		/// Creates the data access object named by typeName ("DataAccessLayerBase.Lokalisierung,
		/// DataAccessLayerBase") and sets its connection string.
		/// </summary>
		public IDataAccessLayerBase.IDataAccessObject CreateInstance(string connectionString, string typeName)
		{
			string className = typeName.Split(',')[0].Trim();

			// The derived factory is asked first with the full class name; null means the type is
			// not one of its own.
			object dao = getLocalInstance(className);
			if (dao == null)
				dao = Activator.CreateInstance(Type.GetType(typeName.Trim(), true));

			IDataAccessLayerBase.IDataAccessObject result = (IDataAccessLayerBase.IDataAccessObject)dao;
			result.ConnectionString = connectionString;
			return result;
		}

		/// <summary>
		/// Creates a type of the factory's own assembly by its full name, or returns null.
		/// </summary>
		protected virtual object getLocalInstance(string className)
		{
			return GetType().Assembly.CreateInstance(className);
		}
	}
}
