// Stand-in for Unity's Android bridge: calls go to handlers the device stand-ins register (Engine.RegisterAndroidMethod).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public void Call(string methodName, params object[] args) { Engine.CallAndroid(className, methodName, args); }

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return Engine.Convert<ReturnType>(Engine.CallAndroid(className, methodName, args));
		}

		public void CallStatic(string methodName, params object[] args) { Engine.CallAndroid(className, methodName, args); }

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return Engine.Convert<ReturnType>(Engine.CallAndroid(className, methodName, args));
		}

		// A static field: an object field ("currentActivity") is a further bridge object.
		public FieldType GetStatic<FieldType>(string fieldName)
		{
			if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(FieldType)))
				return (FieldType)(object)new AndroidJavaObject(className + "." + fieldName);
			return default(FieldType);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
