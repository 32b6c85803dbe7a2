using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Ixtarex.Util
{
	/// <summary>
	/// Builds the (object instance, object value) setters and (object instance) getters that the
	/// expression variants of FieldOrPropertyInfo compile once and then call.
	/// </summary>
	internal static class FieldOrPropertyInfo_CompiledExpressions
	{
		const BindingFlags AnyMember = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		public static Delegate CreateSetFieldFunc(Type declaringType, string name, Type fieldType)
		{
			return CreateSetFunc(declaringType.GetField(name, AnyMember), fieldType);
		}

		public static Delegate CreateGetFieldFunc(Type declaringType, string name, Type fieldType)
		{
			return CreateGetFunc(declaringType.GetField(name, AnyMember));
		}

		public static Delegate CreateSetPropertyFunc(Type declaringType, string name, Type propertyType)
		{
			return CreateSetFunc(declaringType.GetProperty(name, AnyMember), propertyType);
		}

		public static Delegate CreateGetPropertyFunc(Type declaringType, string name, Type propertyType)
		{
			return CreateGetFunc(declaringType.GetProperty(name, AnyMember));
		}

		static Action<object, object> CreateSetFunc(MemberInfo member, Type memberType)
		{
			var instance = Expression.Parameter(typeof(object), "instance");
			var value = Expression.Parameter(typeof(object), "value");
			var assign = Expression.Assign(Access(instance, member), Expression.Convert(value, memberType));

			return Expression.Lambda<Action<object, object>>(assign, instance, value).Compile();
		}

		static Func<object, object> CreateGetFunc(MemberInfo member)
		{
			var instance = Expression.Parameter(typeof(object), "instance");
			var read = Expression.Convert(Access(instance, member), typeof(object));

			return Expression.Lambda<Func<object, object>>(read, instance).Compile();
		}

		/// <summary>
		/// A static member ignores the instance. A struct is unboxed in place, so a write reaches
		/// the boxed instance rather than a copy.
		/// </summary>
		static MemberExpression Access(ParameterExpression instance, MemberInfo member)
		{
			var field = member as FieldInfo;
			var isStatic = field != null ? field.IsStatic : ((PropertyInfo)member).GetMethod?.IsStatic ?? ((PropertyInfo)member).SetMethod.IsStatic;
			var declaringType = member.DeclaringType;
			Expression target = isStatic ? null
				: declaringType.IsValueType ? Expression.Unbox(instance, declaringType)
				: (Expression)Expression.Convert(instance, declaringType);

			return Expression.MakeMemberAccess(target, member);
		}
	}
}
