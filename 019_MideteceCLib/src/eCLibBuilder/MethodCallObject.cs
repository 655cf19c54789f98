/*
 * Describes a method to call by name, with its parameters and a slot for its return value.
 */
using System.Collections.Generic;

namespace Midetec.eCLib.eCLibBuilder
{
    public class MethodCallObject
    {
        string methodToCall;
        List<object> paramters = new List<object>();
        object returnValue;

        public string MethodToCall
        {
            get { return methodToCall; }
            set { methodToCall = value; }
        }


        public List<object> Paramters
        {
            get { return paramters; }
            set { paramters = value; }
        }

        public object ReturnValue
        {
            get { return returnValue; }
            set { returnValue = value; }
        }

        /// <summary>
        /// The array's elements are copied into the list, so replacing elements in the caller's
        /// array later does not change Paramters. A null array throws in foreach, and an empty one
        /// gives an empty list.
        /// </summary>
        public MethodCallObject(string methodToCall, object[] parameters)
        {
            this.methodToCall = methodToCall;
            foreach (object parameter in parameters)
            {
                this.paramters.Add(parameter);
            }
        }


    }
}
