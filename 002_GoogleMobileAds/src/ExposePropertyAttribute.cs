/*
 * Marker attribute for properties only. It carries no data, and the menu components mark their
 * inspector-backed properties with it.
 */
using System;

[AttributeUsage(System.AttributeTargets.Property)]

public class ExposePropertyAttribute : System.Attribute {
    
    
}
