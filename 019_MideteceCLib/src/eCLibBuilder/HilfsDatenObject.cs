/*
 * Names a lookup data object and records whether an empty value should be added to it; the
 * one-argument constructor leaves AddEmptyValue false.
 */
using System;

namespace Midetec.eCLib.eCLibBuilder
{
    public class HilfsDatenObject
    {
        string hilfsDatenObject;
        bool addEmptyValue;

        public string Object
        {
            get { return hilfsDatenObject; }
            set { hilfsDatenObject = value; }
        }

        public bool AddEmptyValue
        {
            get { return this.addEmptyValue; }
            set { this.addEmptyValue = value; }
        }

        public HilfsDatenObject(string Object)
        {
            this.hilfsDatenObject = Object;
        }

        public HilfsDatenObject(string Object, bool addEmptyValue) : this(Object)
        {
            this.addEmptyValue = addEmptyValue;
        }


    }
}
