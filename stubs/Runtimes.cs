// Stand-in for the Boo and UnityScript runtimes that the converted scripts call: late-bound
// reads, writes, calls and operators done by reflection over the game's own objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;

        /// <summary>A destroyed engine object is false, as are null, false and zero.</summary>
        public static bool ToBool(object value) => value switch
        {
            null => false,
            bool b => b,
            UnityEngine.Object o => o,
            IConvertible c when !(c is string) => c.ToDouble(CultureInfo.InvariantCulture) != 0,
            _ => true,
        };

        public static bool EqualityOperator(object a, object b)
        {
            if (a is IConvertible x && b is IConvertible y && !(a is string) && !(b is string))
                return x.ToDouble(CultureInfo.InvariantCulture) == y.ToDouble(CultureInfo.InvariantCulture);
            return Equals(a, b);
        }

        internal static FieldInfo Field(object target, string name) =>
            target.GetType().GetField(name, Members) ?? throw new MissingFieldException(target.GetType().Name, name);

        /// <summary>Writes a field by name, a static one too when reached through an instance.</summary>
        public static void SetProperty(object target, string name, object value)
        {
            FieldInfo f = Field(target, name);
            f.SetValue(f.IsStatic ? null : target, Coerce(value, f.FieldType));
        }

        /// <summary>String +, numeric * (whole numbers stay whole) and >=.</summary>
        public static object InvokeBinaryOperator(string op, object a, object b)
        {
            if (op == "op_Addition" && (a is string || b is string)) return string.Concat(a, b);
            double x = Convert.ToDouble(a, CultureInfo.InvariantCulture), y = Convert.ToDouble(b, CultureInfo.InvariantCulture);
            bool whole = a is int && b is int;
            switch (op)
            {
                case "op_Multiply": return whole ? (object)(int)(x * y) : (float)(x * y);
                case "op_GreaterThanOrEqual": return x >= y;
                default: throw new NotSupportedException(op);
            }
        }

        public static object GetSlice(object target, string name, object[] args) =>
            ((IList)UnityScript.Lang.UnityRuntimeServices.GetProperty(target, name))[UnboxInt32(args[0])];

        public static object Coerce(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type == typeof(string)) return Convert.ToString(value, CultureInfo.InvariantCulture);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        public static int UnboxInt32(object value) => Convert.ToInt32(value, CultureInfo.InvariantCulture);
    }
}

namespace UnityScript.Lang
{
    public static class UnityRuntimeServices
    {
        /// <summary>Reads a field by name, a static one too when reached through an instance.</summary>
        public static object GetProperty(object target, string name)
        {
            FieldInfo f = Boo.Lang.Runtime.RuntimeServices.Field(target, name);
            return f.GetValue(f.IsStatic ? null : target);
        }

        /// <summary>
        /// Calls a method by name, a static one when handed a Type; a method that returns an
        /// IEnumerator on a script is started as a coroutine, as UnityScript does.
        /// </summary>
        public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
        {
            Type type = target as Type ?? target.GetType();
            BindingFlags flags = BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static | (target is Type ? 0 : BindingFlags.Instance);
            object result = type.InvokeMember(name, flags | BindingFlags.DoNotWrapExceptions, null, target is Type ? null : target, args, CultureInfo.InvariantCulture);
            if (result is IEnumerator routine && scriptBaseType.IsInstanceOfType(target)) return ((MonoBehaviour)target).StartCoroutine(routine);
            return result;
        }

        public static IEnumerator GetEnumerator(object value) => ((IEnumerable)value).GetEnumerator();

        /// <summary>Writes back a loop variable of a value type; the game's loops run over references, so nothing is to do.</summary>
        public static void Update(IEnumerator enumerator, object newValue) { }
    }

    public static class UnityBuiltins
    {
        public static float parseFloat(object value) => Convert.ToSingle(value, CultureInfo.InvariantCulture);
    }

    /// <summary>UnityScript's growable array.</summary>
    public class Array
    {
        readonly List<object> items = new List<object>();
        public int length => items.Count;
        public object this[int index] { get => items[index]; set => items[index] = value; }
        public void Push(object value) => items.Add(value);
        public void Clear() => items.Clear();
    }
}
