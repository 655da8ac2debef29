/*
 * Wraps Unity's logging, assertion and line drawing so that each call returns at once unless
 * UnityEngine.Debug.isDebugBuild is true. Declared in the global namespace, it takes precedence
 * over UnityEngine.Debug for unqualified Debug calls, as in SampleServerAPI and Math. A failed
 * Assert goes through Log and then Break, so the message is logged before the editor pauses.
 */
using UnityEngine;

public static class Debug {

	public static void Assert(bool flag)
	{
		Assert(flag, "Assert!");
	}

	public static void Assert(bool flag, object message)
	{
		// A passing check returns before Log runs, so the message is never turned into text on
		// success.
		if(flag){
			return;
		}

		Log(message);
		Break();
	}

	public static void Break()
	{
		if(!isDebugBuild){
			return;
		}

		UnityEngine.Debug.Break();
	}

	public static void Log(object message)
	{
		if(!isDebugBuild){
			return;
		}
		
		// Log goes through Garvevik.Debug, while the warning and error calls go straight to Unity;
		// the context argument is ignored.
		Garvevik.Debug.Log(message.ToString());
	}

	public static void Log(object message, Object context)
	{
		if(!isDebugBuild){
			return;
		}
		
		Garvevik.Debug.Log(message.ToString());
	}

	public static void LogError(object message)
	{
		if(!isDebugBuild){
			return;
		}
		
		UnityEngine.Debug.LogError(message);
	}

	public static void LogError(object message, Object context)
	{
		if(!isDebugBuild){
			return;
		}
		
		UnityEngine.Debug.LogError(message, context);
	}

	public static void LogWarning(object message)
	{
		if(!isDebugBuild){
			return;
		}
		
		UnityEngine.Debug.LogWarning(message);
	}
	
	public static void LogWarning(object message, Object context)
	{
		if(!isDebugBuild){
			return;
		}
		
		UnityEngine.Debug.LogWarning(message, context);
	}

	/// <summary>
	///  Debug.DrawLineラッパー
	/// </summary>
	public static void DrawLine(Vector3 v1, Vector3 v2, Color c)
	{
		if(!isDebugBuild){
			return;
		}

		UnityEngine.Debug.DrawLine(v1, v2, (c));
	}

	public static void WriteLine(object message)
	{
		if(!isDebugBuild){
			return;
		}
		
		// Unlike Log, WriteLine bypasses Garvevik.Debug and hands the object itself to Unity's
		// log.
		UnityEngine.Debug.Log(message);
	}

	public static bool isDebugBuild
	{
		get { return UnityEngine.Debug.isDebugBuild; }
	}
}
