/*
 * Delegates that convert an input value into another value, typed and untyped.
 */
namespace LitJson
{
    public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
    internal delegate object ImporterFunc (object input);
}
