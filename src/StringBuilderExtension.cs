/*
 * Empties a StringBuilder by removing its whole length, then returns the same instance so calls
 * can be chained.
 */
using UnityEngine;
using System.Text;

public static class StringBuilderExtension
{
    public static StringBuilder Clear(this StringBuilder stringBuilderObject)
    {
        stringBuilderObject.Remove(0, stringBuilderObject.Length);
        return stringBuilderObject;
    }
}
