/*
 * Keeps two lists of reflection-bound method calls, one run when an animation starts and one when
 * it completes. The Add methods register a target, method name and arguments, and drop entries
 * whose key matches one already listed. An animation event passes a component of this type to
 * InvokeStartExternalMethod or InvokeCompleteExternalMethod, which runs that component's list in
 * insertion order.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExternalAnimationEvent : MonoBehaviour
{
    private List<ExternalMethod> startExternalMethod;
    private List<ExternalMethod> completeExternalMethod;

    #region Inner class
    private class ExternalMethod : System.IEquatable<ExternalMethod>
    {
        public object target;
        public System.Type targetType;
        public System.Reflection.MethodInfo methodInfo;
        public object[] args;

        /// <summary>
        /// Each argument must be non-null, because its runtime type picks the overload: GetMethod
        /// looks for a public method whose parameters fit those types.
        /// </summary>
        public ExternalMethod(object target, string funcName, object[] args)
        {
            this.target = target;
            this.targetType = target.GetType();
            this.args = args;

            System.Type[] param = new System.Type[args.Length];
            for (int i = 0; i < args.Length; ++i)
                param[i] = args[i].GetType();

            this.methodInfo = targetType.GetMethod(funcName, param);
        }

        public string Key
        {
            get { return ExternalMethodKey(this); }
        }

        /// <summary>
        /// The key joins the decimal hashes of the target, the method name and the sum of the
        /// argument hashes, so hashes 12, 345 and 6 give "123456".
        /// </summary>
        private static string ExternalMethodKey(ExternalMethod method)
        {
            int hashValue = 0;
            foreach (object value in method.args)
                hashValue += value.GetHashCode();

            return string.Format("{0}{1}{2}", method.target.GetHashCode(), method.methodInfo.Name.GetHashCode(), hashValue);
        }

        public bool Equals(ExternalMethod method)
        {
            return this.Key == method.Key;
        }

        public void InvokeMethod()
        {
            methodInfo.Invoke(target, args);
        }
    }


    #endregion

    private void InvokeStartMethods()
    {
        if (null == startExternalMethod)
            return;

        foreach (ExternalMethod method in startExternalMethod)
            method.InvokeMethod();
    }

    private void InvokeCompleteMethods()
    {
        if (null == completeExternalMethod)
            return;

        foreach (ExternalMethod method in completeExternalMethod)
            method.InvokeMethod();
    }

    /// <summary>
    /// The list is created on first use. Contains uses the key-based Equals, so registering the
    /// same target, name and arguments twice keeps only one entry.
    /// </summary>
    public void AddStartExternalMethod(object target, string funcName, object[] param)
    {
        if(null == this.startExternalMethod)
        {
            startExternalMethod = new List<ExternalMethod>();
        }

        ExternalMethod method = new ExternalMethod(target, funcName, param);
        if (!startExternalMethod.Contains(method))
            startExternalMethod.Add(method);
    }

    public void AddCompleteExternalMethod(object target, string funcName, object[] param)
    {
        if(null == completeExternalMethod)
        {
            completeExternalMethod = new List<ExternalMethod>();
        }

        ExternalMethod method = new ExternalMethod(target, funcName, param);
        if (!completeExternalMethod.Contains(method))
            completeExternalMethod.Add(method);
    }

    public void InvokeStartExternalMethod(Object obj)
    {
        // Runs the lists of the component passed in, not this one's. A null reference, or a
        // destroyed one under Unity's equality, skips the call.
        ExternalAnimationEvent evt = (ExternalAnimationEvent)obj;

        if (null != evt)
            evt.InvokeStartMethods();
    }

    public void InvokeCompleteExternalMethod(Object obj)
    {
        ExternalAnimationEvent evt = (ExternalAnimationEvent)obj;

        if (null != evt )
            evt.InvokeCompleteMethods();
    }
}
