/*
 * Keeps a process-wide list of hooks, each keyed by a type name and a method name, and runs the
 * first one that matches a given MethodInfo. The type name must equal the declaring type's
 * assembly-qualified name. Only the method name is compared, so overloads share a hook, and among
 * duplicates the earliest added wins. InvokeHook returns null when no hook matches.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ecert.Onsite.Core.Hooks
{
	public static class HookSystem
	{
		private static List<Hook> m_hooks = new List<Hook>();

		public static void AddHook(string fullQualifiedTypeName, string methodName, HookDelegate func)
		{
			m_hooks.Add(new Hook(fullQualifiedTypeName, methodName, func));
		}

		public static void AddHook(Hook hook)
		{
			m_hooks.Add(hook);
		}

		public static HookResult InvokeHook(MethodInfo method, Object stateInfo, params Object[] args)
		{
			foreach (Hook hook in m_hooks)
			{
				if (hook.FullQualifiedTypeName == method.DeclaringType.AssemblyQualifiedName && hook.Methodname == method.Name)
					return hook.Invoke(stateInfo, args);
			}
			return null;
		}
	}

	public class Hook
	{
		public Hook(string fullQualifiedTypeName, string methodName, HookDelegate func)
		{
			FullQualifiedTypeName = fullQualifiedTypeName;
			Methodname = methodName;
			Delegate = func;
		}
		public String FullQualifiedTypeName { get; set; }
		public String Methodname { get; set; }
		public HookDelegate Delegate { get; set; }

		public HookResult Invoke(Object stateInfo, params Object[] args)
		{
			return this.Delegate(stateInfo, args);
		}
	}

	public class HookResult
	{
		public HookResult()
		{
			// Defaults to true.
			ContinueExecution = true;
		}
		public Boolean ContinueExecution { get; set; }
		public Object ReturnValue { get; set; }
	}
}
