// Stand-in for UnityEngine (Unity engine): AndroidJavaObject, dispatching to the C# stand-ins of the game's Java classes.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string className;

        /// <summary>
        /// The arguments are ignored and no Java instance is created, whereas Unity constructs one
        /// with them.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            JavaClasses.CallStatic(className, methodName, args ?? new object[0]);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            object result = JavaClasses.CallStatic(className, methodName, args ?? new object[0]);
            if (result == null)
            {
                return default(ReturnType);
            }
            return result is ReturnType r ? r : (ReturnType)Convert.ChangeType(result, typeof(ReturnType));
        }
    }
}
