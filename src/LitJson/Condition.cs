/*
 * Internal enum naming five contexts: in array, in object, property, value.
 */
namespace LitJson
{
        internal enum Condition
        {
            InArray,
            InObject,
            NotAProperty,
            Property,
            Value
    }
}
