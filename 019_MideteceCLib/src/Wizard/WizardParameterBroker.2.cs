/*
 * Stores named string parameters, each as an array whose first element is the value that Get
 * returns and Set replaces. Initialize adds or overwrites entries from a plain dictionary without
 * removing the others. GetArray returns the stored array itself, so changes made to it show
 * through Get.
 */
using System;
using System.Collections.Generic;

namespace Midetec.eCLib.Wizard
{
    public class WizardParameterBroker
    {

        private Dictionary<String, String[]> parameterDictionary;
 
        public void Initialize(Dictionary<string,string> parameter){
            foreach (var P in parameter){
                parameterDictionary[P.Key] = new string[]{P.Value};
            }
        }

        public string Get(String key){
            if (parameterDictionary.ContainsKey(key) && parameterDictionary[key] != null && parameterDictionary[key].Length > 0)
                return parameterDictionary[key][0];
            else return null;
         }


        public  string[] GetArray(String key)
        {
            if (parameterDictionary.ContainsKey(key) && parameterDictionary[key] != null && parameterDictionary[key].Length > 0)
                return parameterDictionary[key];
            else return null;
        }


        public void Set(String key, String value){
           
            // For an existing key, only element zero is overwritten and any further elements are
            // kept.
            if (parameterDictionary.ContainsKey(key))
                parameterDictionary[key][0] = value;
            else 
                parameterDictionary[key] = new string[]{value};
        }

        public WizardParameterBroker(){
            parameterDictionary = new Dictionary<string, string[]>();
        }

    }
}
