/*
 * Wraps either a property or a field behind one MemberInfo and adds mapping flags: column name,
 * key, auto-increment key and ignore settings. Every reflection override and SetValue goes to
 * PropertyInfo when it is set and to FieldInfo otherwise, so a property wins if both are set. With
 * neither set, these members return null, false or MemberTypes.All. GetIgnore checks the member's
 * IgnoreType against a requested operation.
 */
using System;
using System.Reflection;

namespace Dapper.Contrib.Extensions
{
    public class MyMemberInfo:MemberInfo
    {
        public string Column { get; set; }
        public bool IsKey { get; set; }
        public bool IsKeyIncrement { get; set; }
        public bool IsIgnore { get; set; }

        /// <summary>
        /// Defaults to All (value 0), so GetIgnore reports every operation as ignored until this is
        /// set, whatever IsIgnore holds.
        /// </summary>
        public IgnoreType IgnoreType { get; set; }

        public PropertyInfo PropertyInfo { get; set; }
        public FieldInfo FieldInfo { get; set; }

        public override Type DeclaringType
        {
            get 
            {
                if (this.PropertyInfo != null)
                    return this.PropertyInfo.DeclaringType;
                else if (this.FieldInfo != null)
                    return this.FieldInfo.DeclaringType;

                return null; 
            }
        }

        /// <summary>
        /// The stored value may combine two operations, so each single requested operation matches
        /// three stored values.
        /// </summary>
        public bool GetIgnore(IgnoreType type)
        {

            // All on the member overrides any request, e.g. stored All with type Insert returns
            // true.
            if (this.IgnoreType == IgnoreType.All)
                return true;

            switch (type)
            {
                case IgnoreType.All:
                    return true;
                // Example: stored SelectAndInsert gives true for Select or Insert and false for
                // Update.
                case IgnoreType.Select:
                return this.IgnoreType == IgnoreType.Select 
                    || this.IgnoreType == IgnoreType.SelectAndInsert
                    || this.IgnoreType == IgnoreType.SelectAndUpdate;
                case IgnoreType.Insert:
                    return this.IgnoreType == IgnoreType.Insert
                    || this.IgnoreType == IgnoreType.SelectAndInsert
                    || this.IgnoreType == IgnoreType.InsertAndUpdate;
                case IgnoreType.Update:
                    return this.IgnoreType == IgnoreType.Update
                    || this.IgnoreType == IgnoreType.SelectAndUpdate
                    || this.IgnoreType == IgnoreType.InsertAndUpdate;
            }
            // Combined requests such as SelectAndUpdate end here and return false unless the
            // stored value is All.
            return false;
        }


        /// <summary>
        /// Does nothing when neither PropertyInfo nor FieldInfo is set.
        /// </summary>
        public void SetValue(object obj, object value)
        {
            if (this.PropertyInfo != null)
                this.PropertyInfo.SetValue(obj, value, null);
            else if (this.FieldInfo != null)
                this.FieldInfo.SetValue(obj, value);
        }



        public override object[] GetCustomAttributes(Type attributeType, bool inherit)
        {
            if (this.PropertyInfo != null)
                return this.PropertyInfo.GetCustomAttributes(attributeType, inherit);
            else if (this.FieldInfo != null)
                return this.FieldInfo.GetCustomAttributes(attributeType, inherit);

            // Null, not an empty array, when no underlying member is set.
            return null;
        }

        public override object[] GetCustomAttributes(bool inherit)
        {
            if (this.PropertyInfo != null)
                return this.PropertyInfo.GetCustomAttributes(inherit);
            else if (this.FieldInfo != null)
                return this.FieldInfo.GetCustomAttributes(inherit);

            return null;
        }

        public override bool IsDefined(Type attributeType, bool inherit)
        {
            if (this.PropertyInfo != null)
                return this.PropertyInfo.IsDefined(attributeType, inherit);
            else if (this.FieldInfo != null)
                return this.FieldInfo.IsDefined(attributeType, inherit);

            return false;
        }

        public override MemberTypes MemberType
        {
            get 
            {
                if (this.PropertyInfo != null)
                    return this.PropertyInfo.MemberType;
                else if (this.FieldInfo != null)
                    return this.FieldInfo.MemberType;

                // Fallback when no underlying member exists; All is not a real member kind.
                return MemberTypes.All;
            }
        }

        public override string Name
        {
            get
            {
                if (this.PropertyInfo != null)
                    return this.PropertyInfo.Name;
                else if (this.FieldInfo != null)
                    return this.FieldInfo.Name;

                return null;
            }
        }

        public override Type ReflectedType
        {
            get 
            {
                if (this.PropertyInfo != null)
                    return this.PropertyInfo.ReflectedType;
                else if (this.FieldInfo != null)
                    return this.FieldInfo.ReflectedType;

                return null;
            }
        }
    }
}
