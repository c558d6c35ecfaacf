// Stand-in for the UnityScript/Boo runtime helpers that the decompiled scripts call:
// UnityScript.Lang.Array as a list, UnityRuntimeServices and Boo's RuntimeServices.
using System;
using System.Collections;

namespace UnityScript.Lang
{
    public class Array : ArrayList
    {
        public Array(IEnumerable items) { foreach (object o in items) Add(o); }
        public Array(params object[] items) : this((IEnumerable)items) { }

        public int length { get { return Count; } }

        // Joins this list, the collection and the extra items, flattening nested lists.
        public Array Concat(ICollection items, params object[] more)
        {
            Array result = new Array((IEnumerable)this);
            foreach (object o in items) Append(result, o);
            foreach (object o in more) Append(result, o);
            return result;
        }
        static void Append(Array to, object o)
        {
            if (o is ICollection && !(o is string)) foreach (object e in (ICollection)o) to.Add(e);
            else to.Add(o);
        }
        public System.Array ToBuiltin(Type type)
        {
            System.Array a = System.Array.CreateInstance(type, Count);
            for (int i = 0; i < Count; i++) a.SetValue(this[i], i);
            return a;
        }
    }

    public static class UnityRuntimeServices
    {
        public static IEnumerator GetEnumerator(object o) { return ((IEnumerable)o).GetEnumerator(); }
        // Writes a changed value-type element back in UnityScript; the stand-in's elements are references.
        public static void Update(IEnumerator e, object newValue) { }
    }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static object Coerce(object value, Type toType)
        {
            return value == null || toType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, toType);
        }
        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (lhs is UnityEngine.Object || rhs is UnityEngine.Object) return (UnityEngine.Object)lhs == (UnityEngine.Object)rhs;
            return Equals(lhs, rhs);
        }
    }
}
