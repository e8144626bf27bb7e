/*
 * Base for save containers whose Init copies state from another instance.
 */
namespace SaveSystem
{
    public abstract class Data
    {
        public abstract void Init ( Data data );
    }
}
