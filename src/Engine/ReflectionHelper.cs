using System;
using System.Reflection;

namespace Engine
{
	/// <summary>
	/// Finds types by name and reaches members by name, for the window bindings and configs.
	/// </summary>
	public static class ReflectionHelper
	{
		private const BindingFlags MEMBER_FLAGS = BindingFlags.Public | BindingFlags.Instance;

		/// <summary>
		/// Looks the full type name up in every loaded assembly; null when none has it.
		/// </summary>
		public static Type findType(string name)
		{
			foreach(Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(name);
				if(type != null)
					return type;
			}
			return null;
		}

		/// <summary>
		/// Calls the public method that fits the arguments; parameters with defaults may be left out.
		/// </summary>
		public static object callMethod(object target, string method, object[] parameters)
		{
			return target.GetType().InvokeMember(method, BindingFlags.InvokeMethod | BindingFlags.OptionalParamBinding | MEMBER_FLAGS,
				null, target, parameters);
		}

		/// <summary>
		/// Reads a public property, or a public field of that name; null when neither exists.
		/// </summary>
		public static object getPropertyFromObject(object source, string property)
		{
			PropertyInfo prop = source.GetType().GetProperty(property, MEMBER_FLAGS);
			if(prop != null)
				return prop.GetValue(source, null);

			FieldInfo field = source.GetType().GetField(property, MEMBER_FLAGS);
			return field != null ? field.GetValue(source) : null;
		}

		/// <summary>
		/// Writes a public property, or a public field of that name; does nothing when neither exists.
		/// </summary>
		public static void setPropertyForObject(object source, string property, object value)
		{
			PropertyInfo prop = source.GetType().GetProperty(property, MEMBER_FLAGS);
			if(prop != null)
			{
				prop.SetValue(source, value, null);
				return;
			}

			FieldInfo field = source.GetType().GetField(property, MEMBER_FLAGS);
			if(field != null)
				field.SetValue(source, value);
		}
	}
}
