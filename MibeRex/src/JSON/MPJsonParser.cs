/*
 * JSON value kinds, plus attribute kinds where None equals AttrObject.
 */
namespace JSON
{
    public enum JSONValueType
    {
        String, Number, Object, Array, Boolean, Null
    }

    enum AttrEnum
    {
        None = 0, AttrObject = 0, AttrItem = 1, AttrArray = 2
    };
}
