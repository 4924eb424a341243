/*
 * Instantiates a type named by a string, passing one string argument to its constructor.
 */
using System;

namespace Basic_JobSchedulers
{
	public static class TypeExtensions
	{
		/// <summary>
		/// 按类型名创建实例，参数传给其构造函数
		/// </summary>
		public static object CreateTypeInstance(this string typeName, string paramater)
		{
			return Activator.CreateInstance(Type.GetType(typeName, true), paramater);
		}
	}
}
