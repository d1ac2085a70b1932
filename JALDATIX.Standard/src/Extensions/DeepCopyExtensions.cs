using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization;

namespace JALDATIX.Standard.Extensions
{
  public static class DeepCopyExtensions
  {
    private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    private static readonly ConcurrentDictionary<Type, FieldInfo[]> FieldsByType = new ConcurrentDictionary<Type, FieldInfo[]>();
    private static readonly ConcurrentDictionary<Type, bool> SharedByType = new ConcurrentDictionary<Type, bool>();
    private static readonly StreamingContext CloneContext = new StreamingContext(StreamingContextStates.Clone);

    /// <summary>
    /// Copies the whole object graph and keeps every object's runtime type, so a base-typed or
    /// interface-typed source gives a copy of its derived class. The classes need no
    /// [Serializable]: fields are copied by reflection, and objects reached twice (or in a cycle)
    /// are copied once. As with serialisation, [NonSerialized] fields and event fields stay
    /// empty in the copy, and ISerializable types (dictionaries, hash sets, bitmaps...) are
    /// rebuilt through their serialisation constructor. Strings, primitives, enums, delegates,
    /// reflection objects and native handles are shared, not copied.
    /// </summary>
    public static T DeepCopy<T>(this T source)
    {
      return (T)Copy(source, new Dictionary<object, object>(ReferenceComparer.Instance));
    }

    /// <summary>
    /// DeepCopy with a caller-given map from already copied originals to their copies, which the
    /// copy reuses and adds to (its keys should compare by reference); null starts an empty one.
    /// </summary>
    internal static T DeepCopy<T>(T source, Dictionary<object, object> copies)
    {
      return (T)Copy(source, copies ?? new Dictionary<object, object>(ReferenceComparer.Instance));
    }

    private static object Copy(object source, Dictionary<object, object> copies)
    {
      if (source == null)
      {
        return null;
      }

      Type type = source.GetType();
      if (IsShared(type))
      {
        return source;
      }

      if (copies.TryGetValue(source, out object existing))
      {
        return existing;
      }

      if (source is Array array)
      {
        return CopyArray(array, copies);
      }

      if (source is ISerializable serializable && type.IsSerializable && TryCopySerializable(serializable, type, copies, out object rebuilt))
      {
        return rebuilt;
      }

      object copy = FormatterServices.GetUninitializedObject(type);
      copies.Add(source, copy);
      foreach (FieldInfo field in GetCopiedFields(type))
      {
        field.SetValue(copy, Copy(field.GetValue(source), copies));
      }

      return copy;
    }

    private static Array CopyArray(Array source, Dictionary<object, object> copies)
    {
      int[] lengths = new int[source.Rank];
      int[] index = new int[source.Rank];
      for (int dimension = 0; dimension < source.Rank; dimension++)
      {
        lengths[dimension] = source.GetLength(dimension);
        index[dimension] = source.GetLowerBound(dimension);
      }

      Type elementType = source.GetType().GetElementType();
      Array copy = Array.CreateInstance(elementType, lengths, (int[])index.Clone());
      copies.Add(source, copy);

      if (IsShared(elementType))
      {
        Array.Copy(source, copy, source.Length);
        return copy;
      }

      // Walks every index like an odometer: the last dimension turns fastest.
      for (int n = 0; n < source.Length; n++)
      {
        copy.SetValue(Copy(source.GetValue(index), copies), index);
        for (int dimension = source.Rank - 1; dimension >= 0 && ++index[dimension] > source.GetUpperBound(dimension); dimension--)
        {
          index[dimension] = source.GetLowerBound(dimension);
        }
      }

      return copy;
    }

    /// <summary>
    /// Does what a formatter does: GetObjectData, copy each value, then the (SerializationInfo,
    /// StreamingContext) constructor and OnDeserialization. A type that writes itself as another
    /// type (a singleton such as DBNull) is shared; one without that constructor is copied field
    /// by field instead.
    /// </summary>
    private static bool TryCopySerializable(ISerializable source, Type type, Dictionary<object, object> copies, out object copy)
    {
      var info = new SerializationInfo(type, new FormatterConverter());
      source.GetObjectData(info, CloneContext);
      if (info.ObjectType != type)
      {
        copy = source;
        return true;
      }

      ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                                                        new[] { typeof(SerializationInfo), typeof(StreamingContext) }, null);
      if (constructor == null)
      {
        copy = null;
        return false;
      }

      copy = FormatterServices.GetUninitializedObject(type);
      copies.Add(source, copy);

      var copiedInfo = new SerializationInfo(type, new FormatterConverter());
      foreach (SerializationEntry entry in info)
      {
        copiedInfo.AddValue(entry.Name, Copy(entry.Value, copies), entry.ObjectType);
      }

      constructor.Invoke(copy, new object[] { copiedInfo, CloneContext });
      (copy as IDeserializationCallback)?.OnDeserialization(null);
      return true;
    }

    /// <summary>
    /// Strings, primitives, enums, pointers, delegates, reflection objects and native handles
    /// (SafeHandle and other critical finalizers) are shared; so are structs holding only those.
    /// </summary>
    private static bool IsShared(Type type)
    {
      return SharedByType.GetOrAdd(type, t =>
        t.IsPrimitive || t.IsEnum || t.IsPointer || t == typeof(string) || t == typeof(Pointer)
        || typeof(Delegate).IsAssignableFrom(t) || typeof(MemberInfo).IsAssignableFrom(t)
        || typeof(CriticalFinalizerObject).IsAssignableFrom(t)
        || (t.IsValueType && Array.TrueForAll(t.GetFields(InstanceMembers), field => IsShared(field.FieldType))));
    }

    /// <summary>
    /// Instance fields of the type and its base types, without [NonSerialized] fields and the
    /// fields behind events, so a copy carries no subscribers of the original.
    /// </summary>
    private static FieldInfo[] GetCopiedFields(Type type)
    {
      return FieldsByType.GetOrAdd(type, t =>
      {
        var fields = new List<FieldInfo>();
        for (Type current = t; current != null; current = current.BaseType)
        {
          foreach (FieldInfo field in current.GetFields(InstanceMembers))
          {
            bool isEventField = typeof(Delegate).IsAssignableFrom(field.FieldType) && current.GetEvent(field.Name, InstanceMembers) != null;
            if (!field.IsNotSerialized && !isEventField)
            {
              fields.Add(field);
            }
          }
        }

        return fields.ToArray();
      });
    }

    private sealed class ReferenceComparer : IEqualityComparer<object>
    {
      public static readonly ReferenceComparer Instance = new ReferenceComparer();

      public new bool Equals(object x, object y)
      {
        return ReferenceEquals(x, y);
      }

      public int GetHashCode(object obj)
      {
        return RuntimeHelpers.GetHashCode(obj);
      }
    }
  }
}
