using System;
using System.Reflection;

public static class MemberNames
{
    /// <summary>
    /// Goes through all members of the passed object and checks if its value derives from IMemberName.
	/// The value's MemberName property will be set to the member's name.
    /// </summary>
    /// <param name="obj">Object to search through</param>
    public static void Set<T>(T obj)
    {
        // The runtime type, so fields declared on a subclass are named too.
        FieldInfo[] fields = obj.GetType().GetFields(BindingFlags.GetField | BindingFlags.Instance | BindingFlags.Public);

        foreach(FieldInfo field in fields)
        {
            if(typeof(IMemberName).IsAssignableFrom(field.FieldType))
            {
                // A field of a matching type that holds null is skipped.
                IMemberName memberName = field.GetValue(obj) as IMemberName;
                if (memberName != null)
                {
                    memberName.MemberName = field.Name;
                }
            }
        }
    }
}
