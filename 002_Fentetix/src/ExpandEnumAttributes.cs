/*
 * Declares three empty marker attributes for classes, methods and fields; being Conditional on
 * UNITY_EDITOR or QA, their uses are kept only in builds defining either symbol.
 */
using System;
using System.Diagnostics;

[Conditional("UNITY_EDITOR")]
[Conditional("QA")]
[AttributeUsage(AttributeTargets.Class)]
public class ExpandEnum_Validation : Attribute
{
}

[Conditional("UNITY_EDITOR")]
[Conditional("QA")]
[AttributeUsage(AttributeTargets.Method)]
public class ExpandEnumList : Attribute
{
}

[Conditional("UNITY_EDITOR")]
[Conditional("QA")]
[AttributeUsage(AttributeTargets.Field)]
public class ExpandEnum : Attribute
{
}
