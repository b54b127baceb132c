// Stand-in for the Unity engine's Android Java bridge: there is no Java VM here, so making one fails as off Android.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className) { throw new PlatformNotSupportedException("No Java VM: " + className); }
		public T Call<T>(string methodName, params object[] args) { throw new PlatformNotSupportedException(); }
		public T GetStatic<T>(string fieldName) { throw new PlatformNotSupportedException(); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
