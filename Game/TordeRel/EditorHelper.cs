/*
 * Declares an empty public class with no fields or methods.
 */
namespace TordeRel
{
    public class EditorHelper
    {

    }

}
