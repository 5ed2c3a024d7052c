// Stand-in for the Boo and UnityScript runtimes (Boo.Lang, Boo.Lang.Runtime, UnityScript.Lang) that UnityScript-born code calls.
using System;
using System.Collections;
using System.Globalization;

namespace Boo.Lang
{
	public interface ICallable
	{
		object Call(object[] args);
	}

	public class Hash : Hashtable
	{
	}

	public class List : System.Collections.Generic.List<object>
	{
	}

	public static class Builtins
	{
		public static void print(object message) { Console.WriteLine(message); }
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == null || rhs == null) return lhs == rhs;
			if (IsNumber(lhs) && IsNumber(rhs)) return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
			return lhs.Equals(rhs);
		}

		public static string op_Addition(string lhs, object rhs) { return lhs + Convert.ToString(rhs, CultureInfo.InvariantCulture); }
		public static string op_Addition(object lhs, string rhs) { return Convert.ToString(lhs, CultureInfo.InvariantCulture) + rhs; }
		public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }

		/// <summary>Boo's "+": text if either side is a string, else the sum of two numbers.</summary>
		public static object op_Addition(object lhs, object rhs)
		{
			if (lhs is string || rhs is string) return Convert.ToString(lhs, CultureInfo.InvariantCulture) + Convert.ToString(rhs, CultureInfo.InvariantCulture);
			if (lhs is int && rhs is int) return (int)lhs + (int)rhs;
			return Convert.ToDouble(lhs) + Convert.ToDouble(rhs);
		}

		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			if (toType == typeof(string)) return value.ToString();
			return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
		}

		public static bool ToBool(object value)
		{
			if (value == null) return false;
			if (value is bool) return (bool)value;
			if (value is UnityEngine.Object) return (UnityEngine.Object)value;
			if (value is string) return ((string)value).Length > 0;
			if (IsNumber(value)) return Convert.ToDouble(value) != 0;
			return true;
		}

		public static int UnboxInt32(object value) { return Convert.ToInt32(value, CultureInfo.InvariantCulture); }

		static bool IsNumber(object o) { return o is int || o is float || o is double || o is long || o is short || o is byte; }
	}
}

namespace UnityScript
{
}

namespace UnityScript.Lang
{
	public class Array : ArrayList
	{
		public Array() { }
		public Array(params object[] items) : base(items) { }
		public int length { get { return Count; } }
	}
}
