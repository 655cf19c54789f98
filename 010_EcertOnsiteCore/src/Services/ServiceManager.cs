/*
 * Holds one process-wide registry, reached through Current, that maps a type to a service
 * instance.
 */
using System;
using System.Collections.Generic;

namespace Ecert.Onsite.Core.Services
{
	public class ServiceManager
	{
		private static readonly ServiceManager m_instance = new ServiceManager();

		public void AddService<T>(T instance)
		{
			// Services are keyed by the type argument, not by the instance's runtime type, and
			// adding again replaces the entry. For example, AddService<IFoo>(x) followed by
			// GetService<Foo>() returns default.
			if (m_services.ContainsKey(typeof(T)))
				m_services.Remove(typeof(T));

			m_services.Add(typeof(T), instance);
		}

		public T GetService<T>()
		{
			if (m_services.ContainsKey(typeof(T)))
				return (T)m_services[typeof(T)];

			return default(T);
		}

		public bool ContainsService<T>()
		{
			return m_services.ContainsKey(typeof(T));
		}

		private Dictionary<Type, Object> m_services = new Dictionary<Type, Object>();

		public static ServiceManager Current
		{
			get { return m_instance; }
		}
	}
}
