/*
 * Collects by reflection the values of an object's public instance fields whose declared type is
 * assignable to T, keeping null values, in the order reflection returns them.
 */
using System.Collections.Generic;
using System.Reflection;

public static class MemberList
{
	public static List<T> GetPublicMembersOfType<T>(object obj)
	{
        List<T> members = new List<T>();

        FieldInfo[] fields = obj.GetType().GetFields(BindingFlags.GetField | BindingFlags.Instance | BindingFlags.Public);

        foreach (FieldInfo field in fields)
        {
            if (typeof(T).IsAssignableFrom(field.FieldType))
            {
                members.Add((T)field.GetValue(obj));
            }
        }

		return members;
	}
}
