/*
 * Tags Steamworks callback structs with a numeric identity and reads it back by reflection. The
 * attribute is limited to structs and to one per type. GetCallbackIdentity returns that number for
 * a given struct type and throws when the type has no such attribute.
 */
using System;

namespace Steamworks
{
    [AttributeUsage(AttributeTargets.Struct, AllowMultiple = false)]
    class CallbackIdentityAttribute : Attribute
    {
        public CallbackIdentityAttribute(int callbackNum)
        {
            this.Identity = callbackNum;
        }
        public int Identity { get; set; }
    }

    class CallbackIdentities
    {
        public static int GetCallbackIdentity(Type callbackStruct)
        {
            // Passing false means only attributes declared directly on that type are found, not
            // inherited ones.
            var attribsArray = callbackStruct.GetCustomAttributes(typeof(CallbackIdentityAttribute), false);
            for (int index = 0; index < attribsArray.Length; index++)
            {
                var attrib = (CallbackIdentityAttribute)attribsArray[index];
                // Returns on the first element; with AllowMultiple false there is at most one.
                return attrib.Identity;
            }
            throw new Exception("Callback number not found for struct " + callbackStruct);
        }
    }
}
