// Stand-in for Unity's Android bridge (AndroidJNI, AndroidJavaObject, AndroidJavaClass): Java calls are answered by the Phone stand-in.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class AndroidJNI
	{
		public static int AttachCurrentThread() { return 0; }
		public static int PushLocalFrame(int capacity) { return 0; }
		public static IntPtr PopLocalFrame(IntPtr ptr) { return IntPtr.Zero; }
	}

	public class AndroidJavaObject : IDisposable
	{
		internal readonly string javaClass;
		internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();

		public AndroidJavaObject(string className, params object[] args)
		{
			javaClass = className;
			Phone.Construct(this, args);
		}

		internal AndroidJavaObject(string className, bool known)
		{
			javaClass = className;
		}

		public void Call(string methodName, params object[] args) { Phone.Invoke(this, false, methodName, args); }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return (ReturnType)Phone.Invoke(this, false, methodName, args); }
		public void CallStatic(string methodName, params object[] args) { Phone.Invoke(this, true, methodName, args); }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return (ReturnType)Phone.Invoke(this, true, methodName, args); }
		public FieldType Get<FieldType>(string fieldName) { return (FieldType)Phone.GetField(this, false, fieldName); }
		public FieldType GetStatic<FieldType>(string fieldName) { return (FieldType)Phone.GetField(this, true, fieldName); }
		/// <summary>
		/// Does nothing here; Unity's Dispose releases the reference it holds to the Java object.
		/// </summary>
		public void Dispose() { }
		public override string ToString() { return javaClass; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, Phone.FindClass(className)) { }
		public override string ToString() { return "class " + javaClass; }
	}
}
