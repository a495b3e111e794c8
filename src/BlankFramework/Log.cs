/*
 * Writes messages to the Unity console through Debug.Log.
 */
using UnityEngine;

namespace BlankFramework
{
    public static class Log
    {
        public static void I(object message)
        {
            Debug.Log(message);
        }
    }
}
