/*
 * Extension methods on AppDomain, together with static helpers, that scan loaded assemblies for
 * types and check the public fields of a type for attributes or values by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public static class ReflectionHelpers {
    /// <summary>
    /// IsSubclassOf leaves out aType itself and any types that only implement it as an interface.
    /// GetTypes throws ReflectionTypeLoadException when an assembly's types can't all be loaded.
    /// </summary>
    public static Type[] GetAllDerivedTypes(this AppDomain aAppDomain, Type aType) {
        List<Type> result = new List<Type>();
        Assembly[] assemblies = aAppDomain.GetAssemblies();
        foreach (var assembly in assemblies) {
            var types = assembly.GetTypes();
            foreach (var type in types) {
                if (type.IsSubclassOf(aType))
                    result.Add(type);
            }
        }
        return result.ToArray();
    }

    public static Type[] GetAllTypes(this AppDomain aAppDomain) {
        Assembly[] assemblies = aAppDomain.GetAssemblies();
        Type[] returnArray = new Type[0];
        // lastLength is where the next assembly's types are copied. With assemblies of 3 types and
        // then 2, the first copy starts at 0 and the second at 3, into an array of 5.
        int lastLength = returnArray.Length;
        foreach (var assembly in assemblies) {
            var types = assembly.GetTypes();
            Array.Resize(ref returnArray, returnArray.Length + types.Length);
            Array.Copy(types, 0, returnArray, lastLength, types.Length);
            lastLength = returnArray.Length;
        }
        return returnArray;
    }

    public static Assembly[] GetAllAssemblies(this AppDomain aAppDomain) {
        return aAppDomain.GetAssemblies();
    }

    /// <summary>
    /// aAppDomain is not used. GetFields returns only public fields, both instance and static, and
    /// inherited attributes count.
    /// </summary>
    public static bool CheckTypeForCustomAttributesInFields(this AppDomain aAppDomain, Type typeOrigin, Type attributeType) {
        var fields = typeOrigin.GetFields();
        foreach (var field in fields) {
            if (field.IsDefined(attributeType, true)) {
                return true;
            }
        }
        return false;
    }

    public static List<FieldInfo> GetAllFieldsWithCustomAttributesOnType(Type typeOrigin, Type attributeType) {
        var fields = typeOrigin.GetFields();
        List<FieldInfo> validInfos = new List<FieldInfo>();
        foreach (var field in fields) {
            if (field.IsDefined(attributeType, true)) {
                validInfos.Add(field);
            }
        }
        return validInfos;
    }

    /// <summary>
    /// Returns the field's value only when its runtime type is exactly T, so a subclass of T gives
    /// default. A missing name also gives default, which can't be told apart from a real default
    /// value.
    /// </summary>
    public static T ValueOfVariableByString<T>(string variableName, FieldInfo[] fieldInfos, object classInstance) {
        foreach (var field in fieldInfos) {
            if (field.Name == variableName) {
                var value = field.GetValue(classInstance);
                if (value.GetType() == typeof(T)) {
                    return (T)value;
                } else {
                    return default(T);
                }
            }
        }
        return default(T);
    }
}
