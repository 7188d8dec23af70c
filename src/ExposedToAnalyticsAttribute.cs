/*
 * Marker attribute for methods only; it is not inherited and carries no data.
 */
using System;

[AttributeUsage(AttributeTargets.Method, Inherited = false)]
public class ExposedToAnalyticsAttribute : Attribute
{
}
