// Stands in for UnityEngine.AndroidJNI: raw Java Native Interface calls; the stand-in runs on no Java VM, so classes and fields are not found (null handles) and values read are 0.
using System;

namespace UnityEngine
{
	public static class AndroidJNI
	{
		/// <summary>There is no VM to attach to; JNI's answer for failure is a negative code (JNI_ERR).</summary>
		public static int AttachCurrentThread()
		{
			return -1;
		}

		public static IntPtr FindClass(string name)
		{
			return IntPtr.Zero;
		}

		public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig)
		{
			return IntPtr.Zero;
		}

		public static int GetStaticIntField(IntPtr clazz, IntPtr fieldID)
		{
			return 0;
		}
	}
}
