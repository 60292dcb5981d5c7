/*
 * Declares callback delegate types for SDK initialization, Unity visibility changes and typed
 * results.
 */
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
