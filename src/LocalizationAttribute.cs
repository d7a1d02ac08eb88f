using System;
using UnityEngine;

/// <summary>
/// Marks a string field as holding a localization key.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class LocalizationString : System.Attribute {

}

[AttributeUsage(AttributeTargets.Field)]
public class LocalizationInspector : System.Attribute {

}
