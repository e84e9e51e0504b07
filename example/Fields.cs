/*
 * Assigns a value to a named field or writable property through reflection, converting it to the
 * member's type first. Set searches from the runtime type up through its base types, and Convert
 * recurses into sequences item by item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

// Sets a component's field by name, private [SerializeField] ones too, as Unity's scene loader would.
public static class Fields
{
    /// <summary>
    /// DeclaredOnly plus the walk up base types reaches private members declared on a base class,
    /// which GetField on the derived type would not return.
    /// </summary>
    const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public static void Set(object target, string name, object value)
    {
        // The most derived type wins; at each level a field is tried before a property, and a
        // property without a setter is passed over.
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, Flags);
            if (field != null)
            {
                field.SetValue(target, Convert(value, field.FieldType));
                return;
            }
            PropertyInfo property = type.GetProperty(name, Flags);
            if (property != null && property.CanWrite)
            {
                property.SetValue(target, Convert(value, property.PropertyType));
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

    // Arrays and lists are given as any sequence and made into the field's own collection type.
    static object Convert(object value, Type type)
    {
        if (value == null || type.IsInstanceOfType(value))
        {
            return value;
        }
        if (value is IEnumerable items && !(value is string))
        {
            // The element type comes from the array or the first generic argument, and each item
            // is converted alone, so a sequence of ints can fill a float[].
            Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
            foreach (object item in items)
            {
                list.Add(Convert(item, element));
            }
            if (!type.IsArray)
            {
                return list;
            }
            Array array = Array.CreateInstance(element, list.Count);
            list.CopyTo(array, 0);
            return array;
        }
        if (type.IsEnum)
        {
            return Enum.ToObject(type, value);
        }
        return System.Convert.ChangeType(value, type);
    }
}
