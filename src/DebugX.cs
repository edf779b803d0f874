/*
 * Logs to the Unity console; calls disappear unless ACTIVE_DEBUG is defined.
 */
using System.Diagnostics;
using UnityEngine;


public class DebugX
{
    [Conditional("ACTIVE_DEBUG")]
	public static void Log(object msg)
	{
		UnityEngine.Debug.Log(msg);
	}
}
