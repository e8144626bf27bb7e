/*
 * Declares a component contract made of paired Register and DeRegister calls.
 */
namespace Cyvinex.GOP
{
    public interface GOComponent
    {
        public void Register();
        public void DeRegister();
    }
}
