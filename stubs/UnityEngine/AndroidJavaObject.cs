// Stands in for UnityEngine.AndroidJavaObject: a Java object on Android. The stand-in runs on no Java VM: calls reach nothing and answer the type's default.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		private readonly string m_ClassName;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_ClassName = className;
		}

		/// <summary>Calls a Java method; with no Java VM there is no method to run.</summary>
		public void Call(string methodName, params object[] args)
		{
		}

		public void CallStatic(string methodName, params object[] args)
		{
		}

		/// <summary>With no Java VM the answer is the type's default (0, false, null).</summary>
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return default(ReturnType);
		}

		/// <summary>With no Java VM there is no field: the answer is the type's default (null for an object).</summary>
		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return default(FieldType);
		}

		public void Dispose()
		{
		}

		public override string ToString()
		{
			return m_ClassName;
		}
	}
}
